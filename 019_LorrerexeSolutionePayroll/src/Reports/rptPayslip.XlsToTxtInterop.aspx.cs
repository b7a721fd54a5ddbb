/*
 * Converts a payslip spreadsheet into a fixed-layout text file through Excel automation. The sheet
 * is read as repeating 30-row blocks of twelve columns, one block per payslip. Each row's cells
 * are packed into a list and passed to GetFormattedString, with a tag chosen by the row's position
 * in the block. The text is written to a sibling .txt file. Reading stops at the first block whose
 * opening row has an empty first column.
 */
#region using section

using System;
using System.IO;
using System.Web.UI;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil.Controls;

#endregion

namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip : EPayrollBasePage
    {
        #region Page_Controls_Events
        
        /// <summary>
        /// Both files share the base name below and sit in the same folder, resolved against the
        /// current request's server path. The .xls is the input and the .txt is overwritten as
        /// output.
        /// </summary>
        private void XlsToTxt()
        {
            // Base name shared by the input workbook and the output text file.
            string sFileTxt = "Payslip";

             
           // Created before the try block so that the catch handler can reach the Excel instance
           // and call Quit on it.
           Microsoft.Office.Interop.Excel.Application appXcel = new Microsoft.Office.Interop.Excel.Application();
            try
            {
                // StreamWriter on a path creates the file or truncates an existing one. Output
                // from any earlier run is therefore replaced.
                using (StreamWriter swFiletxt = new StreamWriter(Context.Server.MapPath("../Upload/PaySlip/" + sFileTxt + ".txt")))
                {
                    string sExcelFile = Context.Server.MapPath("../Upload/PaySlip/" + sFileTxt + ".xls");

                    // One variable per column, 1 to 12, of the current row. All are refilled on
                    // every pass of the loop.
                    string sPaycode = string.Empty;
                    string sEmpName = string.Empty;
                    string sSection = string.Empty;
                    string sWorkLoc = string.Empty;
                    string sDesignation = string.Empty;
                    string sJoinDate = string.Empty;
                    string sMonth = string.Empty;
                    string sVertical = string.Empty;
                    string sType = string.Empty;
                    string sCategory = string.Empty;
                    string sLevel = string.Empty;
                    string sGrade = string.Empty;

                    string sLine = string.Empty;
                    // iSplVal is the block height, iCount the number of blocks finished so far,
                    // and iIndex the 1-based row inside the current block.
                    int iCount, iIndex, iSplVal;
                    // Opens the workbook read-only without updating links. The data is taken from
                    // whichever sheet is active when the file opens.
                    Microsoft.Office.Interop.Excel.Workbook wkbXcel = appXcel.Workbooks.Open(sExcelFile, 0, true, 5, "", "", true, XlPlatform.xlWindows, "\t", false, false, 0, true, 1, XlCorruptLoad.xlNormalLoad);
                    Microsoft.Office.Interop.Excel.Worksheet wksheet = (Microsoft.Office.Interop.Excel.Worksheet)wkbXcel.ActiveSheet;
                    {


                        try
                        {
                            // Thirty rows per payslip block. Row positions 1 to 30 inside the
                            // block decide the output layout below.
                            iSplVal = 30;
                            iCount = 0;
                            iIndex = 0;
                            List<string> listReportA = new List<string>();
                            // The loop has only one exit: the break taken when a block's first row
                            // has no paycode. A sheet with no such empty row keeps the loop going
                            // past the data.
                            while (true)
                            {
                                // Absolute sheet row is iIndex + iCount * 30. For example, the
                                // fifth row of the second block (iCount 1) is sheet row 35.
                                iIndex = iIndex + 1;
                                listReportA.Clear();
                                // Each column reads Value2 and turns null into an empty string, so
                                // blank cells give "" rather than failing. Non-null values are
                                // converted to text and trimmed.
                                sPaycode = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 1]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 1]).Value2.ToString().Trim() : "";
                                sEmpName = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 2]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 2]).Value2.ToString().Trim() : "";
                                sSection = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 3]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 3]).Value2.ToString().Trim() : "";
                                sWorkLoc = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 4]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 4]).Value2.ToString().Trim() : "";
                                sDesignation = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 5]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 5]).Value2.ToString().Trim() : "";
                                sJoinDate = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 6]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 6]).Value2.ToString().Trim() : "";
                                sMonth = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 7]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 7]).Value2.ToString().Trim() : "";
                                sVertical = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 8]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 8]).Value2.ToString().Trim() : "";
                                sType = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 9]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 9]).Value2.ToString().Trim() : "";
                                sCategory = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 10]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 10]).Value2.ToString().Trim() : "";
                                sLevel = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 11]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 11]).Value2.ToString().Trim() : "";
                                sGrade = ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 12]).Value2 != null ? ((Microsoft.Office.Interop.Excel.Range)wksheet.Cells[(iIndex + (iCount * iSplVal)), 12]).Value2.ToString().Trim() : "";




                                // The list order is fixed, paycode first and grade last.
                                // GetFormattedString receives the row in this column order.
                                listReportA.Add(sPaycode);
                                listReportA.Add(sEmpName);
                                listReportA.Add(sSection);
                                listReportA.Add(sWorkLoc);
                                listReportA.Add(sDesignation);
                                listReportA.Add(sJoinDate);
                                listReportA.Add(sMonth);
                                listReportA.Add(sVertical);
                                listReportA.Add(sType);
                                listReportA.Add(sCategory);
                                listReportA.Add(sLevel);
                                listReportA.Add(sGrade);

                                // The end of data is found only at a block boundary. An empty
                                // paycode on any other row is still formatted and written.
                                if (iIndex == 1 && sPaycode == "")
                                {
                                    break;
                                }

                                // Rows 1 to 3 of a block are written as HEADER lines. Row 1 is
                                // first preceded by three copies of the line built for the BLANK
                                // tag.
                                if (iIndex >= 1 && iIndex <= 3)
                                {
                                    if (iIndex == 1)
                                    {
                                        sLine = GetFormattedString("BLANK", listReportA);
                                        for (int i = 0; i <= 2; i++)
                                        {
                                            swFiletxt.WriteLine(sLine);
                                        }
                                    }
                                    sLine = GetFormattedString("HEADER", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }

                                // Rows 4, 19 and 28 produce one BLANK line each, whatever their
                                // cell contents.
                                switch (iIndex)
                                {
                                    case 4:
                                    case 19:
                                    case 28:
                                        sLine = GetFormattedString("BLANK", listReportA);
                                        swFiletxt.WriteLine(sLine);
                                        break;
                                }
                                // Rows 5 to 15 are the detail rows. Rows 16 and 18 fall through
                                // every check below and write nothing.
                                if (iIndex >= 5 && iIndex <= 15)
                                {
                                    sLine = GetFormattedString("DETAIL", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }
                                // Only row 17 of each block is treated as the subtotal line.
                                if (iIndex == 17)
                                {
                                    sLine = GetFormattedString("SUB TOTAL", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }
                                // Rows 20 to 25 are footer lines. Row 26 uses a separate FOOTER2
                                // layout.
                                if (iIndex >= 20 && iIndex <= 25)
                                {
                                    sLine = GetFormattedString("FOOTER", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }

                                if (iIndex == 26)
                                {
                                    sLine = GetFormattedString("FOOTER2", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }
                                // Row 27 is formatted with the MESSAGE tag.
                                if (iIndex == 27)
                                {
                                    sLine = GetFormattedString("MESSAGE", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }
                                // Row 29 is formatted with the COUPONDATE tag.
                                if (iIndex == 29)
                                {
                                    sLine = GetFormattedString("COUPONDATE", listReportA);
                                    swFiletxt.WriteLine(sLine);
                                }
                                // Row 30 closes the block. Its own cells are never written as
                                // content; they are only passed to the blank formatter.
                                if (iIndex == 30)
                                {
                                    iCount = iCount + 1;
                                    // Separators alternate between blocks. After block 1 iCount is
                                    // 1, which is odd, so three blank lines are written. After
                                    // block 2 iCount is 2, so the literal line BREAK is written.
                                    // Payslips are thus grouped in pairs between BREAK markers.
                                    if (iCount % 2 == 0)
                                    {
                                        swFiletxt.WriteLine("BREAK");
                                    }
                                    else
                                    {
                                        sLine = GetFormattedString("BLANK", listReportA);
                                        for (int i = 0; i <= 2; i++)
                                        {
                                            swFiletxt.WriteLine(sLine);
                                        }
                                    }
                                    // Resetting to 0 makes the next pass, after the increment at
                                    // the top of the loop, start the new block at row 1.
                                    iIndex = 0;
                                } 
                            }
                        }
                        finally
                        {
                            // Quit runs when the loop exits normally and also when reading or
                            // formatting throws. This ends the Excel instance started for this
                            // call.
                            appXcel.Quit();
                        }
                    }
                    // Flushes and closes the text file before leaving the using block. Disposal at
                    // the end of using would also close it.
                    swFiletxt.Close();
                }
            }
            catch (Exception ex)
            {
                string sMessage = ex.Message;
                appXcel.Quit();
                // A bare throw rethrows the original exception with its stack trace intact to the
                // caller.
                throw;
            }
        }
    }
    #endregion
}
