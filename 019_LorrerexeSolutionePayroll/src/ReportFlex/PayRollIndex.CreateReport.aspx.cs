/*
 * Builds the payroll report workbook for the page. It first loads a DataSet through one of several
 * loaders, chosen by the report format and type in Session and by a loader flag on the adapter,
 * and stops with a message when nothing comes back. It then opens the chosen template with
 * Aspose.Cells, sets font sizes, number formats and total-row borders at fixed cell addresses for
 * each country, grouping and template file, and saves the template back to the same path. Finally
 * FlexCel opens that saved file, binds the DataSet and a set of named values, and runs the report
 * into the XlsFile that is returned. The template edit, save and re-open all run under one static
 * lock, so requests using the same template file do not overlap.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System.Xml.Serialization;
using Aspose.Cells;
using System.Web.Configuration;
using Microsoft.Win32;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayRollIndex : EPayrollBasePage
    {
        /// <summary>
        /// A single static object shared by every page instance in the application domain.
        /// CreateReport holds it while it edits, saves and re-opens the template file on disk, so
        /// two requests never rewrite and read a template at the same time.
        /// </summary>
        private static readonly object templateFileLock = new object();

        #region Excel Report

        /// <summary>
        /// Returns the filled XlsFile, or null after showing the user a message when loading fails,
        /// no rows come back, the grouping check fails or the template path is empty.
        /// Session["ReportFormat"] and Session["ReportType"] must be set before this runs, because
        /// their ToString calls are used throughout without a null check.
        /// </summary>
        private ExcelFile CreateReport()
        {
            // Created before any data is loaded, but it is only opened and returned after FlexCel
            // has run. On every early return it is simply dropped.
            ExcelFile xls = new XlsFile(true);
            // A relative template path that is passed through MapPath. Every fixed cell address
            // below belongs to a particular template layout, and many branches compare this exact
            // string to pick one.
            string sfileName = GetGenerateFilename();
            bool sTempcopy = false;
            // The copy method flag is true only when the app setting is exactly "1". A missing key
            // yields null, which leaves the flag false. The flag is only passed to
            // LoadData_LSummary on the new-method branch.
            string cmdtextnew = ConfigurationManager.AppSettings["temp_table_copymethodnew"];
            if (cmdtextnew == "1")
                sTempcopy = true;
            // A placeholder only. Every branch of the loader chains below assigns ds.
            DataSet ds = new DataSet();

            // Both chains test the same conditions in the same order. They differ only in whether
            // the adapter flag and the copy flag are passed on to the loaders.
            if (adpPayRoll.IsNewMethod)
            {
                // Order matters: format "L" with New_Function "T" wins even for a summary. A
                // landscape summary reaches LoadData_LSummary only when New_Function is not "T".
                // "L2" uses the summary loader only for type "S" with the Landscape2 setting "1".
                // Any other "L2" request, such as "L2" detail, falls through to LoadData_Portrait,
                // because it fails the plain "L" test.
                if (Session["ReportFormat"].ToString() == "L" && New_Function == "T")
                    ds = LoadData_Zenririo(adpPayRoll.IsNewMethod);
                else if (Session["ReportFormat"].ToString() == "L" && Session["ReportType"].ToString() == "S")
                    ds = LoadData_LSummary(adpPayRoll.IsNewMethod, sTempcopy);
                else if (Session["ReportFormat"].ToString() == "L2" && Session["ReportType"].ToString() == "S" && EPayrollSession.PayrollReport_Landscape2 == "1")
                    ds = LoadData_LSummary(adpPayRoll.IsNewMethod, sTempcopy);
                else if (Session["ReportFormat"].ToString() == "L")
                    ds = LoadData(adpPayRoll.IsNewMethod);
                else
                    ds = LoadData_Portrait(adpPayRoll.IsNewMethod);
            }
            else
            {
                // Same selection as the branch above, using the overloads without arguments. Keep
                // the two chains in step when adding a format.
                if (Session["ReportFormat"].ToString() == "L" && New_Function == "T")
                    ds = LoadData_Zenririo();
                else if (Session["ReportFormat"].ToString() == "L" && Session["ReportType"].ToString() == "S")
                    ds = LoadData_LSummary();
                else if (Session["ReportFormat"].ToString() == "L2" && Session["ReportType"].ToString() == "S" && EPayrollSession.PayrollReport_Landscape2 == "1")
                    ds = LoadData_LSummary();
                else if (Session["ReportFormat"].ToString() == "L")
                    ds = LoadData();
                else
                    ds = LoadData_Portrait();
            }

            // A null DataSet is reported with the most specific message available: the adapter
            // error first, then the database connection error, and only when both are empty the
            // generic "No Data Generated." notice. Each path returns null.
            if (ds == null)
            {
                if (!string.IsNullOrEmpty(adpPayRoll.ErrMsg))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, adpPayRoll.ErrMsg);
                else if (!string.IsNullOrEmpty(DbConn.ErrMsg))
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data Generated.");
                    return null;
                }
                return null;
            }
            else if ((ds.Tables["Transaction"] != null && ds.Tables["Transaction"].Rows.Count == 0) || (ds.Tables["TRXTABLE"] != null && ds.Tables["TRXTABLE"].Rows.Count == 0) || (ds.Tables["EMPTABLE"] != null && ds.Tables["EMPTABLE"].Rows.Count == 0))
            {
                // A table that does not exist in the DataSet is skipped. Any of the three named
                // tables that exists but has zero rows stops the report. For example, an EMPTABLE
                // with no rows ends it even when TRXTABLE has rows.
                MsgBoxPayroll(this.Page, MessageIcon.Info, "No Data Generated.");
                return null;
            }
            else // Generate Excel Report Flexcel
            lock (templateFileLock)
            {
                // Everything from here runs inside the template lock. A return inside the lock or
                // the using block below still releases both, since C# lock and using each expand
                // to try/finally.
                Workbook workbook;
                Cells cells;
                Worksheets worksheets;
                Worksheet worksheet;

                workbook = new Workbook();
                // Opens the template itself, not a copy. The save further down writes the styled
                // workbook back to this same path.
                workbook.Open(MapPath(sfileName));

                worksheets = workbook.Worksheets;
                // Only the first worksheet is styled. Templates with more sheets keep their other
                // sheets as they are.
                worksheet = worksheets[0];
                cells = worksheet.Cells;

                // Seed styles are taken from header cells: B1 by index, C1 by index, D1 twice (by
                // index and by address "D1"), and A1 six times. The code that follows changes
                // their font sizes and applies them as styles for details, headings and totals.
                Aspose.Cells.Style styleB1 = cells[0, 1].GetStyle();
                Aspose.Cells.Style styleC1 = cells[0, 2].GetStyle();
                Aspose.Cells.Style styleD1 = cells[0, 3].GetStyle();
                Aspose.Cells.Style styleD3 = cells["D1"].GetStyle();
                Aspose.Cells.Style styleA1 = cells[0, 0].GetStyle();
                Aspose.Cells.Style styleA2 = cells[0, 0].GetStyle();
                Aspose.Cells.Style styleA3 = cells[0, 0].GetStyle();
                Aspose.Cells.Style styleA4 = cells[0, 0].GetStyle();
                Aspose.Cells.Style styleA5 = cells[0, 0].GetStyle();
                Aspose.Cells.Style styleA59 = cells[0, 0].GetStyle();
                // True only when both grouping levels are non-empty. With exactly one level set it
                // is false, so layouts keyed on this flag treat one-level grouping like no
                // grouping. The landscape detail code instead tests each string directly.
                bool bShowGroupBy = !string.IsNullOrEmpty(strGroupBy1) && !string.IsNullOrEmpty(strGroupBy2);

                int intpaysett = 0;
                int intpaycond = 0;

                // Default heading sizes: A1 (title) 14, row 2 size 10, rows 3 and 4 size 9, and
                // the heading range size 9. Some of the branches below change them again before
                // they are applied.
                styleA1.Font.Size = 14;
                styleA2.Font.Size = 10;
                styleA3.Font.Size = 9;
                styleA4.Font.Size = 9;
                styleA59.Font.Size = 9;

                // With only NumberFormat and FontSize set in the flag, ApplyStyle and
                // ApplyRowStyle copy just those two attributes from the source style. Borders,
                // fonts and fills already in the template stay as they are.
                StyleFlag stf;
                stf = new Aspose.Cells.StyleFlag();
                stf.NumberFormat = true;
                stf.FontSize = true;

                // Reused as a cursor for the row currently being styled in the total-row blocks
                // below.
                Row row1 = null;
                // When the FontSize setting is "1", the user's Small/Medium/other choice drives
                // sizes and the heading rows are restyled too. Otherwise only B1, C1 and the
                // detail range get a size that depends on the template.
                if (EPayrollSession.FontSize == "1")
                {
                    // "S" sets 7-point details, and row 5 takes styleA5 at 7 as well.
                    if (ddlFontSize.SelectedValue == "S")
                    {
                        styleB1.Font.Size = 7;
                        styleC1.Font.Size = 7;
                        styleA5.Font.Size = 7;

                        cells["B1"].SetStyle(styleB1);
                        cells["C1"].SetStyle(styleC1);

                        // CreateRange takes first row, first column, row count and column count,
                        // all zero-based. Here that is rows 6 to 56 and columns A through ET (150
                        // columns) of the sheet.
                        Aspose.Cells.Range rngDetails = worksheet.Cells.CreateRange(5, 0, 51, 150);
                        // When NoDecimal is "F" the detail range takes B1's number format; any
                        // other value uses C1's. Either way the font size set just above goes with
                        // it.
                        rngDetails.ApplyStyle(EPayrollSession.NoDecimal == "F" ? styleB1 : styleC1, stf);

                        // A1 always gets styleA1, which is 14 points unless the landscape detail
                        // case below raises it.
                        worksheet.Cells["A1"].SetStyle(styleA1);



                        // Rows 2 to 4 and columns F through AD (25 columns from index 5) receive
                        // styleA59's number format and size.
                        Aspose.Cells.Range rngHeading = worksheet.Cells.CreateRange(1, 5, 3, 25);
                        rngHeading.ApplyStyle(styleA59, stf);

                        // ApplyRowStyle indexes are zero-based, so these style sheet rows 2, 3, 4
                        // and 5. They run after the heading range, so in F2:AD4 their sizes are
                        // applied last.
                        worksheet.Cells.ApplyRowStyle(1, styleA2, stf);
                        worksheet.Cells.ApplyRowStyle(2, styleA3, stf);

                        worksheet.Cells.ApplyRowStyle(3, styleA4, stf);
                        worksheet.Cells.ApplyRowStyle(4, styleA5, stf);
                    }
                    else if (ddlFontSize.SelectedValue == "M")
                    {
                        // "M" repeats the small branch exactly, with 8 points in place of 7 for
                        // B1, C1 and row 5.
                        styleB1.Font.Size = 8;
                        styleC1.Font.Size = 8;
                        styleA5.Font.Size = 8;

                        cells["B1"].SetStyle(styleB1);
                        cells["C1"].SetStyle(styleC1);

                        Aspose.Cells.Range rngDetails = worksheet.Cells.CreateRange(5, 0, 51, 150);
                        rngDetails.ApplyStyle(EPayrollSession.NoDecimal == "F" ? styleB1 : styleC1, stf);

                        worksheet.Cells["A1"].SetStyle(styleA1);



                        Aspose.Cells.Range rngHeading = worksheet.Cells.CreateRange(1, 5, 3, 25);
                        rngHeading.ApplyStyle(styleA59, stf);

                        worksheet.Cells.ApplyRowStyle(1, styleA2, stf);
                        worksheet.Cells.ApplyRowStyle(2, styleA3, stf);

                        worksheet.Cells.ApplyRowStyle(3, styleA4, stf);
                        worksheet.Cells.ApplyRowStyle(4, styleA5, stf);
                    }
                    else
                    {
                        // Any other choice: a landscape detail report gets the larger set (details
                        // 10, title 15, row 2 size 11). All other format and type pairs get 9 or
                        // 10 and keep the default title and row 2 sizes.
                        if (Session["ReportFormat"].ToString() == "L" && Session["ReportType"].ToString() == "D")
                        {
                            styleB1.Font.Size = 10;
                            styleC1.Font.Size = 10;
                            styleA1.Font.Size = 15;
                            styleA2.Font.Size = 11;
                            styleA3.Font.Size = 9;
                            styleA4.Font.Size = 10;
                            styleA5.Font.Size = 10;
                            styleA59.Font.Size = 10;
                        }
                        else
                        {
                            // In this branch styleA1 and styleA2 keep their defaults of 14 and 10
                            // from above.
                            styleB1.Font.Size = 9;
                            styleC1.Font.Size = 9;
                            styleA3.Font.Size = 9;
                            styleA4.Font.Size = 10;
                            styleA5.Font.Size = 9;
                            styleA59.Font.Size = 9;
                        }

                        cells["B1"].SetStyle(styleB1);
                        cells["C1"].SetStyle(styleC1);

                        // Same detail range, rows 6 to 56 and columns A to ET, as the S and M
                        // branches.
                        Aspose.Cells.Range rngDetails = worksheet.Cells.CreateRange(5, 0, 51, 150);
                        rngDetails.ApplyStyle(EPayrollSession.NoDecimal == "F" ? styleB1 : styleC1, stf);

                        worksheet.Cells["A1"].SetStyle(styleA1);

                        Aspose.Cells.Range rngHeading = worksheet.Cells.CreateRange(1, 5, 3, 25);
                        rngHeading.ApplyStyle(styleA59, stf);

                        worksheet.Cells.ApplyRowStyle(1, styleA2, stf);
                        worksheet.Cells.ApplyRowStyle(2, styleA3, stf);

                        worksheet.Cells.ApplyRowStyle(3, styleA4, stf);
                        worksheet.Cells.ApplyRowStyle(4, styleA5, stf);
                    }
                }
                else
                {
                    // Without the font size setting, the two Malaysia portrait templates use 11
                    // points. Any other template uses 8 when the Landscape2 setting is "1", else
                    // 7. No heading or row styles are applied in this case.
                    if (sfileName == "../Upload/ReportFlex/Malaysia/PayrollDetailReport_Portrait_BY1_5_5_0.xls" || sfileName == "../Upload/ReportFlex/Malaysia/PayrollDetailReport_Portrait_BY2_5_5_0.xls")
                    {
                        styleB1.Font.Size = 11;
                        styleC1.Font.Size = 11;
                    }
                    else
                    {
                        if (EPayrollSession.PayrollReport_Landscape2 == "1")
                        {
                            styleB1.Font.Size = 8;
                            styleC1.Font.Size = 8;
                        }
                        else
                        {
                            styleB1.Font.Size = 7;
                            styleC1.Font.Size = 7;
                        }
                    }


                    cells["B1"].SetStyle(styleB1);
                    cells["C1"].SetStyle(styleC1);

                    // This range covers 59 rows, so sheet rows 6 to 64, deeper than the 51 rows
                    // used when the user picks a font size.
                    Aspose.Cells.Range rngDetails = worksheet.Cells.CreateRange(5, 0, 59, 150);
                    rngDetails.ApplyStyle(EPayrollSession.NoDecimal == "F" ? styleB1 : styleC1, stf);
                }

                // Each layout has its total rows at fixed addresses. The cells there get C1's
                // style, and usually a thin top and double bottom border on the grand total. If a
                // template gains or loses rows, the addresses here must be moved to match.
                if (Session["ReportFormat"].ToString() == "L2")
                {
                    // "L2" gets total styling only with the Landscape2 setting "1". Otherwise
                    // nothing in this chain touches an "L2" sheet.
                    if (EPayrollSession.PayrollReport_Landscape2 == "1")
                    {
                        if (Session["ReportType"].ToString().Trim() == "S")
                        {
                            // Multi-currency layouts place totals one column further right than
                            // the single-currency ones: S instead of R for summary, U instead of T
                            // for detail.
                            if (isMultiCurrency)
                            {
                                // Three cases by grouping: both levels set, neither set, or
                                // exactly one set. For a multi-currency summary these give S38 to
                                // S40, S22 to S24 and S35 to S37.
                                if (strGroupBy1 != "" && strGroupBy2 != "")
                                {
                                    cells["S38"].SetStyle(styleC1);
                                    cells["S39"].SetStyle(styleC1);
                                    cells["S40"].SetStyle(styleC1);
                                    // The last of the three total cells gets the thin top and
                                    // double bottom border that marks the grand total.
                                    cells["S40"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["S40"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (strGroupBy1 == "" && strGroupBy2 == "")
                                {
                                    cells["S22"].SetStyle(styleC1);
                                    cells["S23"].SetStyle(styleC1);
                                    cells["S24"].SetStyle(styleC1);
                                    cells["S24"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["S24"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else
                                {
                                    cells["S35"].SetStyle(styleC1);
                                    cells["S36"].SetStyle(styleC1);
                                    cells["S37"].SetStyle(styleC1);
                                    cells["S37"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["S37"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                            else
                            {
                                // Single-currency summary, column R: both levels R37 to R39, no
                                // grouping R22 to R24, one level R34 to R36.
                                if (strGroupBy1 != "" && strGroupBy2 != "")
                                {
                                    cells["R37"].SetStyle(styleC1);
                                    cells["R38"].SetStyle(styleC1);
                                    cells["R39"].SetStyle(styleC1);
                                    cells["R39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["R39"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (strGroupBy1 == "" && strGroupBy2 == "")
                                {
                                    cells["R22"].SetStyle(styleC1);
                                    cells["R23"].SetStyle(styleC1);
                                    cells["R24"].SetStyle(styleC1);
                                    cells["R24"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["R24"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else
                                {
                                    cells["R34"].SetStyle(styleC1);
                                    cells["R35"].SetStyle(styleC1);
                                    cells["R36"].SetStyle(styleC1);
                                    cells["R36"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["R36"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                        }
                        else
                        {
                            // Landscape2 detail totals start higher than the summary's: rows 28 to
                            // 30 with both levels, 20 to 22 with none, and 24 to 26 with one.
                            if (isMultiCurrency)
                            {
                                if (strGroupBy1 != "" && strGroupBy2 != "")
                                {
                                    cells["U28"].SetStyle(styleC1);
                                    cells["U29"].SetStyle(styleC1);
                                    cells["U30"].SetStyle(styleC1);
                                    cells["U30"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U30"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (strGroupBy1 == "" && strGroupBy2 == "")
                                {
                                    cells["U20"].SetStyle(styleC1);
                                    cells["U21"].SetStyle(styleC1);
                                    cells["U22"].SetStyle(styleC1);
                                    cells["U22"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U22"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else
                                {
                                    cells["U24"].SetStyle(styleC1);
                                    cells["U25"].SetStyle(styleC1);
                                    cells["U26"].SetStyle(styleC1);
                                    cells["U26"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U26"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                            else
                            {
                                // Same rows as the multi-currency detail, one column to the left
                                // (T instead of U).
                                if (strGroupBy1 != "" && strGroupBy2 != "")
                                {
                                    cells["T28"].SetStyle(styleC1);
                                    cells["T29"].SetStyle(styleC1);
                                    cells["T30"].SetStyle(styleC1);
                                    cells["T30"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T30"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (strGroupBy1 == "" && strGroupBy2 == "")
                                {
                                    cells["T20"].SetStyle(styleC1);
                                    cells["T21"].SetStyle(styleC1);
                                    cells["T22"].SetStyle(styleC1);
                                    cells["T22"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T22"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else
                                {
                                    cells["T24"].SetStyle(styleC1);
                                    cells["T25"].SetStyle(styleC1);
                                    cells["T26"].SetStyle(styleC1);
                                    cells["T26"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T26"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                        }
                    }
                }
                else if (Session["ReportFormat"].ToString() == "L")
                {
                    string HideOCUinPayrollBy = EPayrollSession.show_payroll_ocu.ToString();
                   
                    // Landscape detail is handled by three separate ifs for one level, both levels
                    // and no grouping, so at most one of them matches. With only the second level
                    // set and the first empty, none of them matches and no total cells are styled.
                    if (Session["ReportType"].ToString() == "D")
                    {
                        if (strGroupBy1 != string.Empty && strGroupBy2 == string.Empty)
                        {
                            // Rows indexes are zero-based: 19 and 20 are sheet rows 20 and 21. For
                            // Malaysia the later pair moves up one, for example 37 - 1 = 36, which
                            // is sheet row 37 instead of 38.
                            row1 = workbook.Worksheets[0].Cells.Rows[19];
                            row1.ApplyStyle(styleC1, stf);
                            row1 = workbook.Worksheets[0].Cells.Rows[20];
                            row1.ApplyStyle(styleC1, stf);
                            row1 = workbook.Worksheets[0].Cells.Rows[37 - (EPayrollSession.Country == "MALAYSIA" ? 1 : 0)];
                            row1.ApplyStyle(styleC1, stf);
                            row1 = workbook.Worksheets[0].Cells.Rows[38 - (EPayrollSession.Country == "MALAYSIA" ? 1 : 0)];
                            row1.ApplyStyle(styleC1, stf);

                            // Totals sit in column L: L23 and L25, then L40 and L42 for Malaysia
                            // or L42 and L44 elsewhere, matching the one-row shift of the rows
                            // above.
                            cells["L23"].SetStyle(styleC1);
                            cells["L25"].SetStyle(styleC1);
                            cells[EPayrollSession.Country == "MALAYSIA" ? "L40" : "L42"].SetStyle(styleC1);
                            cells[EPayrollSession.Country == "MALAYSIA" ? "L42" : "L44"].SetStyle(styleC1);

                            // L25's border is drawn for every country. The second total gets its
                            // border only for Malaysia (L42) or Singapore (L44); other countries
                            // leave L44 as the template has it.
                            cells["L25"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            cells["L25"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                cells["L42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                cells["L42"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            else if (EPayrollSession.Country == "SINGAPORE")
                            {
                                cells["L44"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                cells["L44"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            // Indonesian templates also need G11 and H11 in B1's style.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                cells["G11"].SetStyle(styleB1);
                                cells["H11"].SetStyle(styleB1);
                            }
                        }

                        if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        {
                            // Singapore uses a longer layout unless the company customization is
                            // "DRANOTRO", which shares the layout used by other countries.
                            if (EPayrollSession.Country != "SINGAPORE" || EPayrollSession.Customize_Company == "DRANOTRO") // for MSO
                            {
                                // Sheet rows 21 and 22, then 39 and 40. Malaysia and the other
                                // countries sharing this layout get the same row indexes here,
                                // while the L cells below still differ by country.
                                row1 = workbook.Worksheets[0].Cells.Rows[20];
                                row1.ApplyStyle(styleC1, stf);
                                row1 = workbook.Worksheets[0].Cells.Rows[21];
                                row1.ApplyStyle(styleC1, stf);
                                if (EPayrollSession.Country == "MALAYSIA")
                                {
                                    row1 = workbook.Worksheets[0].Cells.Rows[38];
                                }
                                else
                                {
                                    row1 = workbook.Worksheets[0].Cells.Rows[38];
                                }
                                row1.ApplyStyle(styleC1, stf);

                                if (EPayrollSession.Country == "MALAYSIA")
                                {
                                    row1 = workbook.Worksheets[0].Cells.Rows[39];
                                }
                                else
                                {
                                    row1 = workbook.Worksheets[0].Cells.Rows[39];
                                }
                                row1.ApplyStyle(styleC1, stf);

                                // L24 and L26 for the first total. For the second, Malaysia uses
                                // L41 and L43, and the other countries in this layout use L42 and
                                // L44.
                                cells["L24"].SetStyle(styleC1);
                                cells["L26"].SetStyle(styleC1);
                                cells[EPayrollSession.Country == "MALAYSIA" ? "L41" : "L42"].SetStyle(styleC1);
                                cells[EPayrollSession.Country == "MALAYSIA" ? "L43" : "L44"].SetStyle(styleC1);

                                cells["L26"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                cells["L26"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            else
                            {
                                // The standard Singapore two-level layout sits four rows lower
                                // (sheet rows 25, 26, 44 and 45). Its L cells take D1's style
                                // rather than C1's.
                                row1 = workbook.Worksheets[0].Cells.Rows[24];
                                row1.ApplyStyle(styleC1, stf);
                                row1 = workbook.Worksheets[0].Cells.Rows[25];
                                row1.ApplyStyle(styleC1, stf);
                                row1 = workbook.Worksheets[0].Cells.Rows[43];
                                row1.ApplyStyle(styleC1, stf);
                                row1 = workbook.Worksheets[0].Cells.Rows[44];
                                row1.ApplyStyle(styleC1, stf);

                                cells["L28"].SetStyle(styleD1);
                                cells["L30"].SetStyle(styleD1);
                                cells["L47"].SetStyle(styleD1);
                                cells["L49"].SetStyle(styleD1);

                                // This border marks the grand total at L49. The second border
                                // block below adds the one at L30.
                                cells["L49"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                cells["L49"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;


                            }

                            // This test is the negation of the Singapore-standard case above, so
                            // its two branches match the two layouts just styled.
                            if (!(EPayrollSession.Country == "SINGAPORE" && EPayrollSession.Customize_Company != "DRANOTRO"))

                            {
                                // Malaysia's second total is L43. The customized layout named in
                                // the first test uses L44, and any other country in this branch
                                // gets no second border.
                                if (EPayrollSession.Country == "MALAYSIA")
                                {
                                    cells["L43"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["L43"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                if (EPayrollSession.Customize_Company == "DRANOTRO")
                                {
                                    cells["L44"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["L44"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                            else
                            {
                                // The Singapore-standard layout also borders its first total, L30.
                                cells["L30"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                cells["L30"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                cells["G11"].SetStyle(styleB1);
                                cells["H11"].SetStyle(styleB1);
                            }
                        }

                        // Without grouping, totals start higher: sheet rows 18 and 19, then 36 and
                        // 37, or 35 and 36 for Malaysia.
                        if (strGroupBy1 == string.Empty && strGroupBy2 == string.Empty)
                        {
                            row1 = workbook.Worksheets[0].Cells.Rows[17];
                            row1.ApplyStyle(styleC1, stf);
                            row1 = workbook.Worksheets[0].Cells.Rows[18];
                            row1.ApplyStyle(styleC1, stf);
                            row1 = workbook.Worksheets[0].Cells.Rows[35 - (EPayrollSession.Country == "MALAYSIA" ? 1 : 0)];
                            row1.ApplyStyle(styleC1, stf);
                            row1 = workbook.Worksheets[0].Cells.Rows[36 - (EPayrollSession.Country == "MALAYSIA" ? 1 : 0)];
                            row1.ApplyStyle(styleC1, stf);

                            // L21 and L23 for the first total. The second is L38 and L40 for
                            // Malaysia or L39 and L41 elsewhere, one row apart from each other
                            // because of the Malaysia shift.
                            cells["L21"].SetStyle(styleC1);
                            cells["L23"].SetStyle(styleC1);
                            cells[EPayrollSession.Country == "MALAYSIA" ? "L38" : "L39"].SetStyle(styleC1);
                            cells[EPayrollSession.Country == "MALAYSIA" ? "L40" : "L41"].SetStyle(styleC1);

                            cells["L23"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            cells["L23"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;

                            // The double border follows the same country choice as the cell styled
                            // just above, so it always lands on the last total row of the layout
                            // in use.
                            cells[EPayrollSession.Country == "MALAYSIA" ? "L40" : "L41"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            cells[EPayrollSession.Country == "MALAYSIA" ? "L40" : "L41"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }

                    }
                    else
                    {
                        // This is the landscape summary. The "BRATATIA" layout with both grouping
                        // levels has its own fixed total rows. The non-short-circuit & still
                        // yields a plain logical AND here.
                        if (EPayrollSession.Customize_Company == "BRATATIA" & bShowGroupBy == true)
                        {
                            // This layout styles D23, sheet rows 44 and 45, and the totals L47 and
                            // L49. The order of the two row calls has no effect.
                            cells["D23"].SetStyle(styleC1);

                            row1 = workbook.Worksheets[0].Cells.Rows[44];
                            row1.ApplyStyle(styleC1, stf);

                            row1 = workbook.Worksheets[0].Cells.Rows[43];
                            row1.ApplyStyle(styleC1, stf);

                            cells["L47"].SetStyle(styleC1);
                            cells["L49"].SetStyle(styleC1);

                            cells["L49"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            cells["L49"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                        else if (EPayrollSession.Country != "SINGAPORE")
                        {
                            // Outside Singapore, the grouped layout is five rows lower than the
                            // ungrouped one: D10 becomes D15, rows 30 and 31 (indexes 29 and 30)
                            // become 35 and 36, and L33 and L35 become L38 and L40.
                            cells[bShowGroupBy == false ? "D10" : "D15"].SetStyle(styleC1);

                            row1 = workbook.Worksheets[0].Cells.Rows[bShowGroupBy == false ? 29 : 34];
                            row1.ApplyStyle(styleC1, stf);

                            row1 = workbook.Worksheets[0].Cells.Rows[bShowGroupBy == false ? 30 : 35];
                            row1.ApplyStyle(styleC1, stf);

                            cells[bShowGroupBy == false ? "L33" : "L38"].SetStyle(styleC1);
                            cells[bShowGroupBy == false ? "L35" : "L40"].SetStyle(styleC1);
                            cells[bShowGroupBy == false ? "L35" : "L40"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            cells[bShowGroupBy == false ? "L35" : "L40"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                        else
                        {
                            // Singapore offsets are not uniform. Grouped, the cells are D20 and
                            // D13 and sheet rows 32, 40 and 41. Ungrouped, both D cells are D10
                            // and rows 31 and 32.
                            cells[bShowGroupBy == false ? "D10" : "D20"].SetStyle(styleC1); //Payroll Period
                            cells[bShowGroupBy == false ? "D10" : "D13"].SetStyle(styleC1); //Pay Slip For Payroll Period

                            row1 = workbook.Worksheets[0].Cells.Rows[bShowGroupBy == false ? 30 : 31]; //By Company/Department
                            row1.ApplyStyle(styleC1, stf);

                            row1 = workbook.Worksheets[0].Cells.Rows[bShowGroupBy == false ? 30 : 39]; //Payment Settlement Method
                            row1.ApplyStyle(styleC1, stf);

                            row1 = workbook.Worksheets[0].Cells.Rows[bShowGroupBy == false ? 31 : 40]; //Payroll Postion
                            row1.ApplyStyle(styleC1, stf);

                            cells[bShowGroupBy == false ? "L34" : "L43"].SetStyle(styleC1);
                            cells[bShowGroupBy == false ? "L36" : "L45"].SetStyle(styleC1);
                            cells[bShowGroupBy == false ? "L36" : "L45"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                            // Grouped, K45 gets the thin top border as well as L45. Ungrouped,
                            // both calls target L36.
                            cells[bShowGroupBy == false ? "L36" : "K45"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

                            cells[bShowGroupBy == false ? "L36" : "L45"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                    }
                }
                else//ddlReportFormat.SelectedValue == "P/P2"
                {
                    // Every format other than "L" and "L2" comes here, because "L2" always takes
                    // the first branch of this chain. So "P", "P2" and any other value are handled
                    // below.
                    if (Session["ReportType"].ToString() == "D")
                    {
                        // Portrait detail, meaning any format in this branch except "P2".
                        if (Session["ReportFormat"].ToString() != "P2") // Portrait
                        {
                            // Malaysia picks cells by the exact template file name. The two file
                            // names compared here are the same ones that got 11-point fonts
                            // earlier.
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                if (bShowGroupBy == true)
                                {

                                    // Grouped Malaysia: the BY2 template styles GG36 and AF36. Any
                                    // other template falls back to ED37, AM35 and ED35.
                                    if (sfileName == "../Upload/ReportFlex/Malaysia/PayrollDetailReport_Portrait_BY2_5_5_0.xls")
                                    {
                                        cells["GG36"].SetStyle(styleC1);// new payroll report
                                        cells["AF36"].SetStyle(styleC1);// new payroll report
                                    }
                                    else
                                    {
                                        cells["ED37"].SetStyle(styleC1);
                                        cells["AM35"].SetStyle(styleC1);
                                        cells["ED35"].SetStyle(styleC1);
                                    }
                                }
                                else
                                {
                                    // Ungrouped Malaysia: the BY1 template styles GG35 and AF35.
                                    // Other templates style BQ37, BR35 and V35 and draw a double
                                    // top border on BQ38.
                                    if (sfileName == "../Upload/ReportFlex/Malaysia/PayrollDetailReport_Portrait_BY1_5_5_0.xls")
                                    {
                                        cells["GG35"].SetStyle(styleC1);// new payroll report
                                        cells["AF35"].SetStyle(styleC1);// new payroll report
                                    }
                                    else
                                    {
                                        cells["BQ37"].SetStyle(styleC1);
                                        cells["BR35"].SetStyle(styleC1);
                                        cells["V35"].SetStyle(styleC1);
                                        cells["BQ38"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                    }
                                }
                            }

                            // Indonesia's totals are CI33 and CI35 with label S33, and the double
                            // bottom border goes on CI35. The later border block skips Indonesia
                            // for this reason.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                cells["CI33"].SetStyle(styleC1);
                                cells["CI35"].SetStyle(styleC1);
                                cells["S33"].SetStyle(styleC1);

                                cells["CI35"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                            }
                            else
                            {
                                // Grouped Malaysia also styles BT35, BT37 and AK35. All other
                                // countries style Z35 and Z37.
                                if (EPayrollSession.Country == "MALAYSIA" && bShowGroupBy == true)
                                {
                                    cells["BT35"].SetStyle(styleC1);// new payroll report
                                    cells["BT37"].SetStyle(styleC1);// new payroll report
                                    cells["AK35"].SetStyle(styleC1);// new payroll report
                                }
                                else
                                {
                                    cells["Z35"].SetStyle(styleC1);
                                    cells["Z37"].SetStyle(styleC1);
                                    cells["Z35"].SetStyle(styleC1);

                                }
                            }

                            // Singapore additionally styles Q35 and four BD cells with D1's style.
                            // The first two move down one row when grouped (BD18 and BD20 instead
                            // of BD17 and BD19), while BD31 and BD33 stay fixed.
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                cells["Q35"].SetStyle(styleB1);

                                cells[bShowGroupBy == true ? "BD18" : "BD17"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BD20" : "BD19"].SetStyle(styleD3);

                                cells["BD31"].SetStyle(styleD3);

                                cells["BD33"].SetStyle(styleD3);
                            }

                            if (EPayrollSession.Country != "INDONESIA")
                            {
                                // Non-Malaysian countries get a double bottom border on AX37 in
                                // both cases. Malaysia gets a double top border chosen by template
                                // and grouping, for example FS38 for the BY2 template when grouped
                                // and FS39 when not.
                                if (EPayrollSession.Country != "MALAYSIA")
                                    cells[bShowGroupBy == true ? "AX37" : "AX37"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                else
                                {
                                    if (sfileName == "../Upload/ReportFlex/Malaysia/PayrollDetailReport_Portrait_BY2_5_5_0.xls")
                                        cells[bShowGroupBy == true ? "FS38" : "FS39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                    else if (sfileName == "../Upload/ReportFlex/Malaysia/PayrollDetailReport_Portrait_BY1_5_5_0.xls")
                                        cells[bShowGroupBy == true ? "FS37" : "FS38"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                    else
                                        cells[bShowGroupBy == true ? "DJ38" : "BR38"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;

                                }

                            }
                        }
                        else// P2
                        {

                            // "P2" detail: Singapore's D1-styled cells move down when grouped,
                            // three rows for the first pair (BA19 to BA22) and five for the second
                            // (BA34 to BA39).
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                cells[bShowGroupBy == true ? "BA22" : "BA19"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BA24" : "BA21"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BA39" : "BA34"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BA41" : "BA36"].SetStyle(styleD3);
                            }
                            // For every country, the "P2" totals move five rows down when grouped:
                            // AX38 and AX40 become AX43 and AX45, and the label moves from Q38 to
                            // S43. The double bottom border goes on the last total.
                            cells[bShowGroupBy == true ? "AX43" : "AX38"].SetStyle(styleC1);

                            cells[bShowGroupBy == true ? "AX45" : "AX40"].SetStyle(styleC1);
                            cells[bShowGroupBy == true ? "S43" : "Q38"].SetStyle(styleC1);
                            cells[bShowGroupBy == true ? "AX45" : "AX40"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                    }
                    else//Summary
                    {
                        // Portrait summary. Grouped Malaysia has its own cells: BR36, BR38 and
                        // S36, with the double border on DE38.
                        if (EPayrollSession.Country == "MALAYSIA" && bShowGroupBy == true)
                        {
                            cells["BR36"].SetStyle(styleC1);
                            cells["BR38"].SetStyle(styleC1);
                            cells["S36"].SetStyle(styleC1);

                            cells["DE38"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                        }
                        else
                        {
                            // Non-"P2" summary: grouping moves totals four rows down (AX32 and
                            // AX34 become AX36 and AX38, Q32 becomes S36).
                            if (Session["ReportFormat"].ToString() != "P2")
                            {
                                cells[bShowGroupBy == false ? "AX32" : "AX36"].SetStyle(styleC1);
                                cells[bShowGroupBy == false ? "Q32" : "S36"].SetStyle(styleC1);
                                cells[bShowGroupBy == false ? "AX34" : "AX38"].SetStyle(styleC1);
                                // A Malaysian sheet reaching here with a format other than "P"
                                // gets its border on BT34. Everyone else gets a double top border
                                // on the row just below the totals, AX35 or AX39.
                                if (EPayrollSession.Country == "MALAYSIA" && Session["ReportFormat"].ToString() != "P")
                                    cells["BT34"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                else
                                    cells[bShowGroupBy == false ? "AX35" : "AX39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;
                                // The D1-styled cells switch column as well as row when grouped:
                                // BD14 becomes BE18, and BD28 becomes BE32.
                                cells[bShowGroupBy == true ? "BE18" : "BD14"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BE20" : "BD16"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BE32" : "BD28"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BE34" : "BD30"].SetStyle(styleD3);
                            }
                            else
                            {
                                // "P2" summary totals move five rows down when grouped, AX34 to
                                // AX39, and the D1-styled BA cells move from BA16 to BA21.
                                cells[bShowGroupBy == false ? "AX34" : "AX39"].SetStyle(styleC1);

                                cells[bShowGroupBy == false ? "Q34" : "S39"].SetStyle(styleC1);

                                cells[bShowGroupBy == false ? "AX36" : "AX41"].SetStyle(styleC1);

                                cells[bShowGroupBy == false ? "AX37" : "AX42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Double;

                                cells[bShowGroupBy == true ? "BA21" : "BA16"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BA23" : "BA18"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BA35" : "BA30"].SetStyle(styleD3);

                                cells[bShowGroupBy == true ? "BA37" : "BA32"].SetStyle(styleD3);
                            }
                        }
                    }
                }

                // A second pass covers every format except "L" (after trimming), for Singapore
                // only. Cells chosen by exact template file name get the Excel custom number
                // format ";;;", whose sections are all empty, so the cell keeps its value but
                // shows nothing. A template not named here is left unchanged.
                if (Session["ReportFormat"].ToString().Trim() != "L")
                {
                    if (EPayrollSession.Country == "SINGAPORE")
                    {
                        if (Session["ReportType"].ToString().Trim() == "D")
                        {
                            // Company "GALRELOR" or the single-column setting selects the
                            // single-column templates, whose helper cells are in column N and
                            // totals in J or K. The two-column templates use columns V/W or T/U.
                            if (EPayrollSession.Customize_Company == "GALRELOR" || EPayrollSession.PayrollReport_SingleColumn == "1")
                            {
                                // Single-column BY2 portrait: hides N17 to N20 and styles the
                                // totals K38 and K40, with the grand total border on K40.
                                if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait_BY2_5_5_0_GALRELOR.xls")
                                {
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N19"].Style.Custom = ";;;";
                                    cells["N20"].Style.Custom = ";;;";
                                    cells["K38"].SetStyle(styleC1);
                                    cells["K40"].SetStyle(styleC1);
                                    cells["K40"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["K40"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait_BY1_5_5_0_GALRELOR.xls")
                                {
                                    // Single-column BY1 portrait hides five cells, N16 to N20, and
                                    // its totals are two rows higher than BY2's (K36 and K38).
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N19"].Style.Custom = ";;;";
                                    cells["N20"].Style.Custom = ";;;";
                                    cells["K36"].SetStyle(styleC1);
                                    cells["K38"].SetStyle(styleC1);
                                    cells["K38"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["K38"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait2L_BY1_5_5_0_GALRELOR.xls")
                                {
                                    // The Portrait2L single-column templates put totals in column
                                    // J: J39 and J41 for BY1, and J44 and J46 for BY2 below.
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N19"].Style.Custom = ";;;";
                                    cells["N20"].Style.Custom = ";;;";
                                    cells["N21"].Style.Custom = ";;;";
                                    cells["J39"].SetStyle(styleC1);
                                    cells["J41"].SetStyle(styleC1);
                                    cells["J41"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J41"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait2L_BY2_5_5_0_GALRELOR.xls")
                                {
                                    cells["N21"].Style.Custom = ";;;";
                                    cells["N22"].Style.Custom = ";;;";
                                    cells["N23"].Style.Custom = ";;;";
                                    cells["N24"].Style.Custom = ";;;";
                                    cells["J44"].SetStyle(styleC1);
                                    cells["J46"].SetStyle(styleC1);
                                    cells["J46"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J46"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                            else
                            {
                                // Two-column templates hide cells in AA (or N and AA) and span
                                // each total over two columns. V gets C1's style, and both V and W
                                // get the thin top and double bottom border.
                                if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait_BY2_5_5_0.xls")
                                {
                                    cells["AA17"].Style.Custom = ";;;";
                                    cells["AA18"].Style.Custom = ";;;";
                                    cells["AA19"].Style.Custom = ";;;";
                                    cells["AA20"].Style.Custom = ";;;";
                                    cells["AA21"].Style.Custom = ";;;";
                                    cells["V38"].SetStyle(styleC1);
                                    cells["V40"].SetStyle(styleC1);
                                    cells["V40"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["V40"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    // W only gets the border, keeping its template style
                                    // otherwise, so the line runs under both total columns.
                                    cells["W40"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["W40"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait_BY1_5_5_0.xls")
                                {
                                    // The BY1 two-column template hides N16 in addition to AA17 to
                                    // AA20, and its totals are V36 and V38.
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["AA17"].Style.Custom = ";;;";
                                    cells["AA18"].Style.Custom = ";;;";
                                    cells["AA19"].Style.Custom = ";;;";
                                    cells["AA20"].Style.Custom = ";;;";
                                    cells["V36"].SetStyle(styleC1);
                                    cells["V38"].SetStyle(styleC1);
                                    cells["V38"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["V38"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["W38"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["W38"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait2L_BY1_5_5_0.xls")
                                {
                                    // Portrait2L two-column templates hide cells in column X and
                                    // total in T, with the border also drawn on U.
                                    cells["X18"].Style.Custom = ";;;";
                                    cells["X19"].Style.Custom = ";;;";
                                    cells["X20"].Style.Custom = ";;;";
                                    cells["X21"].Style.Custom = ";;;";
                                    cells["T39"].SetStyle(styleC1);
                                    cells["T41"].SetStyle(styleC1);
                                    cells["T41"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T41"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["U41"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U41"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollDetailReport_Portrait2L_BY2_5_5_0.xls")
                                {
                                    cells["X21"].Style.Custom = ";;;";
                                    cells["X22"].Style.Custom = ";;;";
                                    cells["X23"].Style.Custom = ";;;";
                                    cells["X24"].Style.Custom = ";;;";
                                    cells["T44"].SetStyle(styleC1);
                                    cells["T46"].SetStyle(styleC1);
                                    cells["T46"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T46"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["U46"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U46"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_5_5_0_NEW.xls" || sfileName == "../Upload/ReportFlex/PayrollReport_5_5_0.xls")
                                {
                                    // These templates only have helper cells hidden here, S13 to
                                    // S16; no totals are restyled for them.
                                    cells["S13"].Style.Custom = ";;;";
                                    cells["S14"].Style.Custom = ";;;";
                                    cells["S15"].Style.Custom = ";;;";
                                    cells["S16"].Style.Custom = ";;;";
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_BY1_5_5_0_NEW.xls" || sfileName == "../Upload/ReportFlex/PayrollReport_BY1_5_5_0.xls")
                                {
                                    cells["S15"].Style.Custom = ";;;";
                                    cells["S16"].Style.Custom = ";;;";
                                    cells["S17"].Style.Custom = ";;;";
                                    cells["S18"].Style.Custom = ";;;";
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_BY2_5_5_0_NEW.xls")
                                {
                                    // The "_NEW" BY2 template hides S16 to S19, while the other
                                    // BY2 template below uses S20 to S23, so the two names are not
                                    // interchangeable.
                                    cells["S16"].Style.Custom = ";;;";
                                    cells["S17"].Style.Custom = ";;;";
                                    cells["S18"].Style.Custom = ";;;";
                                    cells["S19"].Style.Custom = ";;;";
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_BY2_5_5_0.xls")
                                {
                                    cells["S20"].Style.Custom = ";;;";
                                    cells["S21"].Style.Custom = ";;;";
                                    cells["S22"].Style.Custom = ";;;";
                                    cells["S23"].Style.Custom = ";;;";
                                }
                            }
                        }
                        else//Summary
                        {
                            // Summary: these three summary templates get R cells hidden regardless
                            // of the single-column setting. The single-column or two-column block
                            // below then handles the portrait summary files.
                            if (sfileName == "../Upload/ReportFlex/PayrollReportSummary_5_5_0.xls")
                            {
                                cells["R12"].Style.Custom = ";;;";
                                cells["R13"].Style.Custom = ";;;";
                                cells["R14"].Style.Custom = ";;;";
                                cells["R15"].Style.Custom = ";;;";
                            }
                            else if (sfileName == "../Upload/ReportFlex/PayrollReportSummary_BY1_5_5_0.xls")
                            {
                                cells["R12"].Style.Custom = ";;;";
                                cells["R13"].Style.Custom = ";;;";
                                cells["R14"].Style.Custom = ";;;";
                                cells["R15"].Style.Custom = ";;;";
                            }
                            else if (sfileName == "../Upload/ReportFlex/PayrollReportSummary_BY2_5_5_0.xls")
                            {
                                cells["R22"].Style.Custom = ";;;";
                                cells["R23"].Style.Custom = ";;;";
                                cells["R24"].Style.Custom = ";;;";
                                cells["R25"].Style.Custom = ";;;";
                            }

                            // Single-column portrait summary templates hide N cells and total in K
                            // or J, with the double border on the last total.
                            if (EPayrollSession.Customize_Company == "GALRELOR" || EPayrollSession.PayrollReport_SingleColumn == "1")
                            {
                                if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait_BY1_5_5_0_GALRELOR.xls")
                                {
                                    cells["N13"].Style.Custom = ";;;";
                                    cells["N14"].Style.Custom = ";;;";
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["K33"].SetStyle(styleC1);
                                    cells["K35"].SetStyle(styleC1);
                                    cells["K35"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["K35"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait_BY2_5_5_0_GALRELOR.xls")
                                {
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N19"].Style.Custom = ";;;";
                                    cells["N20"].Style.Custom = ";;;";
                                    cells["K37"].SetStyle(styleC1);
                                    cells["K39"].SetStyle(styleC1);
                                    cells["K39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["K39"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait_BY2_5_5_0_ShowALLOWGB2_GALRELOR.xls")
                                {
                                    // The ShowALLOWGB2 templates hide two blocks of four helper
                                    // cells, N13 to N16 and N23 to N26, one block for each section
                                    // of the layout.
                                    cells["N13"].Style.Custom = ";;;";
                                    cells["N14"].Style.Custom = ";;;";
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["N23"].Style.Custom = ";;;";
                                    cells["N24"].Style.Custom = ";;;";
                                    cells["N25"].Style.Custom = ";;;";
                                    cells["N26"].Style.Custom = ";;;";
                                    cells["J42"].SetStyle(styleC1);
                                    cells["J44"].SetStyle(styleC1);
                                    cells["J44"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J44"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait2L_BY1_5_5_0_GALRELOR.xls")
                                {
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["J35"].SetStyle(styleC1);
                                    cells["J37"].SetStyle(styleC1);
                                    cells["J37"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J37"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait2L_BY2_5_5_0_GALRELOR.xls")
                                {
                                    cells["N21"].Style.Custom = ";;;";
                                    cells["N22"].Style.Custom = ";;;";
                                    cells["N23"].Style.Custom = ";;;";
                                    cells["N24"].Style.Custom = ";;;";
                                    cells["J40"].SetStyle(styleC1);
                                    cells["J42"].SetStyle(styleC1);
                                    cells["J42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J42"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait2L_BY2_5_5_0_ShowALLOWGB2_GALRELOR.xls")
                                {
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N26"].Style.Custom = ";;;";
                                    cells["N27"].Style.Custom = ";;;";
                                    cells["N28"].Style.Custom = ";;;";
                                    cells["N29"].Style.Custom = ";;;";
                                    cells["J45"].SetStyle(styleC1);
                                    cells["J47"].SetStyle(styleC1);
                                    cells["J47"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J47"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                            else
                            {
                                // Two-column portrait summary: totals in V (or T for Portrait2L),
                                // and the border is repeated on the neighbouring W or U cell.
                                if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait_BY1_5_5_0.xls")
                                {
                                    cells["N13"].Style.Custom = ";;;";
                                    cells["N14"].Style.Custom = ";;;";
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["V33"].SetStyle(styleC1);
                                    cells["V35"].SetStyle(styleC1);
                                    cells["V35"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["V35"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["W35"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["W35"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait_BY2_5_5_0.xls")
                                {
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N19"].Style.Custom = ";;;";
                                    cells["N20"].Style.Custom = ";;;";
                                    cells["V37"].SetStyle(styleC1);
                                    cells["V39"].SetStyle(styleC1);
                                    cells["V39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["V39"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["W39"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["W39"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait_BY2_5_5_0_ShowALLOWGB2.xls")
                                {
                                    // This ShowALLOWGB2 two-column template hides AA cells and
                                    // totals one column further left than its siblings, in U, with
                                    // the extra border on V.
                                    cells["AA13"].Style.Custom = ";;;";
                                    cells["AA14"].Style.Custom = ";;;";
                                    cells["AA15"].Style.Custom = ";;;";
                                    cells["AA16"].Style.Custom = ";;;";
                                    cells["AA23"].Style.Custom = ";;;";
                                    cells["AA24"].Style.Custom = ";;;";
                                    cells["AA25"].Style.Custom = ";;;";
                                    cells["AA26"].Style.Custom = ";;;";
                                    cells["U42"].SetStyle(styleC1);
                                    cells["U44"].SetStyle(styleC1);
                                    cells["U44"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U44"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["V44"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["V44"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait2L_BY1_5_5_0.xls")
                                {
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["T35"].SetStyle(styleC1);
                                    cells["T37"].SetStyle(styleC1);
                                    cells["T37"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T37"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["U37"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U37"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait2L_BY2_5_5_0.xls")
                                {
                                    cells["AA20"].Style.Custom = ";;;";
                                    cells["AA21"].Style.Custom = ";;;";
                                    cells["AA22"].Style.Custom = ";;;";
                                    cells["AA23"].Style.Custom = ";;;";
                                    cells["T40"].SetStyle(styleC1);
                                    cells["T42"].SetStyle(styleC1);
                                    cells["T42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["T42"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                    cells["U42"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["U42"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                                else if (sfileName == "../Upload/ReportFlex/PayrollReport_Portrait2L_BY2_5_5_0_ShowALLOWGB2.xls")
                                {
                                    // This template is styled with exactly the same cells as its
                                    // single-column ShowALLOWGB2 counterpart: N15 to N18, N26 to
                                    // N29, J45 and J47.
                                    cells["N15"].Style.Custom = ";;;";
                                    cells["N16"].Style.Custom = ";;;";
                                    cells["N17"].Style.Custom = ";;;";
                                    cells["N18"].Style.Custom = ";;;";
                                    cells["N26"].Style.Custom = ";;;";
                                    cells["N27"].Style.Custom = ";;;";
                                    cells["N28"].Style.Custom = ";;;";
                                    cells["N29"].Style.Custom = ";;;";
                                    cells["J45"].SetStyle(styleC1);
                                    cells["J47"].SetStyle(styleC1);
                                    cells["J47"].Style.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                                    cells["J47"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Double;
                                }
                            }
                        }
                    }
                }

                // Overwrites the template with the styled workbook. FlexCel reads this saved file
                // below, and any later request that opens the same template starts from this
                // styled version.
                workbook.Save(MapPath(sfileName));

                if (!string.IsNullOrEmpty(sfileName))
                {
                    // The report object is disposed when this block ends, including on the early
                    // returns inside it.
                    using (FlexCelReport flexCelReport = new FlexCelReport())
                    {
                        // When CheckError returns true, the user is told a grouping code is
                        // missing and no report is produced, even though the template has already
                        // been saved.
                        if (CheckError())
                        {
                            MsgBox.MsgPrompt(Page, "Missing Grouping Code in the selection.\r Please contact support for assistance.");
                            return null;
                        }

                        // Receives the format, the same template path that xls.Open reads next,
                        // and the page-break and company-break flags that also drive the Paging
                        // and CompanyBrake values below.
                        PutPaging(Session["ReportFormat"].ToString(), sfileName, sPageFlag, sCompanyBrake);

                        // FlexCel opens the styled template. AddTable with a DataSet registers
                        // each of its tables under its own table name for the template to use.
                        xls.Open(MapPath(sfileName));
                        flexCelReport.AddTable(ds);
                        flexCelReport.SetValue("CompanyName", GetCompanyName());

                        // The title reads the dropdowns directly, not the Session values used for
                        // loading and styling. For example, format "L", Malaysia, detail, with
                        // Exclude Zero checked gives "PAYROLL REPORT (DETAIL) EXCL ZERO PAY AS AT
                        // " followed by GetMonthAndYear().
                        if (ddlReportFormat.SelectedValue == "L")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                                flexCelReport.SetValue("Title", "PAYROLL REPORT (" + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                            else
                                flexCelReport.SetValue("Title", "PAYROLL REPORT (LANDSCAPE - " + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());

                        }
                        else if (ddlReportFormat.SelectedValue == "L2")
                        {
                            // "L2" titles are the same for every country, marked "LANDSCAPE2".
                            flexCelReport.SetValue("Title", "PAYROLL REPORT (LANDSCAPE2 - " + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                        }
                        else
                        {
                            // For portrait formats the label depends on country: Malaysia gets no
                            // format label, Indonesia is labelled "LANDSCAPE 2", and every other
                            // country "PORTRAIT".
                            if (EPayrollSession.Country == "MALAYSIA")
                                flexCelReport.SetValue("Title", "PAYROLL REPORT (" + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                            else if (EPayrollSession.Country == "INDONESIA")
                                flexCelReport.SetValue("Title", "PAYROLL REPORT (LANDSCAPE 2 - " + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                            else
                                flexCelReport.SetValue("Title", "PAYROLL REPORT (PORTRAIT - " + (ddlReportType.SelectedValue == "D" ? "DETAIL" : "SUMMARY") + ") " + (chkExcludeZero.Checked ? "EXCL ZERO PAY" : "") + " AS AT " + GetMonthAndYear());
                        }

                        flexCelReport.SetValue("Month", strMonth);
                        // Date parts come from the server clock and are not zero-padded, so 5
                        // March yields "5" and "3". Time uses the current culture's long time
                        // format.
                        flexCelReport.SetValue("Days", DateTime.Now.Day.ToString());
                        flexCelReport.SetValue("Months", DateTime.Now.Month.ToString());
                        flexCelReport.SetValue("Years", DateTime.Now.Year.ToString());
                        flexCelReport.SetValue("Time", DateTime.Now.ToLongTimeString());
                        // The checkbox state is passed as the text "True" or "False".
                        flexCelReport.SetValue("CalGrossPay", chkPrintCalculatedGrossPay.Checked.ToString().Trim());

                        // Maps the first grouping name to a three-letter code; all three cost
                        // centre spellings map to "CST". Any other value, including an empty
                        // string, gives an empty code. The result is stored in the field
                        // strGroupByCode1.
                        switch (strGroupBy1)
                        {
                            case "COSTCENTER": case "COSTCENTRE": case "COST_CENTRE": strGroupByCode1 = "CST"; break;
                            case "DEPARTMENT": strGroupByCode1 = "DEP"; break;
                            case "CATEGORY": strGroupByCode1 = "CAT"; break;
                            case "SECTION": strGroupByCode1 = "SEC"; break;
                            case "DIVISION": strGroupByCode1 = "DIV"; break;
                            case "OCCUPATION": strGroupByCode1 = "OCU"; break;
                            case "COMPANY": strGroupByCode1 = "COM"; break;
                            default: strGroupByCode1 = string.Empty; break;
                        }

                        // Same mapping for the second grouping level, stored in strGroupByCode2.
                        switch (strGroupBy2)
                        {
                            case "COSTCENTER": case "COSTCENTRE": case "COST_CENTRE": strGroupByCode2 = "CST"; break;
                            case "DEPARTMENT": strGroupByCode2 = "DEP"; break;
                            case "CATEGORY": strGroupByCode2 = "CAT"; break;
                            case "SECTION": strGroupByCode2 = "SEC"; break;
                            case "DIVISION": strGroupByCode2 = "DIV"; break;
                            case "OCCUPATION": strGroupByCode2 = "OCU"; break;
                            case "COMPANY": strGroupByCode2 = "COM"; break;
                            default: strGroupByCode2 = string.Empty; break;
                        }

                        // Only Singapore reports receive these two values.
                        if (EPayrollSession.Country == "SINGAPORE")
                        {
                            flexCelReport.SetValue("PrintAllowanceFreq", chkPrintAllowanceFrequency.Checked);
                            flexCelReport.SetValue("ExcludeADList", chkExcludeAllowanceDeduction.Checked);
                        }

                        // The codes just mapped, so the template sees the short form and the raw
                        // name (ComboGB1) side by side.
                        flexCelReport.SetValue("Groupby1", strGroupByCode1);
                        flexCelReport.SetValue("Groupby2", strGroupByCode2);
                        // These Session keys must be present, since ToString is called on them
                        // directly.
                        flexCelReport.SetValue("QueryString", Session["QueryString"].ToString().Trim());
                        // An empty or whitespace-only selection is shown as "ALL".
                        flexCelReport.SetValue("QuerySelection", !string.IsNullOrEmpty(Session["QuerySelection"].ToString().Trim()) ? Session["QuerySelection"].ToString().Trim() : "ALL");
                        flexCelReport.SetValue("DepQueryString", Session["DepQueryString"].ToString().Trim());
                        flexCelReport.SetValue("UserId", sUserId);
                        flexCelReport.SetValue("ComboGB1", strGroupBy1);

                        string sCurrencyType = string.Empty;
                        // "S" gives "Source"; any other selection, including an empty one, gives
                        // "Local".
                        if (ddlCurrencyType.SelectedValue.ToString().Trim() == "S")
                            sCurrencyType = "Source";
                        else
                            sCurrencyType = "Local";

                        flexCelReport.SetValue("Currency", sCurrencyType);

                        // Only Malaysian reports get a sort key, with name first when ordering by
                        // EMP_NAME and employee number first otherwise.
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            if (ddlOrderBy.SelectedValue.ToString() == "EMP_NAME")
                            {
                                flexCelReport.SetValue("SortBy", "EMP_NAME;EMP_NO;");
                            }
                            else
                            {
                                flexCelReport.SetValue("SortBy", "EMP_NO;EMP_NAME;");
                            }
                        }



                        // ComboGB2 is set only when a second grouping level exists, whereas
                        // ComboGB1 is always set.
                        if (!string.IsNullOrEmpty(strGroupBy2))
                            flexCelReport.SetValue("ComboGB2", strGroupBy2);

                        // Only "0" turns paging off. Any other value, including an unset one,
                        // sends "P".
                        if (sPageFlag == "0")
                            flexCelReport.SetValue("Paging", "");
                        else
                            flexCelReport.SetValue("Paging", "P");

                        // Same rule as Paging: only "0" gives an empty CompanyBrake value.
                        if (sCompanyBrake == "0")
                            flexCelReport.SetValue("CompanyBrake", "");
                        else
                            flexCelReport.SetValue("CompanyBrake", "P");

                        // LastGroup holds the GB1 value of the final group, or stays empty when no
                        // branch below finds one.
                        string sLastGroup = string.Empty;

                        // Landscape2 detail reads the largest GB1 value in string order from the
                        // Transaction table.
                        if (EPayrollSession.PayrollReport_Landscape2 == "1" && Session["ReportFormat"].ToString().Trim() == "L2" && Session["ReportType"].ToString().Trim() == "D")
                        {
                            if (ds.Tables["Transaction"].Rows.Count > 0)
                            {
                                // Sorting the default view by GB1 and taking its last entry gives
                                // the largest value. For example, GB1 values "B", "A", "C" sort to
                                // A, B, C, so LastGroup is "C". The index uses Rows.Count, which
                                // matches the view size because no filter is set.
                                ds.Tables["Transaction"].DefaultView.Sort = "GB1";
                                sLastGroup = ds.Tables["Transaction"].DefaultView[ds.Tables["Transaction"].Rows.Count - 1]["GB1"].ToString();

                            }
                        }
                        else
                        {
                            // "L" and "L2" take the last group from the table's row order, not
                            // from a sort, and only when at least one grouping level is set.
                            if (Session["ReportFormat"].ToString() == "L" || Session["ReportFormat"].ToString() == "L2")
                            {
                                if (New_Function == "T")
                                {
                                    // With New_Function "T" the last TRXTABLE row supplies GB1.
                                    if (ds.Tables["TRXTABLE"].Rows.Count > 0 && (!string.IsNullOrEmpty(strGroupBy1) || !string.IsNullOrEmpty(strGroupBy2)))
                                        sLastGroup = ds.Tables["TRXTABLE"].Rows[ds.Tables["TRXTABLE"].Rows.Count - 1]["GB1"].ToString();
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(strGroupBy1) || !string.IsNullOrEmpty(strGroupBy2))
                                    {
                                        // Otherwise the value comes from the last SUMTABLE row,
                                        // but only once EMPTABLE has rows.
                                        if (ds.Tables["EMPTABLE"].Rows.Count > 0)
                                            sLastGroup = ds.Tables["SUMTABLE"].Rows[ds.Tables["SUMTABLE"].Rows.Count - 1]["GB1"].ToString();

                                    }


                                }
                            }
                            else
                            {
                                // Portrait formats use the sorted Transaction view, as in the
                                // Landscape2 detail case.
                                if (ds.Tables["Transaction"].Rows.Count > 0)
                                {
                                    ds.Tables["Transaction"].DefaultView.Sort = "GB1";
                                    sLastGroup = ds.Tables["Transaction"].DefaultView[ds.Tables["Transaction"].Rows.Count - 1]["GB1"].ToString();

                                }
                            }
                        }

                        flexCelReport.SetValue("LastGroup", sLastGroup);

                        // True only when the setting, trimmed and lower-cased, is "multi"; for
                        // example " Multi " gives true.
                        flexCelReport.SetValue("isMultiCurrency", (EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi") ? true : false);

                        // The header value takes one of two fixed strings, depending on whether
                        // Customize_Company matches the value tested here.
                        if (EPayrollSession.Customize_Company == "STE")
                        {
                            flexCelReport.SetValue("HeaderMSO", "TALMS");
                        }
                        else
                            flexCelReport.SetValue("HeaderMSO", "MSO");

                        // Fills the opened template in xls from the registered tables and values.
                        // The returned object is the one created at the top of the method.
                        flexCelReport.Run(xls);
                        return xls;
                    }
                }
                else
                {
                    // An empty template name ends with a warning and no report.
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Invalid file path for template!");
                    return null;
                }
            }
        }

        #endregion


    }
}
