/*
 * Rewrites the pay history spreadsheet template in place so that it carries FlexCel report tags
 * for the months in the selected period. WriteToExcel opens the workbook at FilePath with
 * Aspose.Cells and takes four template styles from B1:E1. When the session has font size "1",
 * country Singapore and a pivot layout, it resizes those styles and restyles the header and data
 * cells of the layout chosen by the print-by code. It then clears the month rows, writes one
 * column per month as <#TABLE.AMOUNTn> tags plus subtotal or YTD total cells, and saves the
 * workbook back over the same file. In that Singapore pivot case with more than six months and
 * report format "P", the months after the sixth go to a second block fed by PAYTABLEP2 and
 * PAYTABLE2P2, copies this method adds to the passed DataSet. Along the way it reads page state
 * (Difference, isNonPivot, FilePath, the font-size, format and checkbox controls) and
 * EPayrollSession settings.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;

using Aspose.Cells;
using System.Data;
using FlexCel.Core;
using FlexCel.Report;
using System.IO;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        #region Method

        /// <summary>
        /// Builds the tagged template for one report run. ds must hold PAYTABLE, and PAYTABLE2
        /// wherever that table is touched; EMPTABLE and STATUTORY are only named inside tags.
        /// sPrintby is compared after Trim and ToUpper: E, DD and CD take the first tag layout, and
        /// every other code takes the second. Only E, D, C and Y match the Singapore restyling
        /// blocks. Difference drives a loop of Difference + 1 months, so Difference 0 writes one
        /// month column. PeriodFrom supplies the starting month from its characters at positions
        /// 4–5.
        /// </summary>
        private void WriteToExcel(DataSet ds, string sPrintby, string PeriodFrom, string PeriodTo)
        {
            DataTable dt = ds.Tables["PAYTABLE"];

            // The mapped physical path is used twice, once to open the template and again at the
            // end to save over it, so the file at FilePath ends up holding the tagged layout.
            string filePath = Server.MapPath(FilePath);

            //Load File
            Workbook book = new Workbook();
            // The template must contain at least two worksheets, because indexes 0 and 1 are read
            // right after loading; a workbook with one sheet fails here.
            book.Open(filePath);
            Aspose.Cells.Worksheets workSheets = book.Worksheets;
            Aspose.Cells.Worksheet sheet = workSheets[0];
            // The second worksheet is touched only for the font size of its cell I10 in the
            // Singapore branch below.
            Aspose.Cells.Worksheet sheetCon = workSheets[1];

            Aspose.Cells.Cells sheetC = sheet.Cells;
            Aspose.Cells.Cells sheetConC = sheetCon.Cells;
            Aspose.Cells.Row row = null;

            Aspose.Cells.Range range;
            // The Cells indexer takes the row first, so [0, 1] through [0, 4] are B1:E1. Through
            // the rest of the method, style and style2 are the two number formats chosen by
            // NoDecimal ("F" picks style), style3 formats header cells and style4 formats the
            // label cells of data rows.
            Aspose.Cells.Style style = sheetC[0, 1].GetStyle();
            Aspose.Cells.Style style2 = sheetC[0, 2].GetStyle();
            Aspose.Cells.Style style3 = sheetC[0, 3].GetStyle();
            Aspose.Cells.Style style4 = sheetC[0, 4].GetStyle();

            // Every cMonCol value is passed as the first index of sheetC[...], so each one is a
            // zero-based row number, while the loop counters supply columns. cMonCol3 to cMonCol5
            // stay 0 unless the second block of the Singapore split layout is needed.
            int cMonCol = 0;
            int cMonCol1 = 0;
            int cMonCol2 = 0;
            int cMonCol3 = 0;
            int cMonCol4 = 0;
            int cMonCol5 = 0;

            // Because only NumberFormat is set, each ApplyStyle call that passes this flag copies
            // just the number format of the chosen style; font, alignment and borders of the
            // target cells are left as they are.
            Aspose.Cells.StyleFlag flag;
            flag = new StyleFlag();
            flag.NumberFormat = true;
            // This exact condition (font size "1", Singapore, pivot) also guards the styling pass
            // below and, with Difference > 5 added, the clearing of the second block. Outside it
            // the template keeps its own fonts and cell styles.
            if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot)
            {
                // "S" gives 7 point, "M" gives 8, and any other value, including an empty
                // selection, gives 9. Only the number differs between the three branches.
                if (ddlFontSize.SelectedValue == "S")
                {
                    style.Font.Size = 7;
                    style2.Font.Size = 7;
                    style3.Font.Size = 7;
                    style4.Font.Size = 7;
                    // The resized styles are set back on B1:E1 as well, so the source cells match
                    // the styles applied to the rest of the sheet.
                    sheetC["B1"].SetStyle(style);
                    sheetC["C1"].SetStyle(style2);
                    sheetC["D1"].SetStyle(style3);
                    sheetC["E1"].SetStyle(style4);
                    // Starts at row index 5 and column A and spans 51 rows by 150 columns, that is
                    // A6:ET56. With the NumberFormat-only flag this sets the decimal or no-decimal
                    // format across the data area without touching fonts.
                    range = sheet.Cells.CreateRange(5, 0, 51, 150);
                    range.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                    // Only this one cell of the second worksheet follows the chosen size.
                    sheetConC["I10"].Style.Font.Size = 7;
                }
                else if (ddlFontSize.SelectedValue == "M")
                {
                    style.Font.Size = 8;
                    style2.Font.Size = 8;
                    style3.Font.Size = 8;
                    style4.Font.Size = 8;
                    sheetC["B1"].SetStyle(style);
                    sheetC["C1"].SetStyle(style2);
                    sheetC["D1"].SetStyle(style3);
                    sheetC["E1"].SetStyle(style4);
                    range = sheet.Cells.CreateRange(5, 0, 51, 150);
                    range.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                    sheetConC["I10"].Style.Font.Size = 8;
                }
                else
                {
                    style.Font.Size = 9;
                    style2.Font.Size = 9;
                    style3.Font.Size = 9;
                    style4.Font.Size = 9;
                    sheetC["B1"].SetStyle(style);
                    sheetC["C1"].SetStyle(style2);
                    sheetC["D1"].SetStyle(style3);
                    sheetC["E1"].SetStyle(style4);
                    range = sheet.Cells.CreateRange(5, 0, 51, 150);
                    range.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                    sheetConC["I10"].Style.Font.Size = 9;
                }
                if (Difference > 5 && ddlReportFormat.SelectedValue == "P")
                {
                    // The copy keeps PAYTABLE's rows and columns under a new name so the second
                    // block can use separate <#PAYTABLEP2...> tags.
                    DataTable dtTable = ds.Tables["PAYTABLE"].Copy();
                    dtTable.TableName = "PAYTABLEP2";
                    //PAYTABLE2
                    DataRow[] rows = ds.Tables["PAYTABLE2"].Select("TAMOUNT=0");

                    foreach (DataRow dr in rows)
                        ds.Tables["PAYTABLE2"].Rows.Remove(dr);
                    // AcceptChanges runs before the copy below, so neither PAYTABLE2 nor
                    // PAYTABLE2P2 carries the zero-total rows or pending deletions.
                    ds.Tables["PAYTABLE2"].AcceptChanges();

                    // The copy is taken after the zero-total rows are gone and before SAMOUNT is
                    // added further down, so PAYTABLE2P2 has neither those rows nor a SAMOUNT
                    // column.
                    DataTable dtEmp = ds.Tables["PAYTABLE2"].Copy();
                    dtEmp.TableName = "PAYTABLE2P2";
                    //Difference
                    ds.Tables.Add(dtTable);
                    ds.Tables.Add(dtEmp);
                }
            }

            // Second pass over the same condition, run after the styles above have their final
            // font size. It only sets cell styles and alignment, and the cell addresses depend on
            // layout and print-by code.
            if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot)
            {
                // Split layout. Its rows are the Excel rows (index + 1) of the tag rows written
                // later. For E: header rows 11 and 18, first-block data rows 13 and 16,
                // second-block data rows 20 and 23. For D, C and Y: header rows 6 and 13, data
                // rows 8, 11, 15 and 18.
                if (Difference > 5 && ddlReportFormat.SelectedValue == "P")
                {
                    if (sPrintby.Trim().ToUpper() == "E")
                    {
                        sheetC["A7"].SetStyle(style3);
                        sheetC["I7"].SetStyle(style3);
                        sheetC["I7"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J7"].SetStyle(style3);

                        sheetC["A8"].SetStyle(style3);
                        sheetC["B8"].SetStyle(style3);
                        sheetC["F8"].SetStyle(style3);
                        sheetC["I8"].SetStyle(style3);
                        sheetC["I8"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J8"].SetStyle(style3);

                        sheetC["A9"].SetStyle(style3);
                        sheetC["B9"].SetStyle(style3);
                        sheetC["F9"].SetStyle(style3);
                        sheetC["I9"].SetStyle(style3);
                        sheetC["I9"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J9"].SetStyle(style3);

                        sheetC["B11"].SetStyle(style3);
                        sheetC["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C11"].SetStyle(style3);
                        sheetC["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D11"].SetStyle(style3);
                        sheetC["D11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["E11"].SetStyle(style3);
                        sheetC["E11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["F11"].SetStyle(style3);
                        sheetC["F11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["G11"].SetStyle(style3);
                        sheetC["G11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["H11"].SetStyle(style3);
                        sheetC["H11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["I11"].SetStyle(style3);
                        sheetC["I11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J11"].SetStyle(style3);
                        sheetC["J11"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        // Label cells of the PAYTABLE data row take style4, and the seven amount
                        // cells D–J take the number style picked by NoDecimal, matching the format
                        // spread by the range above.
                        sheetC["A13"].SetStyle(style4);
                        sheetC["B13"].SetStyle(style4);
                        sheetC["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C13"].SetStyle(style4);
                        sheetC["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        // Second data row of the first block, which carries the PAYTABLE2 tags,
                        // styled the same way as row 13.
                        sheetC["A16"].SetStyle(style4);
                        sheetC["B16"].SetStyle(style4);
                        sheetC["B16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C16"].SetStyle(style4);
                        sheetC["C16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        //Difference
                        sheetC["B18"].SetStyle(style3);
                        // The thin bottom border on B and C separates the header of the second
                        // block; later the month-name cells of that block get the same border when
                        // they are filled.
                        sheetC["B18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["B18"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        sheetC["C18"].SetStyle(style3);
                        sheetC["C18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C18"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        sheetC["D18"].SetStyle(style3);
                        sheetC["D18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["E18"].SetStyle(style3);
                        sheetC["E18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["F18"].SetStyle(style3);
                        sheetC["F18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["G18"].SetStyle(style3);
                        sheetC["G18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["H18"].SetStyle(style3);
                        sheetC["H18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["I18"].SetStyle(style3);
                        sheetC["I18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J18"].SetStyle(style3);
                        sheetC["J18"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        // Rows 20 and 23 are the PAYTABLEP2 and PAYTABLE2P2 rows of the second
                        // block, with the same label and number styling as rows 13 and 16.
                        sheetC["A20"].SetStyle(style4);
                        sheetC["B20"].SetStyle(style4);
                        sheetC["B20"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C20"].SetStyle(style4);
                        sheetC["C20"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J20"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        sheetC["A23"].SetStyle(style4);
                        sheetC["B23"].SetStyle(style4);
                        sheetC["B23"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C23"].SetStyle(style4);
                        sheetC["C23"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J23"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                    }
                    else if (sPrintby.Trim().ToUpper() == "D" || sPrintby.Trim().ToUpper() == "C" || sPrintby.Trim().ToUpper() == "Y")
                    {
                        sheetC["A5"].SetStyle(style3);

                        sheetC["B6"].SetStyle(style3);
                        sheetC["B6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C6"].SetStyle(style3);
                        sheetC["C6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D6"].SetStyle(style3);
                        sheetC["D6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["E6"].SetStyle(style3);
                        sheetC["E6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["F6"].SetStyle(style3);
                        sheetC["F6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["G6"].SetStyle(style3);
                        sheetC["G6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["H6"].SetStyle(style3);
                        sheetC["H6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["I6"].SetStyle(style3);
                        sheetC["I6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J6"].SetStyle(style3);
                        sheetC["J6"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        sheetC["A8"].SetStyle(style4);
                        sheetC["B8"].SetStyle(style4);
                        sheetC["B8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C8"].SetStyle(style4);
                        sheetC["C8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        sheetC["A11"].SetStyle(style4);
                        sheetC["B11"].SetStyle(style4);
                        sheetC["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C11"].SetStyle(style4);
                        sheetC["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        //Difference
                        sheetC["B13"].SetStyle(style3);
                        sheetC["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["B13"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        sheetC["C13"].SetStyle(style3);
                        sheetC["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C13"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        sheetC["D13"].SetStyle(style3);
                        sheetC["D13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["E13"].SetStyle(style3);
                        sheetC["E13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["F13"].SetStyle(style3);
                        sheetC["F13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["G13"].SetStyle(style3);
                        sheetC["G13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["H13"].SetStyle(style3);
                        sheetC["H13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["I13"].SetStyle(style3);
                        sheetC["I13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J13"].SetStyle(style3);
                        sheetC["J13"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        sheetC["A15"].SetStyle(style4);
                        sheetC["B15"].SetStyle(style4);
                        sheetC["B15"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C15"].SetStyle(style4);
                        sheetC["C15"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J15"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        sheetC["A18"].SetStyle(style4);
                        sheetC["B18"].SetStyle(style4);
                        sheetC["B18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C18"].SetStyle(style4);
                        sheetC["C18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J18"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                    }
                }
                else
                {
                    if (sPrintby.Trim().ToUpper() == "E")
                    {
                        // Difference below 5 with format "P" puts the right-hand heading cells at
                        // I:J and B/F. Difference exactly 5, or any other format, takes the else
                        // branch, which moves them to N:O and D/G. Both extend the header and data
                        // rows through column P.
                        if (Difference < 5 && ddlReportFormat.SelectedValue == "P")
                        {
                            sheetC["A7"].SetStyle(style3);
                            sheetC["I7"].SetStyle(style3);
                            sheetC["I7"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["J7"].SetStyle(style3);

                            sheetC["A8"].SetStyle(style3);
                            sheetC["B8"].SetStyle(style3);
                            sheetC["F8"].SetStyle(style3);
                            sheetC["I8"].SetStyle(style3);
                            sheetC["I8"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["J8"].SetStyle(style3);

                            sheetC["A9"].SetStyle(style3);
                            sheetC["B9"].SetStyle(style3);
                            sheetC["F9"].SetStyle(style3);
                            sheetC["I9"].SetStyle(style3);
                            sheetC["I9"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["J9"].SetStyle(style3);

                            sheetC["B11"].SetStyle(style3);
                            sheetC["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["C11"].SetStyle(style3);
                            sheetC["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["D11"].SetStyle(style3);
                            sheetC["D11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["E11"].SetStyle(style3);
                            sheetC["E11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["F11"].SetStyle(style3);
                            sheetC["F11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["G11"].SetStyle(style3);
                            sheetC["G11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["H11"].SetStyle(style3);
                            sheetC["H11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["I11"].SetStyle(style3);
                            sheetC["I11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["J11"].SetStyle(style3);
                            sheetC["J11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            // K–P go past the six-month split layout: up to twelve month columns
                            // D–O and a total in P.
                            sheetC["K11"].SetStyle(style3);
                            sheetC["K11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["L11"].SetStyle(style3);
                            sheetC["L11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["M11"].SetStyle(style3);
                            sheetC["M11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["N11"].SetStyle(style3);
                            sheetC["N11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["O11"].SetStyle(style3);
                            sheetC["O11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["P11"].SetStyle(style3);
                            sheetC["P11"].Style.HorizontalAlignment = TextAlignmentType.Right;

                            sheetC["A13"].SetStyle(style4);
                            sheetC["B13"].SetStyle(style4);
                            sheetC["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["C13"].SetStyle(style4);
                            sheetC["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["D13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["F13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["G13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["H13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["I13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["J13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["K13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["L13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["M13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["N13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["O13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["P13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                            sheetC["A16"].SetStyle(style4);
                            sheetC["B16"].SetStyle(style4);
                            sheetC["B16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["C16"].SetStyle(style4);
                            sheetC["C16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["D16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["E16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["F16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["G16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["H16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["I16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["J16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["K16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["L16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["M16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["N16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["O16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["P16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        }
                        else
                        {
                            // Same rows as the branch above but with the heading details placed
                            // further right, in columns D, G and N:O.
                            sheetC["A7"].SetStyle(style3);
                            sheetC["N7"].SetStyle(style3);
                            sheetC["N7"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["O7"].SetStyle(style3);

                            sheetC["A8"].SetStyle(style3);
                            sheetC["D8"].SetStyle(style3);
                            sheetC["G8"].SetStyle(style3);
                            sheetC["N8"].SetStyle(style3);
                            sheetC["N8"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["O8"].SetStyle(style3);

                            sheetC["A9"].SetStyle(style3);
                            sheetC["D9"].SetStyle(style3);
                            sheetC["G9"].SetStyle(style3);
                            sheetC["N9"].SetStyle(style3);
                            sheetC["N9"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["O9"].SetStyle(style3);

                            sheetC["B11"].SetStyle(style3);
                            sheetC["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["C11"].SetStyle(style3);
                            sheetC["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["D11"].SetStyle(style3);
                            sheetC["D11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["E11"].SetStyle(style3);
                            sheetC["E11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["F11"].SetStyle(style3);
                            sheetC["F11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["G11"].SetStyle(style3);
                            sheetC["G11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["H11"].SetStyle(style3);
                            sheetC["H11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["I11"].SetStyle(style3);
                            sheetC["I11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["J11"].SetStyle(style3);
                            sheetC["J11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["K11"].SetStyle(style3);
                            sheetC["K11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["L11"].SetStyle(style3);
                            sheetC["L11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["M11"].SetStyle(style3);
                            sheetC["M11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["N11"].SetStyle(style3);
                            sheetC["N11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["O11"].SetStyle(style3);
                            sheetC["O11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            sheetC["P11"].SetStyle(style3);
                            sheetC["P11"].Style.HorizontalAlignment = TextAlignmentType.Right;

                            sheetC["A13"].SetStyle(style4);
                            sheetC["B13"].SetStyle(style4);
                            sheetC["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["C13"].SetStyle(style4);
                            sheetC["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["D13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["E13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["F13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["G13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["H13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["I13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["J13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["K13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["L13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["M13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["N13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["O13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["P13"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                            sheetC["A16"].SetStyle(style4);
                            sheetC["B16"].SetStyle(style4);
                            sheetC["B16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["C16"].SetStyle(style4);
                            sheetC["C16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            sheetC["D16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["E16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["F16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["G16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["H16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["I16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["J16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["K16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["L16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["M16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["N16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["O16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                            sheetC["P16"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        }
                    }
                    else if (sPrintby.Trim().ToUpper() == "D" || sPrintby.Trim().ToUpper() == "C" || sPrintby.Trim().ToUpper() == "Y")
                    {
                        sheetC["A5"].SetStyle(style3);

                        sheetC["B6"].SetStyle(style3);
                        sheetC["B6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C6"].SetStyle(style3);
                        sheetC["C6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D6"].SetStyle(style3);
                        sheetC["D6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["E6"].SetStyle(style3);
                        sheetC["E6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["F6"].SetStyle(style3);
                        sheetC["F6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["G6"].SetStyle(style3);
                        sheetC["G6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["H6"].SetStyle(style3);
                        sheetC["H6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["I6"].SetStyle(style3);
                        sheetC["I6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["J6"].SetStyle(style3);
                        sheetC["J6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["K6"].SetStyle(style3);
                        sheetC["K6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["L6"].SetStyle(style3);
                        sheetC["L6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["M6"].SetStyle(style3);
                        sheetC["M6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["N6"].SetStyle(style3);
                        sheetC["N6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["O6"].SetStyle(style3);
                        sheetC["O6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        sheetC["P6"].SetStyle(style3);
                        sheetC["P6"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        sheetC["A8"].SetStyle(style4);
                        sheetC["B8"].SetStyle(style4);
                        sheetC["B8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C8"].SetStyle(style4);
                        sheetC["C8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["K8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["L8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["M8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["N8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["O8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["P8"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);

                        sheetC["A11"].SetStyle(style4);
                        sheetC["B11"].SetStyle(style4);
                        sheetC["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["C11"].SetStyle(style4);
                        sheetC["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        sheetC["D11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["E11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["F11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["G11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["H11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["I11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["J11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["K11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["L11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["M11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["N11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["O11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                        sheetC["P11"].SetStyle(EPayrollSession.NoDecimal == "F" ? style : style2);
                    }
                }
            }

            // First tag layout, for E, DD and CD. It uses row indexes 10, 12 and 15 (Excel rows
            // 11, 13 and 16) outside Malaysia and 15, 17 and 20 for Malaysia, which is five rows
            // lower.
            if ((sPrintby.Trim().ToUpper() == "E") || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD")
            {
                // Example: for Singapore, month names go to row index 10 (Excel row 11), PAYTABLE
                // amounts to index 12 (row 13) and PAYTABLE2 amounts to index 15 (row 16), the
                // same rows styled above.
                cMonCol = (EPayrollSession.Country == "MALAYSIA") ? 15 : 10;
                cMonCol1 = (EPayrollSession.Country == "MALAYSIA") ? 17 : 12;
                cMonCol2 = (EPayrollSession.Country == "MALAYSIA") ? 20 : 15;

                // A1 receives a FlexCel tag for EMPTABLE.COMPANYNAME rather than a literal name.
                sheetC[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");
                string sHeader = string.Empty;
                // Both boxes checked gives "Company Reg. No: <tag>  CPF Acc. No: <tag>" with two
                // spaces between. Only the CPF box gives text starting "CPF ACC. No:". Neither
                // gives an empty string in A2, which the Malaysia branch below replaces with a
                // title.
                if (chkIncRCB.Checked) sHeader += "Company Reg. No: <#STATUTORY.COM_REGNO>";
                if (chkIncErCPFAcc.Checked) sHeader += (!string.IsNullOrEmpty(sHeader)) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>";
                sheetC[1, 0].PutValue(sHeader);

                // With no header line, Malaysia shows row 2 as a title row with User ID in M2:N2
                // and a month tag in A4. Other countries with font size other than "1" hide row 2
                // and move User ID down to M3:N3. Font size "1" outside Malaysia leaves the
                // template cells unchanged.
                if (!chkIncErCPFAcc.Checked && !chkIncRCB.Checked)
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // UnhideRow takes the height to restore, so the row comes back at the
                        // sheet's standard height.
                        sheet.Cells.UnhideRow(1, sheet.Cells.StandardHeight);
                        sheetC["M3"].PutValue("");
                        sheetC["N3"].PutValue("");
                        sheetC["A2"].PutValue("PAY HISTORY BY EMPLOYEE <#PeriodFromAndTo>");
                        sheetC["M2"].PutValue("User ID:");
                        sheetC["N2"].PutValue("<#UserId>");
                        sheetC["A4"].PutValue("Month : <#Month>");
                    }
                    else
                    {
                        if (EPayrollSession.FontSize != "1")
                        {
                            sheet.Cells.HideRow(1);
                            sheetC["M3"].PutValue("User ID:");
                            sheetC["N3"].PutValue("<#UserId>");
                            sheetC["M2"].PutValue("");
                            sheetC["N2"].PutValue("");
                        }
                    }
                }
                else
                {
                    // When a header line exists, row 2 is always shown. User ID sits in M3:N3 for
                    // Malaysia and in M2:N2 elsewhere, and the other pair is blanked so only one
                    // copy appears.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        sheet.Cells.UnhideRow(1, sheet.Cells.StandardHeight);
                        sheetC["M3"].PutValue("User ID:");
                        sheetC["N3"].PutValue("<#UserId>");
                        sheetC["M2"].PutValue("");
                        sheetC["N2"].PutValue("");
                    }
                    else
                    {
                        sheet.Cells.UnhideRow(1, sheet.Cells.StandardHeight);
                        sheetC["M3"].PutValue("");
                        sheetC["N3"].PutValue("");
                        sheetC["M2"].PutValue("User ID:");
                        sheetC["N2"].PutValue("<#UserId>");
                    }
                }


                // Blanks columns D through T (indexes 3–19) of the month-name row and both amount
                // rows, so leftover template content beyond the requested months is gone before
                // the loop below writes only the needed ones.
                for (int i = 3; i < 20; i++)
                {
                    sheetC[cMonCol, i].PutValue("");
                    sheetC[cMonCol1, i].PutValue("");
                    sheetC[cMonCol2, i].PutValue("");
                    // This test omits the "P" format check, so the second-block rows (indexes 17,
                    // 19 and 22) are blanked whenever there are more than six months, even when
                    // months are later written in one block.
                    if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot && Difference > 5)
                    {
                        cMonCol3 = 17;
                        cMonCol4 = 19;
                        cMonCol5 = 22;
                        sheetC[cMonCol3, i].PutValue("");
                        sheetC[cMonCol4, i].PutValue("");
                        sheetC[cMonCol5, i].PutValue("");
                    }
                }

                // The month is read from characters 4–5, so a period such as "202407" starts at 7.
                // Substring throws if PeriodFrom is shorter than six characters.
                int Month = Extensions.ToInt(PeriodFrom.Substring(4, 2));
                int Month2 = Extensions.ToInt(PeriodTo.Substring(4, 2));
                // Column index 3 is D, the first month column in every layout.
                int ExCol = 3;

                // Outside Malaysia, B11 is relabelled "JST" for Indonesia and "CPF" otherwise; the
                // print-by test repeats the one that led into this branch. For Malaysia the
                // template text stays.
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    if (EPayrollSession.Country == "INDONESIA" && (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD"))
                        sheetC["B11"].PutValue("JST");
                    else
                        sheetC["B11"].PutValue("CPF");
                }

                // Row indexes 12 and 15 are the two amount rows (Excel 13 and 16). Whole-row
                // number formatting covers every month column, whatever the count.
                row = book.Worksheets[0].Cells.Rows[12];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                row = book.Worksheets[0].Cells.Rows[15];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                // Adds the "P" format check to the clearing condition, so months are split only
                // when the PAYTABLEP2 and PAYTABLE2P2 tables were added above.
                if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && ddlReportFormat.SelectedValue == "P" && !isNonPivot && Difference > 5)
                {
                    row = book.Worksheets[0].Cells.Rows[19];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                    row = book.Worksheets[0].Cells.Rows[22];
                    row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                    int cCt = 1;
                    int cCt1 = 3;
                    // Example: Difference 8 starting in October gives nine months. October,
                    // November, December, January, February and March fill D–I. April, May and
                    // June fill D–F of the second block. SUB Total then lands in J and YTD Total
                    // in G of the second block.
                    for (int i = 1; i <= Difference + 1; i++)
                    {
                        if (cCt < 7)
                        {
                            sheetC[cMonCol, ExCol].PutValue(GetMonthName(Month));
                            sheetC[cMonCol, ExCol].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            sheetC[cMonCol1, ExCol].PutValue("<#PAYTABLE.AMOUNT" + Month.ToString() + ">");
                            sheetC[cMonCol2, ExCol].PutValue("<#PAYTABLE2.AMOUNT" + Month.ToString() + ">");
                            ExCol++;
                        }
                        else
                        {
                            sheetC[cMonCol3, cCt1].PutValue(GetMonthName(Month));
                            sheetC[cMonCol3, cCt1].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            sheetC[cMonCol4, cCt1].PutValue("<#PAYTABLEP2.AMOUNT" + Month.ToString() + ">");
                            sheetC[cMonCol5, cCt1].PutValue("<#PAYTABLE2P2.AMOUNT" + Month.ToString() + ">");
                            cCt1++;
                        }
                        cCt++;
                        // Wraps December to January. Field names carry only the month number
                        // (AMOUNT1–AMOUNT12), not a year.
                        Month = (Month == 12) ? 1 : Month + 1;
                    }
                    sheetC[cMonCol, ExCol].PutValue("SUB Total");
                    sheetC[cMonCol1, ExCol].Formula = "=SUM(D13:I13)";
                    sheetC[cMonCol2, ExCol].Formula = "=SUM(D16:I16)";
                    // The YTD label goes in the column after the last month of the second block
                    // and gets the same bottom border as its month names; the totals come from
                    // TAMOUNT of the copied tables.
                    sheetC[cMonCol3, cCt1].PutValue("YTD Total");
                    sheetC[cMonCol3, cCt1].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    sheetC[cMonCol4, cCt1].PutValue("<#PAYTABLEP2.TAMOUNT>");
                    sheetC[cMonCol5, cCt1].PutValue("<#PAYTABLE2P2.TAMOUNT>");
                }
                else
                {
                    // Single block. Example: Difference 2 starting in November puts November,
                    // December and January in D, E and F, and YTD Total in G.
                    for (int i = 1; i <= Difference + 1; i++)
                    {
                        sheetC[cMonCol, ExCol].PutValue(GetMonthName(Month));
                        sheetC[cMonCol1, ExCol].PutValue("<#PAYTABLE.AMOUNT" + Month.ToString() + ">");
                        sheetC[cMonCol2, ExCol].PutValue("<#PAYTABLE2.AMOUNT" + Month.ToString() + ">");
                        ExCol++;
                        Month = (Month == 12) ? 1 : Month + 1;
                    }
                    sheetC[cMonCol, ExCol].PutValue("YTD Total");
                    sheetC[cMonCol1, ExCol].PutValue("<#PAYTABLE.TAMOUNT>");
                    // FlexCel conditional: when PAYTABLE2.TAMOUNT is 0, the delete-row tag drops
                    // that row from the output; otherwise the total itself is shown.
                    sheetC[cMonCol2, ExCol].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT>)>");
                }
            }
            else
            {
                // Second tag layout for every other print-by code. Both arms of each conditional
                // are equal, so rows 5, 7 and 10 (Excel rows 6, 8 and 11) apply to every country.
                cMonCol = (EPayrollSession.Country == "MALAYSIA") ? 5 : 5;
                cMonCol1 = (EPayrollSession.Country == "MALAYSIA") ? 7 : 7;
                cMonCol2 = (EPayrollSession.Country == "MALAYSIA") ? 10 : 10;

                for (int i = 3; i < 20; i++)
                {
                    sheetC[cMonCol, i].PutValue("");
                    sheetC[cMonCol1, i].PutValue("");
                    sheetC[cMonCol2, i].PutValue("");
                    // Second-block rows here are indexes 12, 14 and 17 (Excel rows 13, 15 and 18),
                    // the rows styled as the second block for D, C and Y.
                    if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot && Difference > 5)
                    {
                        cMonCol3 = 12;
                        cMonCol4 = 14;
                        cMonCol5 = 17;
                        sheetC[cMonCol3, i].PutValue("");
                        sheetC[cMonCol4, i].PutValue("");
                        sheetC[cMonCol5, i].PutValue("");
                    }

                }

                int Month = Extensions.ToInt(PeriodFrom.Substring(4, 2));
                int Month2 = Extensions.ToInt(PeriodTo.Substring(4, 2));
                int ExCol = 3;

                if (EPayrollSession.Country != "MALAYSIA")
                {
                    // Unlike the first layout, the label sits in B6, the header row of this
                    // layout; Malaysia keeps the template text.
                    if (EPayrollSession.Country == "INDONESIA")
                        sheetC["B6"].PutValue("JST");
                    else
                        sheetC["B6"].PutValue("CPF");
                }

                // cMonCol1 and cMonCol2 are 7 and 10, so these are Excel rows 8 and 11, the amount
                // rows of this layout, given the NoDecimal number format.
                row = book.Worksheets[0].Cells.Rows[cMonCol1];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                row = book.Worksheets[0].Cells.Rows[cMonCol2];
                row.ApplyStyle(EPayrollSession.NoDecimal == "F" ? style : style2, flag);
                if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && ddlReportFormat.SelectedValue == "P" && !isNonPivot && Difference > 5)
                {

                    // The PAYTABLE2 subtotal is written as a tag, not a SUM formula, so each row's
                    // six-month sum is computed here into a new SAMOUNT column. The column can be
                    // added only once per table, and every AMOUNTn column read must exist and
                    // convert to decimal.
                    ds.Tables["PAYTABLE2"].Columns.Add("SAMOUNT", typeof(decimal));
                    foreach (DataRow dr in ds.Tables["PAYTABLE2"].Rows)
                    {
                        // Each row restarts from the PeriodFrom month and adds six months with
                        // wrap. Example: a start in September sums AMOUNT9, AMOUNT10, AMOUNT11,
                        // AMOUNT12, AMOUNT1 and AMOUNT2.
                        int sMonth = Extensions.ToInt(PeriodFrom.Substring(4, 2));
                        decimal tAmount = new decimal();
                        for (int c = 0; c < 6; c++)
                        {
                            tAmount = tAmount + Convert.ToDecimal(dr["AMOUNT" + sMonth.ToString()]);
                            sMonth = (sMonth == 12) ? 1 : sMonth + 1;
                        }
                        dr["SAMOUNT"] = tAmount;
                    }

                    int cCt = 1;
                    int cCt1 = 3;
                    for (int i = 1; i <= Difference + 1; i++)
                    {
                        if (cCt < 7)
                        {
                            sheetC[cMonCol, ExCol].PutValue(GetMonthName(Month));
                            sheetC[cMonCol1, ExCol].PutValue("<#PAYTABLE.AMOUNT" + Month.ToString() + ">");
                            // The appended FlexCel conditional switches a cell to General format
                            // when the trimmed PAYCODE is "Employee Count", so head counts do not
                            // show the amount number format.
                            sheetC[cMonCol2, ExCol].PutValue("<#PAYTABLE2.AMOUNT" + Month.ToString() + "><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                            ExCol++;
                        }
                        else
                        {
                            sheetC[cMonCol3, cCt1].PutValue(GetMonthName(Month));
                            sheetC[cMonCol3, cCt1].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            sheetC[cMonCol4, cCt1].PutValue("<#PAYTABLEP2.AMOUNT" + Month.ToString() + ">");
                            sheetC[cMonCol5, cCt1].PutValue("<#PAYTABLE2P2.AMOUNT" + Month.ToString() + "><#if (trim(<#PAYTABLE2P2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                            cCt1++;
                        }
                        cCt++;
                        Month = (Month == 12) ? 1 : Month + 1;
                    }
                    sheetC[cMonCol, ExCol].PutValue("SUB Total");
                    sheetC[cMonCol1, ExCol].Formula = "=SUM(D8:I8)";
                    sheetC[cMonCol2, ExCol].PutValue("<#PAYTABLE2.SAMOUNT><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                    // YTD totals for the second block read TAMOUNT from the copied tables, placed
                    // in the column after the last second-block month.
                    sheetC[cMonCol3, cCt1].PutValue("YTD Total");
                    sheetC[cMonCol3, cCt1].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    sheetC[cMonCol4, cCt1].PutValue("<#PAYTABLEP2.TAMOUNT>");
                    sheetC[cMonCol5, cCt1].PutValue("<#PAYTABLE2P2.TAMOUNT><#if (trim(<#PAYTABLE2P2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                }
                else
                {

                    // Single-block version: all Difference + 1 months run from column D, followed
                    // by the YTD column.
                    for (int i = 1; i <= Difference + 1; i++)
                    {
                        sheetC[cMonCol, ExCol].PutValue(GetMonthName(Month));
                        sheetC[cMonCol1, ExCol].PutValue("<#PAYTABLE.AMOUNT" + Month.ToString() + ">");
                        sheetC[cMonCol2, ExCol].PutValue("<#PAYTABLE2.AMOUNT" + Month.ToString() + "><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                        ExCol++;
                        Month = (Month == 12) ? 1 : Month + 1;
                    }
                    sheetC[cMonCol, ExCol].PutValue("YTD Total");
                    sheetC[cMonCol1, ExCol].PutValue("<#PAYTABLE.TAMOUNT>");
                    // Combines both conditionals: a zero PAYTABLE2 total removes the row, and a
                    // non-zero total is shown, in General format when the row is Employee Count.
                    sheetC[cMonCol2, ExCol].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>)>");

                }

            }

            // Saves over the file opened at the start, so the next read of FilePath sees this
            // run's tags and styles.
            book.Save(filePath);

            // Runs after the save and passes the process name "Excel" to the page's KillProcess.
            KillProcess("Excel");
        }
        #endregion
    }
}
