/*
 * Builds the pay history spreadsheet for a chosen period by loading a template workbook from the
 * server, rewriting its month header row and two rows of per-month amount tokens, and saving the
 * result over the same file. The period month comes from characters 4 and 5 of the period
 * drop-down text. A switch then picks one of twelve fixed column layouts, so the chosen month
 * always lands in the first month column (index 3) and the other months follow in calendar order,
 * wrapping past December. After the switch, every branch shares the same steps: the token cells
 * get a smaller font, three spacer rows are shrunk, the workbook is saved, and KillProcess is
 * called. Because the output is written to the template path itself, each call starts from
 * whatever the previous call left in that file.
 */
using Aspose.Cells;
using System;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Rewrites the template for the period month and returns its relative path. The month
        /// comes from the two characters at index 4 and 5 of the trimmed drop-down text. Text
        /// shorter than six characters makes Substring throw ArgumentOutOfRangeException, and
        /// non-numeric characters make int.Parse throw FormatException; both happen before any file
        /// is opened. Nothing here catches exceptions, so a failure after Open but before Save
        /// leaves the file on disk as it was last saved.
        /// </summary>
        private string GetGenerateFilename()
        {
            // Holds the relative path. It is assigned unconditionally below and is the value
            // returned, so the empty initial value never reaches the caller.
            string Filename = "";
            // Receives the physical path produced by Server.MapPath. The same string is used for
            // every Open and for the final Save, so the method reads and writes exactly one file.
            string strFilePath = "";
            // Worked example: a trimmed value such as "200907" gives Substring(4, 2) = "07", and
            // int.Parse turns that into 7, so a leading zero does no harm. Only 1 to 12 match a
            // case. A parsed 0, 13 or above, or a negative such as "-1" falls to the default
            // branch, which writes no labels or tokens but still formats, resizes rows and saves.
            int yearperiod = int.Parse(ddlPeriodFrom.Text.Trim().Substring(4, 2));

            // This relative form, not the mapped physical path, is what the method returns to its
            // caller. It is the same string for every period.
            Filename = "../upload/reportflex/PayHistoryReport_2DB.xls";
            // Server.MapPath resolves the leading ../ against the virtual directory of the current
            // request, so the physical file found depends on where this page sits in the site.
            strFilePath = Server.MapPath(Filename);
            // This is the first load of the template. Case 1 writes into this workbook directly.
            // Cases 2 to 12 replace it with a freshly opened copy of the same file before writing,
            // so for those cases this first object is discarded without being saved.
            Workbook xlsWorkBook = new Workbook();
            // Open reads the workbook from the physical path. The file must already exist there,
            // because this method only edits and overwrites it and never creates it.
            xlsWorkBook.Open(strFilePath);
            // Only the first worksheet is edited. Any other sheets in the template are carried
            // through to the Save without changes.
            Worksheets xlsWorkSheets = xlsWorkBook.Worksheets;
            // Index 0 is the first sheet in the workbook's order. All the label, token and
            // row-height positions below refer to that sheet.
            Worksheet xlsWorkSheet = xlsWorkSheets[0];
            // newCells is indexed as [row, column] from zero, so [8, 3] is cell D9, [10, 3] is D11
            // and [13, 3] is D14. The twelve month columns used below run from index 3 (D) to
            // index 14 (O).
            Cells newCells = xlsWorkSheet.Cells;
            // Each case places month m in column 3 + ((m − p + 12) mod 12) for period p, so the
            // selected month always sits in column 3 and the following months run to the right,
            // wrapping after December. Example for p = 4: Apr gives 3 + 0 = 3, Dec gives 3 + 8 =
            // 11, Jan gives 3 + 9 = 12 and Mar gives 3 + 11 = 14, which matches case 4. Row 8
            // holds month labels, row 10 holds PAYTABLE tokens and row 13 holds PAYTABLE2 tokens.
            switch (yearperiod)
            {
                // Period 1 uses calendar order unchanged: Jan in column 3 through Dec in column
                // 14. Unlike the other cases, it does not reopen the file and writes into the
                // workbook loaded above.
                case 1:
                    //PAYTABLE
                    newCells[8, 3].PutValue("Jan", true);   //Jan 
                    // The token suffix follows the calendar month of the label above it, not the
                    // column position, so AMOUNT1 always sits under Jan wherever Jan lands. The
                    // true argument to PutValue asks Aspose.Cells to try converting the string
                    // into a typed value rather than storing it only as text.
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 4].PutValue("Feb", true);   //Feb
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 5].PutValue("Mar", true);   //Mac 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 6].PutValue("Apr", true);   //Apr 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 7].PutValue("May", true);   //May 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 8].PutValue("Jun", true);   //Jun 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 9].PutValue("Jul", true);   //Jul 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 10].PutValue("Aug", true);  //Aug 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 11].PutValue("Sep", true);  //Sep 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 12].PutValue("Oct", true);  //Oct 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 13].PutValue("Nov", true);  //Nov 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 14].PutValue("Dec", true);  //Dec 
                    // Row 10 is now complete: twelve tokens in columns 3 to 14, each in the same
                    // column as its month label two rows above.
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE2
                    newCells[8, 3].PutValue("Jan", true);   //Jan 
                    // The PAYTABLE2 block writes each row-8 label again with the same text and
                    // column as the PAYTABLE block, so row 8 ends unchanged. The new content is
                    // the token in row 13, again under the matching month.
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 4].PutValue("Feb", true);   //Feb
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 5].PutValue("Mar", true);   //Mac 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 6].PutValue("Apr", true);   //Apr 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 7].PutValue("May", true);   //May 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 8].PutValue("Jun", true);   //Jun 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 9].PutValue("Jul", true);   //Jul 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 10].PutValue("Aug", true);  //Aug 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 11].PutValue("Sep", true);  //Sep 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 12].PutValue("Oct", true);  //Oct 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 13].PutValue("Nov", true);  //Nov 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 14].PutValue("Dec", true);  //Dec 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount

                    // Case 1 ends here. Control then goes to the shared font sizing, row heights
                    // and save after the switch.
                    break;
                // Period 2: Feb moves to column 3, Mar to Dec fill columns 4 to 13, and Jan wraps
                // to the last column. By the formula, Jan = 3 + (1 − 2 + 12) mod 12 = 14.
                case 2:
                    // Cases 2 to 12 each load the template again into a new Workbook and rebind
                    // xlsWorkSheets, xlsWorkSheet and newCells. The writes in the case, the
                    // formatting after the switch and the Save therefore all act on this new
                    // object. Any step added after the switch must keep using newCells and
                    // xlsWorkBook, so that it reaches this object rather than the one opened at
                    // the top.
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 14].PutValue("Jan", true);   //Jan 
                    // Jan's amount token goes into column 14, the same column as the Jan label
                    // written just above it, so label and token stay aligned after the wrap.
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 3].PutValue("Feb", true);   //Feb
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 4].PutValue("Mar", true);   //Mac 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 5].PutValue("Apr", true);   //Apr 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 6].PutValue("May", true);   //May 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 7].PutValue("Jun", true);   //Jun 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 8].PutValue("Jul", true);   //Jul 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 9].PutValue("Aug", true);  //Aug 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 10].PutValue("Sep", true);  //Sep 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 11].PutValue("Oct", true);  //Oct 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 12].PutValue("Nov", true);  //Nov 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 13].PutValue("Dec", true);  //Dec 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 14].PutValue("Jan", true);   //Jan 
                    // Row 13 uses the same period-2 layout as row 10: PAYTABLE2.AMOUNT1 in column
                    // 14, and AMOUNT2 (Feb) starting the row at column 3.
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 3].PutValue("Feb", true);   //Feb
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 4].PutValue("Mar", true);   //Mac 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 5].PutValue("Apr", true);   //Apr 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 6].PutValue("May", true);   //May 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 7].PutValue("Jun", true);   //Jun 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 8].PutValue("Jul", true);   //Jul 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 9].PutValue("Aug", true);  //Aug 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 10].PutValue("Sep", true);  //Sep 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 11].PutValue("Oct", true);  //Oct 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 12].PutValue("Nov", true);  //Nov 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 13].PutValue("Dec", true);  //Dec 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount

                    break;
                // Period 3: Mar in column 3 and Apr to Dec in columns 4 to 12, then Jan in 13 and
                // Feb in 14. By the formula, Jan = 3 + (1 − 3 + 12) mod 12 = 13.
                case 3:
                    // Reloads the template for period 3 the same way as case 2. The cells below
                    // are written into this fresh copy of the file, not into the workbook loaded
                    // before the switch.
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 13].PutValue("Jan", true);   //Jan 
                    // The Jan and Feb tokens land in the last two columns, 13 and 14, while
                    // AMOUNT3 starts the row in column 3.
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 14].PutValue("Feb", true);   //Feb
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 3].PutValue("Mar", true);   //Mac 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 4].PutValue("Apr", true);   //Apr 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 5].PutValue("May", true);   //May 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 6].PutValue("Jun", true);   //Jun 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 7].PutValue("Jul", true);   //Jul 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 8].PutValue("Aug", true);  //Aug 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 9].PutValue("Sep", true);  //Sep 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 10].PutValue("Oct", true);  //Oct 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 11].PutValue("Nov", true);  //Nov 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 12].PutValue("Dec", true);  //Dec 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE2
                    newCells[8, 13].PutValue("Jan", true);   //Jan 
                    // PAYTABLE2 row 13 uses the same layout as row 10: AMOUNT1 in 13, AMOUNT2 in
                    // 14, and AMOUNT3 to AMOUNT12 in columns 3 to 12.
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 14].PutValue("Feb", true);   //Feb
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 3].PutValue("Mar", true);   //Mac 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 4].PutValue("Apr", true);   //Apr 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 5].PutValue("May", true);   //May 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 6].PutValue("Jun", true);   //Jun 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 7].PutValue("Jul", true);   //Jul 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 8].PutValue("Aug", true);  //Aug 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 9].PutValue("Sep", true);  //Sep 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 10].PutValue("Oct", true);  //Oct 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 11].PutValue("Nov", true);  //Nov 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 12].PutValue("Dec", true);  //Dec 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // Period 4: Apr in column 3 and Dec in 11, with the wrapped months Jan, Feb and
                // Mar in 12, 13 and 14.
                case 4:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 12].PutValue("Jan", true);   //Jan 
                    // Tokens follow their labels: AMOUNT1 to AMOUNT3 fill columns 12 to 14, and
                    // AMOUNT4 to AMOUNT12 fill columns 3 to 11.
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 13].PutValue("Feb", true);   //Feb
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 14].PutValue("Mar", true);   //Mac 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 3].PutValue("Apr", true);   //Apr 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 4].PutValue("May", true);   //May 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 5].PutValue("Jun", true);   //Jun 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 6].PutValue("Jul", true);   //Jul 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 7].PutValue("Aug", true);  //Aug 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 8].PutValue("Sep", true);  //Sep 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 9].PutValue("Oct", true);  //Oct 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 10].PutValue("Nov", true);  //Nov 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 11].PutValue("Dec", true);  //Dec 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 12].PutValue("Jan", true);   //Jan 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 13].PutValue("Feb", true);   //Feb
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 14].PutValue("Mar", true);   //Mac 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 3].PutValue("Apr", true);   //Apr 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 4].PutValue("May", true);   //May 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 5].PutValue("Jun", true);   //Jun 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 6].PutValue("Jul", true);   //Jul 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 7].PutValue("Aug", true);  //Aug 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 8].PutValue("Sep", true);  //Sep 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 9].PutValue("Oct", true);  //Oct 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 10].PutValue("Nov", true);  //Nov 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 11].PutValue("Dec", true);  //Dec 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount

                    break;
                // Period 5: May in column 3, Dec in 10, and Jan to Apr in 11 to 14. By the
                // formula, Jan = 3 + (1 − 5 + 12) mod 12 = 11.
                case 5:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 11].PutValue("Jan", true);   //Jan 
                    // In row 10, AMOUNT1 is in column 11 up to AMOUNT4 in 14, then AMOUNT5 to
                    // AMOUNT12 run through columns 3 to 10.
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 12].PutValue("Feb", true);   //Feb
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 13].PutValue("Mar", true);   //Mac 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 14].PutValue("Apr", true);   //Apr 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 3].PutValue("May", true);   //May 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 4].PutValue("Jun", true);   //Jun 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 5].PutValue("Jul", true);   //Jul 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 6].PutValue("Aug", true);  //Aug 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 7].PutValue("Sep", true);  //Sep 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 8].PutValue("Oct", true);  //Oct 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 9].PutValue("Nov", true);  //Nov 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 10].PutValue("Dec", true);  //Dec 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 11].PutValue("Jan", true);   //Jan 
                    // Row 13 repeats the same period-5 mapping with PAYTABLE2 tokens.
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 12].PutValue("Feb", true);   //Feb
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 13].PutValue("Mar", true);   //Mac 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 14].PutValue("Apr", true);   //Apr 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 3].PutValue("May", true);   //May 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 4].PutValue("Jun", true);   //Jun 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 5].PutValue("Jul", true);   //Jul 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 6].PutValue("Aug", true);  //Aug 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 7].PutValue("Sep", true);  //Sep 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 8].PutValue("Oct", true);  //Oct 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 9].PutValue("Nov", true);  //Nov 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 10].PutValue("Dec", true);  //Dec 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // Period 6: Jun in column 3, Dec in 9, and Jan to May in 10 to 14.
                case 6:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 10].PutValue("Jan", true);   //Jan 
                    // AMOUNT1 to AMOUNT5 occupy columns 10 to 14, and AMOUNT6 to AMOUNT12 occupy
                    // columns 3 to 9.
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 11].PutValue("Feb", true);   //Feb
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 12].PutValue("Mar", true);   //Mac 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 13].PutValue("Apr", true);   //Apr 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 14].PutValue("May", true);   //May 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 3].PutValue("Jun", true);   //Jun 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 4].PutValue("Jul", true);   //Jul 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 5].PutValue("Aug", true);  //Aug 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 6].PutValue("Sep", true);  //Sep 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 7].PutValue("Oct", true);  //Oct 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 8].PutValue("Nov", true);  //Nov 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 9].PutValue("Dec", true);  //Dec 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 10].PutValue("Jan", true);   //Jan 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 11].PutValue("Feb", true);   //Feb
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 12].PutValue("Mar", true);   //Mac 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 13].PutValue("Apr", true);   //Apr 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 14].PutValue("May", true);   //May 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 3].PutValue("Jun", true);   //Jun 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 4].PutValue("Jul", true);   //Jul 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 5].PutValue("Aug", true);  //Aug 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 6].PutValue("Sep", true);  //Sep 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 7].PutValue("Oct", true);  //Oct 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 8].PutValue("Nov", true);  //Nov 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 9].PutValue("Dec", true);  //Dec 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // Period 7: Jul in column 3, Dec in 8, and Jan to Jun in 9 to 14. The row splits
                // into six months before the wrap and six after it.
                case 7:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 9].PutValue("Jan", true);   //Jan 
                    // By the formula, Jan = 3 + (1 − 7 + 12) mod 12 = 9, so AMOUNT1 goes to column
                    // 9 and AMOUNT7 starts the row in column 3.
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 10].PutValue("Feb", true);   //Feb
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 11].PutValue("Mar", true);   //Mac 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 12].PutValue("Apr", true);   //Apr 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 13].PutValue("May", true);   //May 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 14].PutValue("Jun", true);   //Jun 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 3].PutValue("Jul", true);   //Jul 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 4].PutValue("Aug", true);  //Aug 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 5].PutValue("Sep", true);  //Sep 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 6].PutValue("Oct", true);  //Oct 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 7].PutValue("Nov", true);  //Nov 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 8].PutValue("Dec", true);  //Dec 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2                 
                    newCells[8, 9].PutValue("Jan", true);   //Jan 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 10].PutValue("Feb", true);   //Feb
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 11].PutValue("Mar", true);   //Mac 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 12].PutValue("Apr", true);   //Apr 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 13].PutValue("May", true);   //May 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 14].PutValue("Jun", true);   //Jun 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 3].PutValue("Jul", true);   //Jul 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 4].PutValue("Aug", true);  //Aug 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 5].PutValue("Sep", true);  //Sep 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 6].PutValue("Oct", true);  //Oct 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 7].PutValue("Nov", true);  //Nov 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 8].PutValue("Dec", true);  //Dec 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // Period 8: Aug in column 3, Dec in 7, and Jan to Jul in 8 to 14.
                case 8:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 8].PutValue("Jan", true);   //Jan 
                    // AMOUNT1 to AMOUNT7 fill columns 8 to 14, and AMOUNT8 to AMOUNT12 fill
                    // columns 3 to 7.
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 9].PutValue("Feb", true);   //Feb
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 10].PutValue("Mar", true);   //Mac 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 11].PutValue("Apr", true);   //Apr 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 12].PutValue("May", true);   //May 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 13].PutValue("Jun", true);   //Jun 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 14].PutValue("Jul", true);   //Jul 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 3].PutValue("Aug", true);  //Aug 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 4].PutValue("Sep", true);  //Sep 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 5].PutValue("Oct", true);  //Oct 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 6].PutValue("Nov", true);  //Nov 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 7].PutValue("Dec", true);  //Dec 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 8].PutValue("Jan", true);   //Jan 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 9].PutValue("Feb", true);   //Feb
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 10].PutValue("Mar", true);   //Mac 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 11].PutValue("Apr", true);   //Apr 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 12].PutValue("May", true);   //May 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 13].PutValue("Jun", true);   //Jun 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 14].PutValue("Jul", true);   //Jul 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 3].PutValue("Aug", true);  //Aug 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 4].PutValue("Sep", true);  //Sep 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 5].PutValue("Oct", true);  //Oct 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 6].PutValue("Nov", true);  //Nov 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount

                    // Dec sits in column 7, directly left of Jan in column 8; that boundary is
                    // where period 8 wraps from the end of the year to its start.
                    newCells[8, 7].PutValue("Dec", true);  //Dec 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // Period 9: Sep in column 3, Dec in 6, and Jan to Aug in 7 to 14.
                case 9:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 7].PutValue("Jan", true);   //Jan 
                    // By the formula, Jan = 3 + (1 − 9 + 12) mod 12 = 7, so AMOUNT1 starts at
                    // column 7 and AMOUNT9 starts the row at column 3.
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 8].PutValue("Feb", true);   //Feb
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 9].PutValue("Mar", true);   //Mac 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 10].PutValue("Apr", true);   //Apr 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 11].PutValue("May", true);   //May 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 12].PutValue("Jun", true);   //Jun 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 13].PutValue("Jul", true);   //Jul 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 14].PutValue("Aug", true);  //Aug 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 3].PutValue("Sep", true);  //Sep 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 4].PutValue("Oct", true);  //Oct 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 5].PutValue("Nov", true);  //Nov 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 6].PutValue("Dec", true);  //Dec 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 7].PutValue("Jan", true);   //Jan 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 8].PutValue("Feb", true);   //Feb
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 9].PutValue("Mar", true);   //Mac 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 10].PutValue("Apr", true);   //Apr 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 11].PutValue("May", true);   //May 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 12].PutValue("Jun", true);   //Jun 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 13].PutValue("Jul", true);   //Jul 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 14].PutValue("Aug", true);  //Aug 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 3].PutValue("Sep", true);  //Sep 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 4].PutValue("Oct", true);  //Oct 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 5].PutValue("Nov", true);  //Nov 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 6].PutValue("Dec", true);  //Dec 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // Period 10: Oct in column 3, Nov in 4 and Dec in 5, then Jan to Sep in 6 to 14.
                case 10:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 6].PutValue("Jan", true);   //Jan 
                    // AMOUNT1 to AMOUNT9 fill columns 6 to 14, and AMOUNT10 to AMOUNT12 fill
                    // columns 3 to 5.
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 7].PutValue("Feb", true);   //Feb
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 8].PutValue("Mar", true);   //Mac 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 9].PutValue("Apr", true);   //Apr 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 10].PutValue("May", true);   //May 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 11].PutValue("Jun", true);   //Jun 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 12].PutValue("Jul", true);   //Jul 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 13].PutValue("Aug", true);  //Aug 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 14].PutValue("Sep", true);  //Sep 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 3].PutValue("Oct", true);  //Oct 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 4].PutValue("Nov", true);  //Nov 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 5].PutValue("Dec", true);  //Dec 
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 6].PutValue("Jan", true);   //Jan 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 7].PutValue("Feb", true);   //Feb
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 8].PutValue("Mar", true);   //Mac 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 9].PutValue("Apr", true);   //Apr 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 10].PutValue("May", true);   //May 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 11].PutValue("Jun", true);   //Jun 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 12].PutValue("Jul", true);   //Jul 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 13].PutValue("Aug", true);  //Aug 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 14].PutValue("Sep", true);  //Sep 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 3].PutValue("Oct", true);  //Oct 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 4].PutValue("Nov", true);  //Nov 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 5].PutValue("Dec", true);  //Dec 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;

                // Period 11: Nov in column 3, Dec in 4, and Jan to Oct in 5 to 14.
                case 11:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 5].PutValue("Jan", true);   //Jan 
                    // By the formula, Jan = 3 + (1 − 11 + 12) mod 12 = 5, so AMOUNT1 is in column
                    // 5 and only AMOUNT11 and AMOUNT12 come before it.
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 6].PutValue("Feb", true);   //Feb
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 7].PutValue("Mar", true);   //Mac 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 8].PutValue("Apr", true);   //Apr 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 9].PutValue("May", true);   //May 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 10].PutValue("Jun", true);   //Jun 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 11].PutValue("Jul", true);   //Jul 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 12].PutValue("Aug", true);  //Aug 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 13].PutValue("Sep", true);  //Sep 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 14].PutValue("Oct", true);  //Oct 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 3].PutValue("Nov", true);  //Nov 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 4].PutValue("Dec", true);  //Dec 
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 5].PutValue("Jan", true);   //Jan 
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 6].PutValue("Feb", true);   //Feb
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 7].PutValue("Mar", true);   //Mac 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 8].PutValue("Apr", true);   //Apr 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 9].PutValue("May", true);   //May 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 10].PutValue("Jun", true);   //Jun 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 11].PutValue("Jul", true);   //Jul 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 12].PutValue("Aug", true);  //Aug 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 13].PutValue("Sep", true);  //Sep 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 14].PutValue("Oct", true);  //Oct 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 3].PutValue("Nov", true);  //Nov 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 4].PutValue("Dec", true);  //Dec 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;

                // Period 12: Dec alone comes before the wrap, in column 3, and Jan to Nov fill
                // columns 4 to 14.
                case 12:
                    xlsWorkBook = new Workbook();
                    xlsWorkBook.Open(strFilePath);
                    xlsWorkSheets = xlsWorkBook.Worksheets;
                    xlsWorkSheet = xlsWorkSheets[0];
                    newCells = xlsWorkSheet.Cells;
                    //PAYTABLE
                    newCells[8, 4].PutValue("Jan", true);   //Jan 
                    // By the formula, Jan = 3 + (1 − 12 + 12) mod 12 = 4. AMOUNT12 is the last
                    // write of this block, at column 3.
                    newCells[10, 4].PutValue("<#PAYTABLE.AMOUNT1>", true);  //amount
                    newCells[8, 5].PutValue("Feb", true);   //Feb
                    newCells[10, 5].PutValue("<#PAYTABLE.AMOUNT2>", true);  //amount
                    newCells[8, 6].PutValue("Mar", true);   //Mac 
                    newCells[10, 6].PutValue("<#PAYTABLE.AMOUNT3>", true);  //amount
                    newCells[8, 7].PutValue("Apr", true);   //Apr 
                    newCells[10, 7].PutValue("<#PAYTABLE.AMOUNT4>", true);  //amount
                    newCells[8, 8].PutValue("May", true);   //May 
                    newCells[10, 8].PutValue("<#PAYTABLE.AMOUNT5>", true);  //amount
                    newCells[8, 9].PutValue("Jun", true);   //Jun 
                    newCells[10, 9].PutValue("<#PAYTABLE.AMOUNT6>", true);  //amount
                    newCells[8, 10].PutValue("Jul", true);   //Jul 
                    newCells[10, 10].PutValue("<#PAYTABLE.AMOUNT7>", true);  //amount
                    newCells[8, 11].PutValue("Aug", true);  //Aug 
                    newCells[10, 11].PutValue("<#PAYTABLE.AMOUNT8>", true);  //amount
                    newCells[8, 12].PutValue("Sep", true);  //Sep 
                    newCells[10, 12].PutValue("<#PAYTABLE.AMOUNT9>", true);  //amount
                    newCells[8, 13].PutValue("Oct", true);  //Oct 
                    newCells[10, 13].PutValue("<#PAYTABLE.AMOUNT10>", true);  //amount
                    newCells[8, 14].PutValue("Nov", true);  //Nov 
                    newCells[10, 14].PutValue("<#PAYTABLE.AMOUNT11>", true);  //amount
                    newCells[8, 3].PutValue("Dec", true);  //Dec 
                    newCells[10, 3].PutValue("<#PAYTABLE.AMOUNT12>", true);  //amount

                    //PAYTABLE 2
                    newCells[8, 4].PutValue("Jan", true);   //Jan 
                    newCells[13, 4].PutValue("<#PAYTABLE2.AMOUNT1>", true);  //amount
                    newCells[8, 5].PutValue("Feb", true);   //Feb
                    newCells[13, 5].PutValue("<#PAYTABLE2.AMOUNT2>", true);  //amount
                    newCells[8, 6].PutValue("Mar", true);   //Mac 
                    newCells[13, 6].PutValue("<#PAYTABLE2.AMOUNT3>", true);  //amount
                    newCells[8, 7].PutValue("Apr", true);   //Apr 
                    newCells[13, 7].PutValue("<#PAYTABLE2.AMOUNT4>", true);  //amount
                    newCells[8, 8].PutValue("May", true);   //May 
                    newCells[13, 8].PutValue("<#PAYTABLE2.AMOUNT5>", true);  //amount
                    newCells[8, 9].PutValue("Jun", true);   //Jun 
                    newCells[13, 9].PutValue("<#PAYTABLE2.AMOUNT6>", true);  //amount
                    newCells[8, 10].PutValue("Jul", true);   //Jul 
                    newCells[13, 10].PutValue("<#PAYTABLE2.AMOUNT7>", true);  //amount
                    newCells[8, 11].PutValue("Aug", true);  //Aug 
                    newCells[13, 11].PutValue("<#PAYTABLE2.AMOUNT8>", true);  //amount
                    newCells[8, 12].PutValue("Sep", true);  //Sep 
                    newCells[13, 12].PutValue("<#PAYTABLE2.AMOUNT9>", true);  //amount
                    newCells[8, 13].PutValue("Oct", true);  //Oct 
                    newCells[13, 13].PutValue("<#PAYTABLE2.AMOUNT10>", true);  //amount
                    newCells[8, 14].PutValue("Nov", true);  //Nov 
                    newCells[13, 14].PutValue("<#PAYTABLE2.AMOUNT11>", true);  //amount
                    newCells[8, 3].PutValue("Dec", true);  //Dec 
                    newCells[13, 3].PutValue("<#PAYTABLE2.AMOUNT12>", true);  //amount
                    break;
                // A period outside 1 to 12 writes nothing here, so the sheet keeps whatever labels
                // and tokens the previous save left in the file. It still goes through the
                // formatting, row sizing and save below, using the workbook opened at the top.
                default:
                    break;
            }
            // Sets font size 7 on all 24 token cells in rows 10 and 13, columns 3 to 14, whichever
            // branch ran. The columns are fixed rather than derived from the period, because every
            // layout fills the same twelve columns.
            newCells[10, 3].Style.Font.Size = 7;
            newCells[10, 4].Style.Font.Size = 7;
            newCells[10, 5].Style.Font.Size = 7;
            newCells[10, 6].Style.Font.Size = 7;
            newCells[10, 7].Style.Font.Size = 7;
            newCells[10, 8].Style.Font.Size = 7;
            newCells[10, 9].Style.Font.Size = 7;
            newCells[10, 10].Style.Font.Size = 7;
            newCells[10, 11].Style.Font.Size = 7;
            newCells[10, 12].Style.Font.Size = 7;
            newCells[10, 13].Style.Font.Size = 7;
            newCells[10, 14].Style.Font.Size = 7;
            // The second token row, holding the PAYTABLE2 tokens, gets the same size 7 font as row
            // 10.
            newCells[13, 3].Style.Font.Size = 7;
            newCells[13, 4].Style.Font.Size = 7;
            newCells[13, 5].Style.Font.Size = 7;
            newCells[13, 6].Style.Font.Size = 7;
            newCells[13, 7].Style.Font.Size = 7;
            newCells[13, 8].Style.Font.Size = 7;
            newCells[13, 9].Style.Font.Size = 7;
            newCells[13, 10].Style.Font.Size = 7;
            newCells[13, 11].Style.Font.Size = 7;
            newCells[13, 12].Style.Font.Size = 7;
            newCells[13, 13].Style.Font.Size = 7;
            newCells[13, 14].Style.Font.Size = 7;

            // Rows 9, 11 and 12 (spreadsheet rows 10, 12 and 13) lie between the label row and the
            // two token rows. Setting them to height 2 collapses them to thin gaps. The heights of
            // rows 8, 10 and 13 stay as the template has them.
            newCells.SetRowHeight(9, 2);
            // Rows 11 and 12 both sit between the PAYTABLE row 10 and the PAYTABLE2 row 13, so
            // both are shrunk. Only row 9 separates the labels from row 10.
            newCells.SetRowHeight(11, 2);
            newCells.SetRowHeight(12, 2);

            // Writes the edited workbook over the template path it was read from, so the next call
            // opens this output. Each period from 1 to 12 rewrites all 36 cells it uses (12 labels
            // and 24 tokens) in columns 3 to 14, so a new layout fully replaces the previous one.
            // Every request goes through this same physical file.
            xlsWorkBook.Save(strFilePath);

            // Called with the name Excel only after Save has returned. If any earlier step throws,
            // this call is skipped.
            KillProcess("Excel");

            // Returns the relative path set above, not the physical strFilePath, so the caller
            // gets the same string for every period.
            return Filename;
        }
    }
}
