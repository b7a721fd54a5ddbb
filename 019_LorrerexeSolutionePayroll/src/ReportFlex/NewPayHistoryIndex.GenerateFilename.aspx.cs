/*
 * Builds a month-by-month pay history spreadsheet layout by editing an Excel template on disk and
 * returning the template's relative path. The starting month is read from the selected period in
 * ddlPeriodFrom. Aspose.Cells loads the template, and the switch then writes twelve month labels
 * across header row 8, rotated so that the chosen month lands in the leftmost column. Under each
 * label it writes a matching <#PAYTABLE.AMOUNTn> marker in row 10 and a <#PAYTABLE2.AMOUNTn>
 * marker in row 13. After the switch, shared formatting is applied to those rows, the workbook is
 * saved back over the same file, and KillProcess is called. Because the template file is both read
 * and overwritten, each call starts from whatever layout the previous call saved.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        /// <summary>
        /// Returns the relative path "../upload/reportflex/PayHistoryReport_2DB.xls" rather than
        /// the mapped physical path, so callers get a path relative to this page's folder. The
        /// return value is the same on every call. The work that matters is the side effect: the
        /// file at that path is rewritten with a month order that depends on the current selection
        /// in ddlPeriodFrom. The method needs a live request, because Server.MapPath resolves
        /// against the current request, and it needs write access to the upload folder.
        /// </summary>
        private string GetGenerateFilename()
        {
            // Relative path that is both mapped for file access and handed back to the caller
            // unchanged.
            string fExcelFileName = "";
            // Physical path produced by Server.MapPath. It is used for both Workbook.Open and
            // Workbook.Save, so the file is edited in place.
            string sRptFileName = "";
            int i = 0;
            // Takes characters 4 and 5 of the trimmed selected value as the month number. For a
            // value such as "202403", Substring(4, 2) gives "03" and int.Parse gives 3. A value
            // shorter than six characters makes Substring throw ArgumentOutOfRangeException, and
            // non-digit characters make int.Parse throw FormatException. In both cases the method
            // exits before the file is opened.
            i = int.Parse(ddlPeriodFrom.Text.Trim().Substring(4, 2));

            // Relative to the page's own directory. Server.MapPath resolves the leading ".."
            // against the requesting page's virtual folder.
            fExcelFileName = "../upload/reportflex/PayHistoryReport_2DB.xls";

            
            // Maps the virtual path to a disk path on the server. Open and Save both use this
            // result, so the template and the output are one file.
            sRptFileName = Server.MapPath(fExcelFileName);

            // Workbook loaded here is the one that case 1 edits and that gets saved when i is 1 or
            // outside 1 to 12. Cases 2 to 12 replace it with a fresh load of the same file before
            // writing.
            Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook();

            // Loads the current contents of the file, including any layout left by an earlier
            // call, because the save at the end overwrites this same path.
            workbook.Open(sRptFileName);
            Aspose.Cells.Worksheets worksheets = workbook.Worksheets;
            // Only the first worksheet is edited. Any other sheets in the template are loaded and
            // saved without change.
            Aspose.Cells.Worksheet worksheet = worksheets[0];
            // The Aspose.Cells indexer is zero-based as [row, column]. So cells[8, 3] is Excel
            // cell D9, row 10 is sheet row 11, row 13 is sheet row 14, and columns 3 to 14 are D
            // to O.
            Aspose.Cells.Cells cells = worksheet.Cells;
            // Each case places calendar month m in column 3 + ((m - i + 12) % 12), so month i is
            // in column D and the months that follow wrap around. For example, with i = 3, January
            // gets (1 - 3 + 12) % 12 = 10, which is column 13 (N). Markers are numbered by
            // calendar month, not by position, so each marker stays under its own month label.
            // Values of i outside 1 to 12 match no case and leave the three rows as the file
            // already had them.
            switch (i)
            {
                // Starting month January: the rotation offset is zero, so Jan to Dec run in order
                // from column 3 (D) to column 14 (O).
                case 1:
                    // Row 8 holds the three-letter month label. Row 10 in the same column receives
                    // the PAYTABLE marker carrying the same month number, so label and marker
                    // always move together.
                    cells[8, 3].PutValue("Jan", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 4].PutValue("Feb", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 5].PutValue("Mar", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 6].PutValue("Apr", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 7].PutValue("May", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 8].PutValue("Jun", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 9].PutValue("Jul", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 10].PutValue("Aug", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 11].PutValue("Sep", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 12].PutValue("Oct", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 13].PutValue("Nov", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 14].PutValue("Dec", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // Second pass over the twelve columns. It writes the same labels into row 8
                    // again, so the header is unchanged, and adds the PAYTABLE2 marker for each
                    // month in row 13 under the matching label.
                    cells[8, 3].PutValue("Jan", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 4].PutValue("Feb", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 5].PutValue("Mar", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 6].PutValue("Apr", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 7].PutValue("May", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 8].PutValue("Jun", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 9].PutValue("Jul", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 10].PutValue("Aug", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 11].PutValue("Sep", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 12].PutValue("Oct", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 13].PutValue("Nov", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 14].PutValue("Dec", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT12>", true);

                    // Only case 1 keeps the workbook loaded before the switch. All other cases
                    // reload it first.
                    break;

                // Starting month February: Feb to Dec fill columns 3 to 13, and January wraps to
                // column 14 (O), since (1 - 2 + 12) % 12 = 11.
                case 2:
                    // Replaces the workbook loaded before the switch with a new instance. The
                    // workbook, worksheets, worksheet and cells variables all have to be
                    // reassigned together so that the writes below and the later formatting and
                    // Save act on this instance.
                    workbook = new Aspose.Cells.Workbook();

                    // Reloads the same file. No edits were made to the earlier load, so both loads
                    // start from identical contents.
                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January is written first but lands in the last column, 14. That is the
                    // wrap-around for a February start.
                    cells[8, 14].PutValue("Jan", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 3].PutValue("Feb", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 4].PutValue("Mar", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 5].PutValue("Apr", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 6].PutValue("May", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 7].PutValue("Jun", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 8].PutValue("Jul", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 9].PutValue("Aug", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 10].PutValue("Sep", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 11].PutValue("Oct", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 12].PutValue("Nov", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 13].PutValue("Dec", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // PAYTABLE2 markers follow the same February-first column order as the row 10
                    // block above. Column 14 gets AMOUNT1 and column 3 gets AMOUNT2.
                    cells[8, 14].PutValue("Jan", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 3].PutValue("Feb", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 4].PutValue("Mar", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 5].PutValue("Apr", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 6].PutValue("May", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 7].PutValue("Jun", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 8].PutValue("Jul", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 9].PutValue("Aug", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 10].PutValue("Sep", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 11].PutValue("Oct", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 12].PutValue("Nov", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 13].PutValue("Dec", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT12>", true);

                    break;

                // Starting month March: Mar to Dec take columns 3 to 12, then January wraps to 13
                // and February to 14, matching (1 - 3 + 12) % 12 = 10 and 11.
                case 3:
                    // Fresh workbook, as in case 2. The later formatting and Save apply to this
                    // instance.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January sits in column 13 (N) and February in 14 (O), the two wrapped months
                    // for a March start.
                    cells[8, 13].PutValue("Jan", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 14].PutValue("Feb", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 3].PutValue("Mar", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 4].PutValue("Apr", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 5].PutValue("May", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 6].PutValue("Jun", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 7].PutValue("Jul", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 8].PutValue("Aug", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 9].PutValue("Sep", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 10].PutValue("Oct", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 11].PutValue("Nov", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 12].PutValue("Dec", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // Row 13 gets the PAYTABLE2 markers in the same March-first order, for example
                    // AMOUNT3 in column 3.
                    cells[8, 13].PutValue("Jan", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 14].PutValue("Feb", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 3].PutValue("Mar", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 4].PutValue("Apr", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 5].PutValue("May", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 6].PutValue("Jun", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 7].PutValue("Jul", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 8].PutValue("Aug", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 9].PutValue("Sep", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 10].PutValue("Oct", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 11].PutValue("Nov", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 12].PutValue("Dec", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;

                // Starting month April: Apr to Dec take columns 3 to 11, and Jan, Feb and Mar wrap
                // to columns 12, 13 and 14. For January, (1 - 4 + 12) % 12 = 9, which gives column
                // 12.
                case 4:
                    // Reload of the template into a new workbook, so the cell writes in this case
                    // and the save at the end share one instance.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // The first three months written here are the wrapped ones, in columns 12 to
                    // 14. April starts the visible run at column 3.
                    cells[8, 12].PutValue("Jan", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 13].PutValue("Feb", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 14].PutValue("Mar", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 3].PutValue("Apr", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 4].PutValue("May", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 5].PutValue("Jun", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 6].PutValue("Jul", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 7].PutValue("Aug", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 8].PutValue("Sep", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 9].PutValue("Oct", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 10].PutValue("Nov", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 11].PutValue("Dec", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT12>", true);


                    // PAYTABLE2 markers use the April-first order. Column 3 receives AMOUNT4 in
                    // row 13, directly under the "Apr" label.
                    cells[8, 12].PutValue("Jan", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 13].PutValue("Feb", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 14].PutValue("Mar", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 3].PutValue("Apr", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 4].PutValue("May", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 5].PutValue("Jun", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 6].PutValue("Jul", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 7].PutValue("Aug", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 8].PutValue("Sep", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 9].PutValue("Oct", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 10].PutValue("Nov", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 11].PutValue("Dec", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT12>", true);

                    break;

                // Starting month May: May to Dec fill columns 3 to 10, and Jan to Apr wrap into
                // columns 11 to 14. For January, (1 - 5 + 12) % 12 = 8, which gives column 11.
                case 5:
                    // Fresh workbook for this case. Reassigning cells below is what makes the
                    // writes land in the instance that is saved.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January in column 11 (L) is the first of four wrapped months for a May
                    // start.
                    cells[8, 11].PutValue("Jan", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 12].PutValue("Feb", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 13].PutValue("Mar", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 14].PutValue("Apr", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 3].PutValue("May", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 4].PutValue("Jun", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 5].PutValue("Jul", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 6].PutValue("Aug", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 7].PutValue("Sep", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 8].PutValue("Oct", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 9].PutValue("Nov", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 10].PutValue("Dec", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT12>", true);


                    // Row 13 copies the May-first placement, with AMOUNT5 in column 3 and AMOUNT4
                    // in column 14.
                    cells[8, 11].PutValue("Jan", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 12].PutValue("Feb", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 13].PutValue("Mar", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 14].PutValue("Apr", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 3].PutValue("May", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 4].PutValue("Jun", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 5].PutValue("Jul", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 6].PutValue("Aug", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 7].PutValue("Sep", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 8].PutValue("Oct", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 9].PutValue("Nov", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 10].PutValue("Dec", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;

                // Starting month June: Jun to Dec occupy columns 3 to 9, and Jan to May wrap into
                // columns 10 to 14. For January, (1 - 6 + 12) % 12 = 7, which gives column 10.
                case 6:
                    // Template reloaded into a new workbook before any writes for this case.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January at column 10 (K). The run of wrapped months ends with May at column
                    // 14.
                    cells[8, 10].PutValue("Jan", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 11].PutValue("Feb", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 12].PutValue("Mar", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 13].PutValue("Apr", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 14].PutValue("May", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 3].PutValue("Jun", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 4].PutValue("Jul", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 5].PutValue("Aug", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 6].PutValue("Sep", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 7].PutValue("Oct", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 8].PutValue("Nov", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 9].PutValue("Dec", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // PAYTABLE2 markers in June-first order, so row 13 column 3 gets AMOUNT6.
                    cells[8, 10].PutValue("Jan", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 11].PutValue("Feb", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 12].PutValue("Mar", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 13].PutValue("Apr", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 14].PutValue("May", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 3].PutValue("Jun", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 4].PutValue("Jul", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 5].PutValue("Aug", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 6].PutValue("Sep", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 7].PutValue("Oct", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 8].PutValue("Nov", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 9].PutValue("Dec", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // Starting month July: Jul to Dec take columns 3 to 8, and Jan to Jun wrap to
                // columns 9 to 14. This is the midpoint, where each half of the year gets six
                // columns.
                case 7:
                    // New workbook loaded from the same path. It becomes the instance saved at the
                    // end of the method.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January at column 9 (J), that is (1 - 7 + 12) % 12 = 6 plus 3.
                    cells[8, 9].PutValue("Jan", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 10].PutValue("Feb", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 11].PutValue("Mar", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 12].PutValue("Apr", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 13].PutValue("May", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 14].PutValue("Jun", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 3].PutValue("Jul", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 4].PutValue("Aug", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 5].PutValue("Sep", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 6].PutValue("Oct", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 7].PutValue("Nov", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 8].PutValue("Dec", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // Row 13 follows the July-first order, with AMOUNT7 in column 3 and AMOUNT6 in
                    // column 14.
                    cells[8, 9].PutValue("Jan", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 10].PutValue("Feb", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 11].PutValue("Mar", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 12].PutValue("Apr", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 13].PutValue("May", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 14].PutValue("Jun", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 3].PutValue("Jul", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 4].PutValue("Aug", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 5].PutValue("Sep", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 6].PutValue("Oct", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 7].PutValue("Nov", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 8].PutValue("Dec", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // Starting month August: Aug to Dec use columns 3 to 7, and Jan to Jul wrap into
                // columns 8 to 14. For January, (1 - 8 + 12) % 12 = 5, which gives column 8.
                case 8:
                    // Reloads the template. From here on, every access goes through the reassigned
                    // cells variable.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January lands at column 8 (I), and seven wrapped months fill columns 8 to
                    // 14.
                    cells[8, 8].PutValue("Jan", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 9].PutValue("Feb", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 10].PutValue("Mar", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 11].PutValue("Apr", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 12].PutValue("May", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 13].PutValue("Jun", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 14].PutValue("Jul", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 3].PutValue("Aug", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 4].PutValue("Sep", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 5].PutValue("Oct", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 6].PutValue("Nov", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 7].PutValue("Dec", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // PAYTABLE2 markers follow the August-first order, so AMOUNT8 is in column 3
                    // of row 13.
                    cells[8, 8].PutValue("Jan", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 9].PutValue("Feb", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 10].PutValue("Mar", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 11].PutValue("Apr", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 12].PutValue("May", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 13].PutValue("Jun", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 14].PutValue("Jul", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 3].PutValue("Aug", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 4].PutValue("Sep", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 5].PutValue("Oct", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 6].PutValue("Nov", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 7].PutValue("Dec", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // Starting month September: Sep to Dec take columns 3 to 6, and Jan to Aug wrap to
                // columns 7 to 14. For January, (1 - 9 + 12) % 12 = 4, which gives column 7.
                case 9:
                    // Fresh workbook, so the writes and the later Save refer to the same loaded
                    // file.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January in column 7 (H), the first of eight wrapped months for a September
                    // start.
                    cells[8, 7].PutValue("Jan", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 8].PutValue("Feb", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 9].PutValue("Mar", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 10].PutValue("Apr", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 11].PutValue("May", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 12].PutValue("Jun", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 13].PutValue("Jul", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 14].PutValue("Aug", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 3].PutValue("Sep", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 4].PutValue("Oct", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 5].PutValue("Nov", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 6].PutValue("Dec", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // Row 13 repeats the September-first order, with AMOUNT9 in column 3.
                    cells[8, 7].PutValue("Jan", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 8].PutValue("Feb", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 9].PutValue("Mar", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 10].PutValue("Apr", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 11].PutValue("May", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 12].PutValue("Jun", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 13].PutValue("Jul", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 14].PutValue("Aug", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 3].PutValue("Sep", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 4].PutValue("Oct", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 5].PutValue("Nov", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 6].PutValue("Dec", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // Starting month October: Oct, Nov and Dec take columns 3 to 5, and Jan to Sep
                // wrap to columns 6 to 14. For January, (1 - 10 + 12) % 12 = 3, which gives column
                // 6.
                case 10:
                    // Template reloaded into a new workbook for this case.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January at column 6 (G). Only the last three months of the year come before
                    // it.
                    cells[8, 6].PutValue("Jan", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 7].PutValue("Feb", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 8].PutValue("Mar", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 9].PutValue("Apr", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 10].PutValue("May", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 11].PutValue("Jun", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 12].PutValue("Jul", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 13].PutValue("Aug", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 14].PutValue("Sep", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 3].PutValue("Oct", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 4].PutValue("Nov", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 5].PutValue("Dec", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT12>", true);



                    // PAYTABLE2 markers in October-first order, so row 13 column 3 receives
                    // AMOUNT10.
                    cells[8, 6].PutValue("Jan", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 7].PutValue("Feb", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 8].PutValue("Mar", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 9].PutValue("Apr", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 10].PutValue("May", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 11].PutValue("Jun", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 12].PutValue("Jul", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 13].PutValue("Aug", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 14].PutValue("Sep", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 3].PutValue("Oct", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 4].PutValue("Nov", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 5].PutValue("Dec", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // Starting month November: Nov and Dec take columns 3 and 4, and Jan to Oct wrap
                // to columns 5 to 14. For January, (1 - 11 + 12) % 12 = 2, which gives column 5.
                case 11:
                    // New workbook instance loaded from the mapped path before writing.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January at column 5 (F). October ends the row at column 14.
                    cells[8, 5].PutValue("Jan", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 6].PutValue("Feb", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 7].PutValue("Mar", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 8].PutValue("Apr", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 9].PutValue("May", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 10].PutValue("Jun", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 11].PutValue("Jul", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 12].PutValue("Aug", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 13].PutValue("Sep", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 14].PutValue("Oct", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 3].PutValue("Nov", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 4].PutValue("Dec", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // Row 13 follows the November-first order, with AMOUNT11 in column 3 and
                    // AMOUNT12 in column 4.
                    cells[8, 5].PutValue("Jan", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 6].PutValue("Feb", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 7].PutValue("Mar", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 8].PutValue("Apr", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 9].PutValue("May", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 10].PutValue("Jun", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 11].PutValue("Jul", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 12].PutValue("Aug", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 13].PutValue("Sep", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 14].PutValue("Oct", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 3].PutValue("Nov", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 4].PutValue("Dec", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
                // Starting month December: only Dec sits before the wrap in column 3, and Jan to
                // Nov fill columns 4 to 14. For January, (1 - 12 + 12) % 12 = 1, which gives
                // column 4.
                case 12:
                    // Fresh workbook, as in cases 2 to 11, so the saved file holds exactly these
                    // writes.
                    workbook = new Aspose.Cells.Workbook();

                    workbook.Open(sRptFileName);
                    worksheets = workbook.Worksheets;
                    worksheet = worksheets[0];
                    cells = worksheet.Cells;
                    // January at column 4 (E) is the first wrapped month. December is written
                    // last, into column 3.
                    cells[8, 4].PutValue("Jan", true);
                    cells[10, 4].PutValue("<#PAYTABLE.AMOUNT1>", true);
                    cells[8, 5].PutValue("Feb", true);
                    cells[10, 5].PutValue("<#PAYTABLE.AMOUNT2>", true);
                    cells[8, 6].PutValue("Mar", true);
                    cells[10, 6].PutValue("<#PAYTABLE.AMOUNT3>", true);
                    cells[8, 7].PutValue("Apr", true);
                    cells[10, 7].PutValue("<#PAYTABLE.AMOUNT4>", true);
                    cells[8, 8].PutValue("May", true);
                    cells[10, 8].PutValue("<#PAYTABLE.AMOUNT5>", true);
                    cells[8, 9].PutValue("Jun", true);
                    cells[10, 9].PutValue("<#PAYTABLE.AMOUNT6>", true);
                    cells[8, 10].PutValue("Jul", true);
                    cells[10, 10].PutValue("<#PAYTABLE.AMOUNT7>", true);
                    cells[8, 11].PutValue("Aug", true);
                    cells[10, 11].PutValue("<#PAYTABLE.AMOUNT8>", true);
                    cells[8, 12].PutValue("Sep", true);
                    cells[10, 12].PutValue("<#PAYTABLE.AMOUNT9>", true);
                    cells[8, 13].PutValue("Oct", true);
                    cells[10, 13].PutValue("<#PAYTABLE.AMOUNT10>", true);
                    cells[8, 14].PutValue("Nov", true);
                    cells[10, 14].PutValue("<#PAYTABLE.AMOUNT11>", true);
                    cells[8, 3].PutValue("Dec", true);
                    cells[10, 3].PutValue("<#PAYTABLE.AMOUNT12>", true);

                    // PAYTABLE2 markers in December-first order, so AMOUNT12 is in column 3 of row
                    // 13.
                    cells[8, 4].PutValue("Jan", true);
                    cells[13, 4].PutValue("<#PAYTABLE2.AMOUNT1>", true);
                    cells[8, 5].PutValue("Feb", true);
                    cells[13, 5].PutValue("<#PAYTABLE2.AMOUNT2>", true);
                    cells[8, 6].PutValue("Mar", true);
                    cells[13, 6].PutValue("<#PAYTABLE2.AMOUNT3>", true);
                    cells[8, 7].PutValue("Apr", true);
                    cells[13, 7].PutValue("<#PAYTABLE2.AMOUNT4>", true);
                    cells[8, 8].PutValue("May", true);
                    cells[13, 8].PutValue("<#PAYTABLE2.AMOUNT5>", true);
                    cells[8, 9].PutValue("Jun", true);
                    cells[13, 9].PutValue("<#PAYTABLE2.AMOUNT6>", true);
                    cells[8, 10].PutValue("Jul", true);
                    cells[13, 10].PutValue("<#PAYTABLE2.AMOUNT7>", true);
                    cells[8, 11].PutValue("Aug", true);
                    cells[13, 11].PutValue("<#PAYTABLE2.AMOUNT8>", true);
                    cells[8, 12].PutValue("Sep", true);
                    cells[13, 12].PutValue("<#PAYTABLE2.AMOUNT9>", true);
                    cells[8, 13].PutValue("Oct", true);
                    cells[13, 13].PutValue("<#PAYTABLE2.AMOUNT10>", true);
                    cells[8, 14].PutValue("Nov", true);
                    cells[13, 14].PutValue("<#PAYTABLE2.AMOUNT11>", true);
                    cells[8, 3].PutValue("Dec", true);
                    cells[13, 3].PutValue("<#PAYTABLE2.AMOUNT12>", true);
                    break;
            }

            // Runs for every value of i, including values outside 1 to 12 that skipped the switch.
            // It covers all twelve marker cells in row 10, columns 3 to 14, whichever month each
            // one holds.
            cells[10, 3].Style.Font.Size = 7;
            cells[10, 4].Style.Font.Size = 7;
            cells[10, 5].Style.Font.Size = 7;
            cells[10, 6].Style.Font.Size = 7;
            cells[10, 7].Style.Font.Size = 7;
            cells[10, 8].Style.Font.Size = 7;
            cells[10, 9].Style.Font.Size = 7;
            cells[10, 10].Style.Font.Size = 7;
            cells[10, 11].Style.Font.Size = 7;
            cells[10, 12].Style.Font.Size = 7;
            cells[10, 13].Style.Font.Size = 7;
            cells[10, 14].Style.Font.Size = 7;

            // Same size change for the twelve PAYTABLE2 marker cells in row 13.
            cells[13, 3].Style.Font.Size = 7;
            cells[13, 4].Style.Font.Size = 7;
            cells[13, 5].Style.Font.Size = 7;
            cells[13, 6].Style.Font.Size = 7;
            cells[13, 7].Style.Font.Size = 7;
            cells[13, 8].Style.Font.Size = 7;
            cells[13, 9].Style.Font.Size = 7;
            cells[13, 10].Style.Font.Size = 7;
            cells[13, 11].Style.Font.Size = 7;
            cells[13, 12].Style.Font.Size = 7;
            cells[13, 13].Style.Font.Size = 7;
            cells[13, 14].Style.Font.Size = 7;

            // Shrinks the rows between the header row (8) and the marker rows (10 and 13) to a
            // height of 2. This leaves row 8 separated from the marker rows only by thin spacer
            // rows.
            cells.SetRowHeight(9, 2);
            cells.SetRowHeight(11, 2);
            cells.SetRowHeight(12, 2);

            // Overwrites the template file itself, so the next call opens this rotated layout
            // rather than an untouched original. The cells rewritten for the new month replace the
            // old labels and markers. Any other edits, such as the font sizes and row heights,
            // persist.
            workbook.Save(sRptFileName);
            // Called with "Excel" only after the workbook has been written to disk.
            KillProcess("Excel");
            // Hands back the relative path. It is not the MapPath result, which is used only for
            // file access on the server.
            return fExcelFileName;
        }
    }
}
