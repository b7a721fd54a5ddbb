/*
 * Builds a pay history report template. It opens the spreadsheet at FilePath with Aspose.Cells,
 * restyles cells according to session country, font-size setting, print-by code and Difference,
 * and writes <#...> placeholder tags that name tables and columns of the DataSet. It then saves
 * the workbook back to the same path. One Singapore pivot condition (FontSize "1", country
 * SINGAPORE, not isNonPivot, Difference > 5, format "P") gates the extra P2 tables, the split-band
 * styling and the tags that use them, so all three stay in step. The DataSet is changed in place.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Solution.Shared;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Aspose.Cells;
using Lorrerex.Web.Misc;
using System.Collections.Generic;
using RestSharp;
namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : EPayrollBasePage
    {

        /// <summary>
        /// ds must hold tables named PAYTABLE and PAYTABLE2, and every tag written below refers to
        /// them or to copies made from them. sPrintby is compared after Trim and ToUpper, so " e"
        /// and "E" pick the same layout. PeriodFrom and PeriodTo must each be at least six
        /// characters long, because Substring(4, 2) throws ArgumentOutOfRangeException on anything
        /// shorter. Only the month digits of PeriodFrom decide which months appear. The number of
        /// month columns comes from Difference.
        /// </summary>
        private void WriteToExcel(DataSet ds, string sPrintby, string PeriodFrom, string PeriodTo)
        {

            DataTable dt = ds.Tables["PAYTABLE"];

            // FilePath is mapped to a physical path on the server. The same path is used by the
            // final Save, so the file read here is replaced by the generated template. Later calls
            // then start from that output instead of the untouched template.
            string startUpPath = this.Server.MapPath(FilePath);

            Workbook wb = new Workbook();
            // The workbook opened here must have at least two worksheets. Sheet 0 receives all the
            // layout and tag work, and sheet 1 is touched only at cell I10.
            wb.Open(startUpPath);
            Worksheets wsheets = wb.Worksheets;
            Worksheet wsheet = wsheets[0];
            Worksheet wsheet2 = wsheets[1];
            Cells cells = wsheet.Cells;
            Cells cells2 = wsheet2.Cells;
            Aspose.Cells.Range range;
            // Cells B1 to E1 of the first sheet serve as style samples. sNoDecimalS and sDecimalS
            // format amount cells: the first when EPayrollSession.NoDecimal is "F", the second
            // otherwise. sDecimalSS is used for headers and labels. sDecimalSSS is used for the
            // row-label cells in columns A to C.
            Aspose.Cells.Style sNoDecimalS = cells[0, 1].GetStyle();
            Aspose.Cells.Style sDecimalS = cells[0, 2].GetStyle();
            Aspose.Cells.Style sDecimalSS = cells[0, 3].GetStyle();
            Aspose.Cells.Style sDecimalSSS = cells[0, 4].GetStyle();
            // These row variables are zero-based indexes for cells[row, col], so a value of 10
            // means spreadsheet row 11. Each layout branch below sets them to match the rows
            // styled by the A1-style names. The three ytd/pt variables are assigned only in the
            // split Singapore layout.
            int payrowno = 0;
            int amountrowno = 0;
            int amount2rowno = 0;
            int ytdpayrowno = 0;
            int ptpayrowno = 0;
            int ytdtotalrowno = 0;
            Row row = null;
            // When a StyleFlag enables only NumberFormat, range and row ApplyStyle calls copy just
            // the number format of the sample style. Fonts, borders and alignment already in the
            // target cells are left as they were.
            StyleFlag styleFlag = new StyleFlag();
            styleFlag.NumberFormat = true;

            // This first stage runs only for Singapore with FontSize "1" on a pivot report. Other
            // countries and settings keep the template's fonts, and they never get the P2 tables
            // that the split layout's tags refer to.
            if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot)
            {
                // The font-size drop-down maps "S" to 7 points and "M" to 8 points. Any other
                // value, including an empty selection, falls to the last branch and gets 9 points.
                // All four sample styles always share one size.
                if (this.ddlFontSize.SelectedValue == "S")
                {
                    sNoDecimalS.Font.Size = 7;
                    sDecimalS.Font.Size = 7;
                    sDecimalSS.Font.Size = 7;
                    sDecimalSSS.Font.Size = 7;

                    // The resized styles are written back into the sample cells B1 to E1, so the
                    // first row shows the same size as the cells styled from these objects further
                    // down.
                    cells["B1"].SetStyle(sNoDecimalS);
                    cells["C1"].SetStyle(sDecimalS);
                    cells["D1"].SetStyle(sDecimalSS);
                    cells["E1"].SetStyle(sDecimalSSS);

                    // CreateRange(5, 0, 51, 150) covers 51 rows from zero-based row 5 and 150
                    // columns from column A, which is spreadsheet rows 6 to 56 and columns A to
                    // ET. Because styleFlag enables only NumberFormat, this call sets the numeric
                    // format of the data area and does not apply the new font size to it.
                    range = wsheet.Cells.CreateRange(5, 0, 51, 150);
                    range.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);

                    // Only cell I10 of the second worksheet has its font size matched to the
                    // chosen size, through its Style property. The rest of that sheet keeps the
                    // template's formatting.
                    cells2["I10"].Style.Font.Size = 7;
                }
                else if (this.ddlFontSize.SelectedValue == "M")
                {
                    sNoDecimalS.Font.Size = 8;
                    sDecimalS.Font.Size = 8;
                    sDecimalSS.Font.Size = 8;
                    sDecimalSSS.Font.Size = 8;

                    cells["B1"].SetStyle(sNoDecimalS);
                    cells["C1"].SetStyle(sDecimalS);
                    cells["D1"].SetStyle(sDecimalSS);
                    cells["E1"].SetStyle(sDecimalSSS);

                    range = wsheet.Cells.CreateRange(5, 0, 51, 150);
                    range.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);

                    cells2["I10"].Style.Font.Size = 8;
                }
                else
                {
                    // Every selection other than "S" or "M" lands here. The steps are the same as
                    // the two branches above, with 9 points.
                    sNoDecimalS.Font.Size = 9;
                    sDecimalS.Font.Size = 9;
                    sDecimalSS.Font.Size = 9;
                    sDecimalSSS.Font.Size = 9;

                    cells["B1"].SetStyle(sNoDecimalS);
                    cells["C1"].SetStyle(sDecimalS);
                    cells["D1"].SetStyle(sDecimalSS);
                    cells["E1"].SetStyle(sDecimalSSS);

                    range = wsheet.Cells.CreateRange(5, 0, 51, 150);
                    range.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);

                    cells2["I10"].Style.Font.Size = 9;
                }

                // The split layout needs more than five as Difference, which shows at least seven
                // months, and the "P" report format. Difference exactly 5 does not qualify. These
                // copies give the lower band its own table names, so its tags do not clash with
                // the upper band's PAYTABLE and PAYTABLE2 tags.
                if (Difference > 5 && this.ddlReportFormat.SelectedValue == "P")
                {
                    // PAYTABLEP2 is a full copy of PAYTABLE, taken before any rows are removed.
                    // All of PAYTABLE's rows therefore also appear in the lower band.
                    DataTable dt2 = ds.Tables["PAYTABLE"].Copy();
                    dt2.TableName = "PAYTABLEP2";
                    // Select returns an array of the PAYTABLE2 rows whose TAMOUNT is zero. Because
                    // the loop walks this array and not the Rows collection, removing rows does
                    // not disturb the enumeration. The removal changes PAYTABLE2 itself, so both
                    // bands of the second table lose those rows.
                    DataRow[] dr = ds.Tables["PAYTABLE2"].Select("TAMOUNT=0");

                    foreach (DataRow drs in dr)
                        ds.Tables["PAYTABLE2"].Rows.Remove(drs);
                    // Changes are committed before PAYTABLE2 is copied. DataTable.Copy keeps row
                    // states, so PAYTABLE2P2 starts with rows marked Unchanged.
                    ds.Tables["PAYTABLE2"].AcceptChanges();

                    // This copy is taken after the zero-total rows are gone, so PAYTABLE2P2
                    // matches the filtered PAYTABLE2. It is also taken before the SAMOUNT column
                    // is added further down, so PAYTABLE2P2 never has that column.
                    DataTable dt3 = ds.Tables["PAYTABLE2"].Copy();
                    dt3.TableName = "PAYTABLE2P2";

                    // DataSet.Tables.Add throws DuplicateNameException when a table of that name
                    // already exists. A DataSet that has already been through this method once
                    // will therefore fail here.
                    ds.Tables.Add(dt2);
                    ds.Tables.Add(dt3);
                }
            }

            // This second stage sets cell styles under the same Singapore condition. The A1 names
            // styled in each branch match the zero-based rows that the tag stage later fills for
            // the same print-by code.
            if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot)
            {
                // In the split layout, tables only span columns A to J: six months in D to I, then
                // the sub total in J. The lower band reuses columns D onward on its own rows.
                if (Difference > 5 && this.ddlReportFormat.SelectedValue == "P")
                {
                    // Row map for print-by "E" in the split layout. Rows 7 to 9 hold header
                    // labels. Row 11 is the month header (payrowno 10), row 13 holds PAYTABLE
                    // amounts (amountrowno 12) and row 16 holds PAYTABLE2 amounts (amount2rowno
                    // 15). Rows 18, 20 and 23 repeat this for the lower band (ytdpayrowno 17,
                    // ptpayrowno 19, ytdtotalrowno 22).
                    if (sPrintby.Trim().ToUpper() == "E")
                    {
                        cells["A7"].SetStyle(sDecimalSS);
                        cells["I7"].SetStyle(sDecimalSS);
                        // Alignment is set after SetStyle on purpose. SetStyle replaces the cell's
                        // style with the shared sample, so an alignment set beforehand would be
                        // lost.
                        cells["I7"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J7"].SetStyle(sDecimalSS);

                        cells["A8"].SetStyle(sDecimalSS);
                        cells["B8"].SetStyle(sDecimalSS);
                        cells["F8"].SetStyle(sDecimalSS);
                        cells["I8"].SetStyle(sDecimalSS);
                        cells["I8"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J8"].SetStyle(sDecimalSS);

                        cells["A9"].SetStyle(sDecimalSS);
                        cells["B9"].SetStyle(sDecimalSS);
                        cells["F9"].SetStyle(sDecimalSS);
                        cells["I9"].SetStyle(sDecimalSS);
                        cells["I9"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J9"].SetStyle(sDecimalSS);

                        cells["B11"].SetStyle(sDecimalSS);
                        cells["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C11"].SetStyle(sDecimalSS);
                        cells["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D11"].SetStyle(sDecimalSS);
                        cells["D11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["E11"].SetStyle(sDecimalSS);
                        cells["E11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["F11"].SetStyle(sDecimalSS);
                        cells["F11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G11"].SetStyle(sDecimalSS);
                        cells["G11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H11"].SetStyle(sDecimalSS);
                        cells["H11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["I11"].SetStyle(sDecimalSS);
                        cells["I11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J11"].SetStyle(sDecimalSS);
                        cells["J11"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A13"].SetStyle(sDecimalSSS);
                        cells["B13"].SetStyle(sDecimalSSS);
                        cells["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C13"].SetStyle(sDecimalSSS);
                        cells["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        // Amount cells take the no-decimal sample when NoDecimal is "F" and the
                        // decimal sample otherwise. The same choice is repeated on every amount
                        // cell in the layouts below.
                        cells["D13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        cells["A16"].SetStyle(sDecimalSSS);
                        cells["B16"].SetStyle(sDecimalSSS);
                        cells["B16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C16"].SetStyle(sDecimalSSS);
                        cells["C16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        cells["B18"].SetStyle(sDecimalSS);
                        cells["B18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        // The thin bottom border on row 18 marks the header of the lower band. Its
                        // month cells get the same border again when months are written.
                        cells["B18"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["C18"].SetStyle(sDecimalSS);
                        cells["C18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C18"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["D18"].SetStyle(sDecimalSS);
                        cells["D18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["E18"].SetStyle(sDecimalSS);
                        cells["E18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["F18"].SetStyle(sDecimalSS);
                        cells["F18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G18"].SetStyle(sDecimalSS);
                        cells["G18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H18"].SetStyle(sDecimalSS);
                        cells["H18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["I18"].SetStyle(sDecimalSS);
                        cells["I18"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J18"].SetStyle(sDecimalSS);
                        cells["J18"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A20"].SetStyle(sDecimalSSS);
                        cells["B20"].SetStyle(sDecimalSSS);
                        cells["B20"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C20"].SetStyle(sDecimalSSS);
                        cells["C20"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J20"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        cells["A23"].SetStyle(sDecimalSSS);
                        cells["B23"].SetStyle(sDecimalSSS);
                        cells["B23"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C23"].SetStyle(sDecimalSSS);
                        cells["C23"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J23"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                    }
                    else if (sPrintby.Trim().ToUpper() == "D" || sPrintby.Trim().ToUpper() == "C" || sPrintby.Trim().ToUpper() == "Y")
                    {
                        // A5 is the single label cell of the compact layout, styled like the other
                        // header text.
                        cells["A5"].SetStyle(sDecimalSS);
                        cells["B6"].SetStyle(sDecimalSS);
                        cells["B6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C6"].SetStyle(sDecimalSS);
                        cells["C6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D6"].SetStyle(sDecimalSS);
                        cells["D6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["E6"].SetStyle(sDecimalSS);
                        cells["E6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["F6"].SetStyle(sDecimalSS);
                        cells["F6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G6"].SetStyle(sDecimalSS);
                        cells["G6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H6"].SetStyle(sDecimalSS);
                        cells["H6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["I6"].SetStyle(sDecimalSS);
                        cells["I6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J6"].SetStyle(sDecimalSS);
                        cells["J6"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A8"].SetStyle(sDecimalSSS);
                        cells["B8"].SetStyle(sDecimalSSS);
                        cells["B8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C8"].SetStyle(sDecimalSSS);
                        cells["C8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        cells["A11"].SetStyle(sDecimalSSS);
                        cells["B11"].SetStyle(sDecimalSSS);
                        cells["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C11"].SetStyle(sDecimalSSS);
                        cells["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        // Row 13 is the lower-band month header of the compact layout (ytdpayrowno
                        // 12). The thin bottom border separates it from the lower-band amounts on
                        // rows 15 and 18.
                        cells["B13"].SetStyle(sDecimalSS);
                        cells["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["B13"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["C13"].SetStyle(sDecimalSS);
                        cells["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C13"].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                        cells["D13"].SetStyle(sDecimalSS);
                        cells["D13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["E13"].SetStyle(sDecimalSS);
                        cells["E13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["F13"].SetStyle(sDecimalSS);
                        cells["F13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G13"].SetStyle(sDecimalSS);
                        cells["G13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H13"].SetStyle(sDecimalSS);
                        cells["H13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["I13"].SetStyle(sDecimalSS);
                        cells["I13"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J13"].SetStyle(sDecimalSS);
                        cells["J13"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A15"].SetStyle(sDecimalSSS);
                        cells["B15"].SetStyle(sDecimalSSS);
                        cells["B15"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C15"].SetStyle(sDecimalSSS);
                        cells["C15"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J15"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        cells["A18"].SetStyle(sDecimalSSS);
                        cells["B18"].SetStyle(sDecimalSSS);
                        cells["B18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C18"].SetStyle(sDecimalSSS);
                        cells["C18"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J18"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                    }
                }
                else
                {
                    // This branch serves the Singapore pivot report when the split test above
                    // fails. All months stay in one band, so styling runs up to column P. D to O
                    // holds up to twelve months and P holds the YTD total when Difference is 11.
                    if (sPrintby.Trim().ToUpper() == "E")
                    {
                        // Difference below 5 with format "P" keeps the header cells in columns I/J
                        // and B/F. Difference equal to 5 with "P", or any other format, falls to
                        // the else branch, which moves those header cells to N/O and D/G.
                        if (Difference < 5 && this.ddlReportFormat.SelectedValue == "P")
                        {
                            cells["A7"].SetStyle(sDecimalSS);
                            cells["I7"].SetStyle(sDecimalSS);
                            cells["I7"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["J7"].SetStyle(sDecimalSS);

                            cells["A8"].SetStyle(sDecimalSS);
                            cells["B8"].SetStyle(sDecimalSS);
                            cells["F8"].SetStyle(sDecimalSS);
                            cells["I8"].SetStyle(sDecimalSS);
                            cells["I8"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["J8"].SetStyle(sDecimalSS);

                            cells["A9"].SetStyle(sDecimalSS);
                            cells["B9"].SetStyle(sDecimalSS);
                            cells["F9"].SetStyle(sDecimalSS);
                            cells["I9"].SetStyle(sDecimalSS);
                            cells["I9"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["J9"].SetStyle(sDecimalSS);

                            cells["B11"].SetStyle(sDecimalSS);
                            cells["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["C11"].SetStyle(sDecimalSS);
                            cells["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["D11"].SetStyle(sDecimalSS);
                            cells["D11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["E11"].SetStyle(sDecimalSS);
                            cells["E11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["F11"].SetStyle(sDecimalSS);
                            cells["F11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["G11"].SetStyle(sDecimalSS);
                            cells["G11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["H11"].SetStyle(sDecimalSS);
                            cells["H11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["I11"].SetStyle(sDecimalSS);
                            cells["I11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["J11"].SetStyle(sDecimalSS);
                            cells["J11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["K11"].SetStyle(sDecimalSS);
                            cells["K11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["L11"].SetStyle(sDecimalSS);
                            cells["L11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["M11"].SetStyle(sDecimalSS);
                            cells["M11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["N11"].SetStyle(sDecimalSS);
                            cells["N11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["O11"].SetStyle(sDecimalSS);
                            cells["O11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["P11"].SetStyle(sDecimalSS);
                            cells["P11"].Style.HorizontalAlignment = TextAlignmentType.Right;

                            cells["A13"].SetStyle(sDecimalSSS);
                            cells["B13"].SetStyle(sDecimalSSS);
                            cells["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["C13"].SetStyle(sDecimalSSS);
                            cells["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["D13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["E13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["F13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["G13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["H13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["I13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["J13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["K13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["L13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["M13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["N13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["O13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["P13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                            cells["A16"].SetStyle(sDecimalSSS);
                            cells["B16"].SetStyle(sDecimalSSS);
                            cells["B16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["C16"].SetStyle(sDecimalSSS);
                            cells["C16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["D16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["E16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["F16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["G16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["H16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["I16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["J16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["K16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["L16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["M16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["N16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["O16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["P16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        }
                        else
                        {
                            // The header values sit further right here (N/O on rows 7 to 9, D and
                            // G on rows 8 and 9). The month header, amount and total rows 11, 13
                            // and 16 are styled the same as in the branch above.
                            cells["A7"].SetStyle(sDecimalSS);
                            cells["N7"].SetStyle(sDecimalSS);
                            cells["N7"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["O7"].SetStyle(sDecimalSS);

                            cells["A8"].SetStyle(sDecimalSS);
                            cells["D8"].SetStyle(sDecimalSS);
                            cells["G8"].SetStyle(sDecimalSS);
                            cells["N8"].SetStyle(sDecimalSS);
                            cells["N8"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["O8"].SetStyle(sDecimalSS);

                            cells["A9"].SetStyle(sDecimalSS);
                            cells["D9"].SetStyle(sDecimalSS);
                            cells["G9"].SetStyle(sDecimalSS);
                            cells["N9"].SetStyle(sDecimalSS);
                            cells["N9"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["O9"].SetStyle(sDecimalSS);

                            cells["B11"].SetStyle(sDecimalSS);
                            cells["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["C11"].SetStyle(sDecimalSS);
                            cells["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["D11"].SetStyle(sDecimalSS);
                            cells["D11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["E11"].SetStyle(sDecimalSS);
                            cells["E11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["F11"].SetStyle(sDecimalSS);
                            cells["F11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["G11"].SetStyle(sDecimalSS);
                            cells["G11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["H11"].SetStyle(sDecimalSS);
                            cells["H11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["I11"].SetStyle(sDecimalSS);
                            cells["I11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["J11"].SetStyle(sDecimalSS);
                            cells["J11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["K11"].SetStyle(sDecimalSS);
                            cells["K11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["L11"].SetStyle(sDecimalSS);
                            cells["L11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["M11"].SetStyle(sDecimalSS);
                            cells["M11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["N11"].SetStyle(sDecimalSS);
                            cells["N11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["O11"].SetStyle(sDecimalSS);
                            cells["O11"].Style.HorizontalAlignment = TextAlignmentType.Right;
                            cells["P11"].SetStyle(sDecimalSS);
                            cells["P11"].Style.HorizontalAlignment = TextAlignmentType.Right;

                            cells["A13"].SetStyle(sDecimalSSS);
                            cells["B13"].SetStyle(sDecimalSSS);
                            cells["B13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["C13"].SetStyle(sDecimalSSS);
                            cells["C13"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["D13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["E13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["F13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["G13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["H13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["I13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["J13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["K13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["L13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["M13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["N13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["O13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["P13"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                            cells["A16"].SetStyle(sDecimalSSS);
                            cells["B16"].SetStyle(sDecimalSSS);
                            cells["B16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["C16"].SetStyle(sDecimalSSS);
                            cells["C16"].Style.HorizontalAlignment = TextAlignmentType.Center;
                            cells["D16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["E16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["F16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["G16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["H16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["I16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["J16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["K16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["L16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["M16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["N16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["O16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                            cells["P16"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        }
                    }
                    else if (sPrintby.Trim().ToUpper() == "D" || sPrintby.Trim().ToUpper() == "C" || sPrintby.Trim().ToUpper() == "Y")
                    {
                        cells["A5"].SetStyle(sDecimalSS);
                        cells["B6"].SetStyle(sDecimalSS);
                        cells["B6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C6"].SetStyle(sDecimalSS);
                        cells["C6"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D6"].SetStyle(sDecimalSS);
                        cells["D6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["E6"].SetStyle(sDecimalSS);
                        cells["E6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["F6"].SetStyle(sDecimalSS);
                        cells["F6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["G6"].SetStyle(sDecimalSS);
                        cells["G6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["H6"].SetStyle(sDecimalSS);
                        cells["H6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["I6"].SetStyle(sDecimalSS);
                        cells["I6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["J6"].SetStyle(sDecimalSS);
                        cells["J6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["K6"].SetStyle(sDecimalSS);
                        cells["K6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["L6"].SetStyle(sDecimalSS);
                        cells["L6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["M6"].SetStyle(sDecimalSS);
                        cells["M6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["N6"].SetStyle(sDecimalSS);
                        cells["N6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["O6"].SetStyle(sDecimalSS);
                        cells["O6"].Style.HorizontalAlignment = TextAlignmentType.Right;
                        cells["P6"].SetStyle(sDecimalSS);
                        cells["P6"].Style.HorizontalAlignment = TextAlignmentType.Right;

                        cells["A8"].SetStyle(sDecimalSSS);
                        cells["B8"].SetStyle(sDecimalSSS);
                        cells["B8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C8"].SetStyle(sDecimalSSS);
                        cells["C8"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["K8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["L8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["M8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["N8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["O8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["P8"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));

                        cells["A11"].SetStyle(sDecimalSSS);
                        cells["B11"].SetStyle(sDecimalSSS);
                        cells["B11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["C11"].SetStyle(sDecimalSSS);
                        cells["C11"].Style.HorizontalAlignment = TextAlignmentType.Center;
                        cells["D11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["E11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["F11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["G11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["H11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["I11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["J11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["K11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["L11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["M11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["N11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["O11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                        cells["P11"].SetStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS));
                    }
                }
            }
            // The tag stage splits on print-by: "E", "DD" and "CD" use the wide layout with header
            // rows. Every other code, including "D", "C", "Y" and unrecognised values, uses the
            // compact layout in the else branch. The tags are not data; each <#Table.Column> names
            // a table and column in ds.
            if (sPrintby.Trim().ToUpper() == "E" || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD")
            {

                // Malaysia shifts the band down: zero-based rows 15, 17 and 20 (spreadsheet 16, 18
                // and 21). Other countries use 10, 12 and 15, which are spreadsheet rows 11, 13
                // and 16, the rows styled for "E" above.
                payrowno = EPayrollSession.Country == "MALAYSIA" ? 15 : 10;
                amountrowno = EPayrollSession.Country == "MALAYSIA" ? 17 : 12;
                amount2rowno = EPayrollSession.Country == "MALAYSIA" ? 20 : 15;


                // A1 gets the company name placeholder from the EMPTABLE table.
                cells[0, 0].PutValue("<#EMPTABLE.COMPANYNAME>");

                // With both boxes checked, middleLine becomes "Company Reg. No:
                // <#STATUTORY.COM_REGNO>  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>", joined by two
                // spaces. With only the CPF box checked it starts with the "CPF ACC. No:" wording.
                // With neither checked it stays empty.
                string middleLine = string.Empty;

                if (this.chkIncRCB.Checked)
                    middleLine += "Company Reg. No: <#STATUTORY.COM_REGNO>";

                if (this.chkIncErCPFAcc.Checked)
                    middleLine += !string.IsNullOrEmpty(middleLine) ? "  CPF Acc. No: <#STATUTORY.ERCPF_ACCNO>" : "CPF ACC. No: <#STATUTORY.ERCPF_ACCNO>";

                // A2 always receives middleLine, even when it is empty. The Malaysia branch below
                // may then replace it with a title.
                cells[1, 0].PutValue(middleLine);

                // With neither box checked, row 2 has no registration text. Malaysia reuses it for
                // the report title and user ID. Other countries hide it, but only when FontSize is
                // not "1".
                if (!this.chkIncErCPFAcc.Checked && !this.chkIncRCB.Checked)
                {
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // UnhideRow restores zero-based row 1 (spreadsheet row 2) at the sheet's
                        // standard height, so the title written next is visible. The user ID moves
                        // to M2/N2 and M3/N3 are cleared, so the ID appears only once.
                        cells.UnhideRow(1, cells.StandardHeight);
                        cells["M3"].PutValue("");
                        cells["N3"].PutValue("");
                        cells["A2"].PutValue("PAY HISTORY BY EMPLOYEE <#PeriodFromAndTo>");
                        cells["M2"].PutValue("User ID:");
                        cells["N2"].PutValue("<#UserId>");

                        // A4 is set only in this Malaysia case with neither box checked, where it
                        // holds the Month placeholder.
                        cells["A4"].PutValue("Month : <#Month>");
                    }
                    else
                    {
                        // With FontSize "1", nothing changes here: row 2, M2/N2 and M3/N3 stay as
                        // the template has them. Otherwise row 2 is hidden, so the user ID is
                        // moved down to row 3 to stay visible.
                        if (EPayrollSession.FontSize != "1")
                        {
                            cells.HideRow(1);
                            cells["M3"].PutValue("User ID:");
                            cells["N3"].PutValue("<#UserId>");

                            cells["M2"].PutValue("");
                            cells["N2"].PutValue("");
                        }
                    }
                }
                else
                {

                    // When at least one box is checked, row 2 carries the registration text, so it
                    // is always unhidden. Malaysia puts the user ID on row 3. Other countries put
                    // it on row 2 beside the text. The pair not used is cleared.
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        cells.UnhideRow(1, cells.StandardHeight);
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
                }


                // Columns D to T (indexes 3 to 19, 17 columns) are blanked on the header and
                // amount rows before months are written. The workbook is saved over its own
                // template, so month headers or tags from an earlier, longer period could
                // otherwise remain past the new YTD column.
                for (int fcol = 3; fcol < 20; fcol++)
                {
                    cells[payrowno, fcol].PutValue("");
                    cells[amountrowno, fcol].PutValue("");
                    cells[amount2rowno, fcol].PutValue("");

                    // The lower-band rows 17, 19 and 22 (spreadsheet 18, 20 and 23) are set here
                    // without checking the report format. This test is therefore implied by the
                    // stricter one further down, so those rows are always assigned before the
                    // split block uses them.
                    if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot && Difference > 5)
                    {
                        ytdpayrowno = 17;
                        ptpayrowno = 19;
                        ytdtotalrowno = 22;
                        cells[ytdpayrowno, fcol].PutValue("");
                        cells[ptpayrowno, fcol].PutValue("");
                        cells[ytdtotalrowno, fcol].PutValue("");
                    }
                }

                // The month is read from zero-based characters 4 and 5 of the period string. For
                // example, "03" there yields 3. Non-numeric text depends on what Extensions.ToInt
                // returns. sMonthTo is parsed the same way but does not decide the columns;
                // Difference does.
                int sMonthFrom = Lorrerex.eSolution.Class.Extensions.ToInt(PeriodFrom.Substring(4, 2));
                int sMonthTo = Lorrerex.eSolution.Class.Extensions.ToInt(PeriodTo.Substring(4, 2));
                // Month columns start at index 3, which is column D. Columns A to C hold labels.
                int intCol = 3;
                if (EPayrollSession.Country != "MALAYSIA")
                {
                    // Outside Malaysia, B11 is labelled "JST" for Indonesia and "CPF" for any
                    // other country. Malaysia leaves B11 as the template has it, since its band
                    // sits on different rows.
                    if (EPayrollSession.Country == "INDONESIA" && (sPrintby.Trim().ToUpper() == "E"
                                || sPrintby.Trim().ToUpper() == "DD" || sPrintby.Trim().ToUpper() == "CD"))
                        cells["B11"].PutValue("JST");
                    else
                        cells["B11"].PutValue("CPF");
                }

                // Zero-based rows 12 and 15 are spreadsheet rows 13 and 16, the non-Malaysia
                // amount rows. Only the number format is copied, because of styleFlag. These
                // indexes are fixed and do not follow amountrowno.
                row = wb.Worksheets[0].Cells.Rows[12];
                row.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);
                row = wb.Worksheets[0].Cells.Rows[15];
                row.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);

                // The split layout requires every part of the first-stage test. That guarantees
                // the PAYTABLEP2 and PAYTABLE2P2 tables named by the lower-band tags were added to
                // ds.
                if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && ddlReportFormat.SelectedValue == "P" && !isNonPivot && Difference > 5)
                {
                    // Zero-based rows 19 and 22 are spreadsheet rows 20 and 23, the lower-band
                    // amount rows (ptpayrowno and ytdtotalrowno). They get the same number format
                    // as the upper band.
                    row = wb.Worksheets[0].Cells.Rows[19];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);
                    row = wb.Worksheets[0].Cells.Rows[22];
                    row.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);

                    // intYColLimit counts the months written. Counts 1 to 6 go to the upper band
                    // from column D, and the seventh and later months go to the lower band, which
                    // restarts at column D through intPTCol.
                    int intYColLimit = 1;
                    int intPTCol = 3;
                    for (int intColYTD = 1; intColYTD <= Difference + 1; intColYTD++)
                    {
                        if (intYColLimit < 7)
                        {
                            cells[payrowno, intCol].PutValue(GetMonthName(sMonthFrom));
                            cells[payrowno, intCol].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            // The tag names column AMOUNT followed by the month number without a
                            // leading zero. Month 3 becomes <#PAYTABLE.AMOUNT3>, because the
                            // number comes from int.ToString.
                            cells[amountrowno, intCol].PutValue("<#PAYTABLE.AMOUNT" + sMonthFrom.ToString() + ">");
                            cells[amount2rowno, intCol].PutValue("<#PAYTABLE2.AMOUNT" + sMonthFrom.ToString() + ">");
                            intCol++;
                        }
                        else
                        {
                            // Lower-band months read the same AMOUNT columns from the copied
                            // tables. The upper and lower bands can therefore show the same rows
                            // side by side under different table names.
                            cells[ytdpayrowno, intPTCol].PutValue(GetMonthName(sMonthFrom));
                            cells[ytdpayrowno, intPTCol].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            cells[ptpayrowno, intPTCol].PutValue("<#PAYTABLEP2.AMOUNT" + sMonthFrom.ToString() + ">");
                            cells[ytdtotalrowno, intPTCol].PutValue("<#PAYTABLE2P2.AMOUNT" + sMonthFrom.ToString() + ">");
                            intPTCol++;
                        }

                        intYColLimit++;
                        // Month 12 wraps to 1, so a period starting at 11 with Difference 3 shows
                        // 11, 12, 1 and 2.
                        sMonthFrom = sMonthFrom == 12 ? 1 : sMonthFrom + 1;
                    }

                    cells[payrowno, intCol].PutValue("SUB Total");
                    cells[amountrowno, intCol].Formula = "=SUM(D13:I13)";
                    cells[amount2rowno, intCol].Formula = "=SUM(D16:I16)";
                    // The YTD column follows the last lower-band month. It shows the stored
                    // TAMOUNT of the copied tables instead of summing the visible cells.
                    cells[ytdpayrowno, intPTCol].PutValue("YTD Total");
                    cells[ytdpayrowno, intPTCol].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells[ptpayrowno, intPTCol].PutValue("<#PAYTABLEP2.TAMOUNT>");
                    cells[ytdtotalrowno, intPTCol].PutValue("<#PAYTABLE2P2.TAMOUNT>");
                }
                else
                {
                    // Without the split, all months run on from column D. With Difference 2 from
                    // month 11, D, E and F hold 11, 12 and 1, and the YTD Total lands in G.
                    // Difference 11 fills D to O and puts the total in P.
                    for (int intColYTD = 1; intColYTD <= Difference + 1; intColYTD++)
                    {
                        cells[payrowno, intCol].PutValue(GetMonthName(sMonthFrom));
                        cells[amountrowno, intCol].PutValue("<#PAYTABLE.AMOUNT" + sMonthFrom.ToString() + ">");
                        cells[amount2rowno, intCol].PutValue("<#PAYTABLE2.AMOUNT" + sMonthFrom.ToString() + ">");
                        intCol++;
                        sMonthFrom = sMonthFrom == 12 ? 1 : sMonthFrom + 1;
                    }

                    cells[payrowno, intCol].PutValue("YTD Total");
                    cells[amountrowno, intCol].PutValue("<#PAYTABLE.TAMOUNT>");
                    // This conditional tag deletes the whole PAYTABLE2 row from the output when
                    // its TAMOUNT equals 0. Otherwise it prints the total.
                    cells[amount2rowno, intCol].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT>)>");
                }
            }
            else
            {
                // The compact layout uses zero-based rows 4, 6 and 9 for Malaysia and 5, 7 and 10
                // otherwise. Outside Malaysia these are spreadsheet rows 6, 8 and 11, matching the
                // "D"/"C"/"Y" styling above.
                payrowno = EPayrollSession.Country == "MALAYSIA" ? 4 : 5;
                amountrowno = EPayrollSession.Country == "MALAYSIA" ? 6 : 7;
                amount2rowno = EPayrollSession.Country == "MALAYSIA" ? 9 : 10;

                for (int fcol = 3; fcol < 20; fcol++)
                {
                    cells[payrowno, fcol].PutValue("");
                    cells[amountrowno, fcol].PutValue("");
                    cells[amount2rowno, fcol].PutValue("");

                    if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && !isNonPivot && Difference > 5)
                    {
                        // The compact lower band sits on zero-based rows 12, 14 and 17,
                        // spreadsheet rows 13, 15 and 18. Those are the rows styled for it in the
                        // split branch.
                        ytdpayrowno = 12;
                        ptpayrowno = 14;
                        ytdtotalrowno = 17;
                        cells[ytdpayrowno, fcol].PutValue("");
                        cells[ptpayrowno, fcol].PutValue("");
                        cells[ytdtotalrowno, fcol].PutValue("");
                    }
                }

                int sMonthFrom = Lorrerex.eSolution.Class.Extensions.ToInt(PeriodFrom.Substring(4, 2));
                int sMonthTo = Lorrerex.eSolution.Class.Extensions.ToInt(PeriodTo.Substring(4, 2));
                int intCol = 3;

                if (EPayrollSession.Country != "MALAYSIA")
                {
                    // In the compact layout B6 takes the "JST" or "CPF" label without any print-by
                    // check. Malaysia again leaves it unchanged.
                    if (EPayrollSession.Country == "INDONESIA")
                        cells["B6"].PutValue("JST");
                    else
                        cells["B6"].PutValue("CPF");
                }

                // Unlike the wide layout, the number format here follows amountrowno and
                // amount2rowno. It therefore lands on the Malaysia rows too.
                row = wb.Worksheets[0].Cells.Rows[amountrowno];
                row.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);
                row = wb.Worksheets[0].Cells.Rows[amount2rowno];
                row.ApplyStyle((EPayrollSession.NoDecimal == "F" ? sNoDecimalS : sDecimalS), styleFlag);

                if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE" && ddlReportFormat.SelectedValue == "P" && !isNonPivot && Difference > 5)
                {
                    // SAMOUNT is added only to PAYTABLE2, after PAYTABLE2P2 was copied, so the
                    // copy lacks it. Adding the column to a table that already has it throws
                    // DuplicateNameException.
                    ds.Tables["PAYTABLE2"].Columns.Add("SAMOUNT", typeof(decimal));

                    foreach (DataRow dr in ds.Tables["PAYTABLE2"].Rows)
                    {
                        // Each row gets its own month counter, reset from PeriodFrom, so every
                        // subtotal covers the same six months as the upper band.
                        int tmpmFrom = Lorrerex.eSolution.Class.Extensions.ToInt(PeriodFrom.Substring(4, 2));
                        decimal subtotal = 0;
                        // The sum always covers six months, wrapping after 12. Starting at month
                        // 10 it adds AMOUNT10, AMOUNT11, AMOUNT12, AMOUNT1, AMOUNT2 and AMOUNT3.
                        // Convert.ToDecimal throws on a DBNull value, and a missing AMOUNT column
                        // makes the row indexer throw.
                        for (int fi = 0; fi < 6; fi++)
                        {
                            subtotal += Convert.ToDecimal(dr["AMOUNT" + tmpmFrom.ToString()]);
                            tmpmFrom = tmpmFrom == 12 ? 1 : tmpmFrom + 1;
                        }

                        // The subtotal is stored in the row because the PAYTABLE2 sub total cell
                        // is a tag (SAMOUNT), not a SUM formula like the PAYTABLE row.
                        dr["SAMOUNT"] = subtotal;
                    }

                    int intYColLimit = 1;
                    int intPTCol = 3;
                    for (int intColYTD = 1; intColYTD <= Difference + 1; intColYTD++)
                    {
                        if (intYColLimit < 7)
                        {
                            cells[payrowno, intCol].PutValue(GetMonthName(sMonthFrom));
                            cells[amountrowno, intCol].PutValue("<#PAYTABLE.AMOUNT" + sMonthFrom.ToString() + ">");
                            // When the row's PAYCODE, trimmed, is "Employee Count", the trailing
                            // conditional tag switches that cell to the General format. That row
                            // then does not use the number format applied to the amount rows
                            // above.
                            cells[amount2rowno, intCol].PutValue("<#PAYTABLE2.AMOUNT" + sMonthFrom.ToString() + "><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                            intCol++;
                        }
                        else
                        {
                            cells[ytdpayrowno, intPTCol].PutValue(GetMonthName(sMonthFrom));
                            cells[ytdpayrowno, intPTCol].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                            cells[ptpayrowno, intPTCol].PutValue("<#PAYTABLEP2.AMOUNT" + sMonthFrom.ToString() + ">");
                            // The lower band applies the same "Employee Count" format switch,
                            // reading PAYCODE from PAYTABLE2P2.
                            cells[ytdtotalrowno, intPTCol].PutValue("<#PAYTABLE2P2.AMOUNT" + sMonthFrom.ToString() + "><#if (trim(<#PAYTABLE2P2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                            intPTCol++;
                        }

                        intYColLimit++;
                        sMonthFrom = sMonthFrom == 12 ? 1 : sMonthFrom + 1;
                    }

                    cells[payrowno, intCol].PutValue("SUB Total");
                    // After six months intCol is 9, so the formula sits in column J. It sums
                    // D8:I8, the compact PAYTABLE row (amountrowno 7) across the six upper-band
                    // months.
                    cells[amountrowno, intCol].Formula = "=SUM(D8:I8)";
                    // The PAYTABLE2 sub total reads the SAMOUNT value computed above, with the
                    // same "Employee Count" format switch as the month cells.
                    cells[amount2rowno, intCol].PutValue("<#PAYTABLE2.SAMOUNT><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");

                    cells[ytdpayrowno, intPTCol].PutValue("YTD Total");
                    cells[ytdpayrowno, intPTCol].Style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cells[ptpayrowno, intPTCol].PutValue("<#PAYTABLEP2.TAMOUNT>");
                    // The lower band's YTD cell shows PAYTABLE2P2's stored TAMOUNT. No zero-row
                    // deletion happens here, because zero-total rows were already removed before
                    // this table was copied.
                    cells[ytdtotalrowno, intPTCol].PutValue("<#PAYTABLE2P2.TAMOUNT><#if (trim(<#PAYTABLE2P2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                }
                else
                {
                    // Single-band compact layout: months run from column D with wrap-around, and
                    // every PAYTABLE2 cell carries the "Employee Count" format switch.
                    for (int intColYTD = 1; intColYTD <= Difference + 1; intColYTD++)
                    {
                        cells[payrowno, intCol].PutValue(GetMonthName(sMonthFrom));

                        cells[amountrowno, intCol].PutValue("<#PAYTABLE.AMOUNT" + sMonthFrom.ToString() + ">");
                        cells[amount2rowno, intCol].PutValue("<#PAYTABLE2.AMOUNT" + sMonthFrom.ToString() + "><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>");
                        intCol++;
                        sMonthFrom = sMonthFrom == 12 ? 1 : sMonthFrom + 1;
                    }

                    cells[payrowno, intCol].PutValue("YTD Total");

                    cells[amountrowno, intCol].PutValue("<#PAYTABLE.TAMOUNT>");
                    // The whole PAYTABLE2 row is deleted when its TAMOUNT is 0. Otherwise the
                    // total is printed, with the "Employee Count" format switch nested inside the
                    // else part of the conditional tag.
                    cells[amount2rowno, intCol].PutValue("<#if(<#PAYTABLE2.TAMOUNT>=0;<#delete row>;<#PAYTABLE2.TAMOUNT><#if (trim(<#PAYTABLE2.PAYCODE>)=\"Employee Count\";<#format cell(General)>;)>)>");
                }
            }


            // The finished template overwrites the file it was opened from. After saving,
            // KillProcess is called with "Excel".
            wb.Save(startUpPath);
            KillProcess("Excel");
        }

    }
}
