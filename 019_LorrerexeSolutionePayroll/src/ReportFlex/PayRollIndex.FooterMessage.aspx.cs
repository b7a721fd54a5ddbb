/*
 * Writes a wrapped footer message into one merged row near the bottom of a payroll index workbook
 * that has already been filled. The target row is found by subtracting a fixed offset from the
 * sheet's row count. The offset and the merged width depend on the session's report format and
 * type, the country, which of the two group-by strings are set, and for some layouts the
 * group-by-2 checkbox. A first block runs for every country but Singapore, and a second,
 * independent chain keyed on the single-column setting and the format runs afterwards, so one call
 * can write the message into two rows. Row heights are autofitted at the end.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.Render;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayRollIndex : EPayrollBasePage
    {
        #region Footer

        /// <summary>
        /// Call this only after the report body is in xls, because each footer row is counted back
        /// from xls.RowCount; with fewer rows than the offset, the target would fall above row 1.
        /// The method returns nothing and changes xls in place by merging cells, setting one value
        /// per written footer and adjusting row heights. Every merge starts at column 1, and the
        /// text always goes into column 1 of the merged row. The rows and columns are 1-based, as
        /// in FlexCel.
        /// </summary>
        private void GetFooterMessageStyle(ExcelFile xls)
        {
            // Starts from the visible format of the cell at row 1, column 3, so the footer keeps
            // that cell's font and look. Only wrapping and alignment are changed below.
            TFlxFormat FooterMsgStyle = xls.GetCellVisibleFormatDef(1, 3);
            // Wrapping lets a long message break inside the merged range rather than spill past
            // it. Top-left alignment keeps the first line at the start of the range when the row
            // grows taller.
            FooterMsgStyle.WrapText = true;
            FooterMsgStyle.HAlignment = THFlxAlignment.left;
            FooterMsgStyle.VAlignment = TVFlxAlignment.top;

            Int32 RowCount = 0;

            // The row count is read once, before anything is written, so each offset below counts
            // from the last row of the report body. For example, with 200 rows an offset of 7
            // targets row 193.
            RowCount = xls.RowCount;

            // This block is skipped only when Country equals "SINGAPORE" exactly. It is not an
            // else of the chain that follows, so for other countries both may write the message,
            // each into its own row.
            if (EPayrollSession.Country != "SINGAPORE")
            {
                // ReportFormat and ReportType are read from the session with ToString() and no
                // trimming in this block, so a value with surrounding spaces matches none of these
                // branches. A missing session key throws a NullReferenceException here.
                if (Session["ReportFormat"].ToString() == "L")
                {
                    // Malaysia is excluded from the landscape handling of this block, so for a
                    // Malaysian landscape report only the later chain can place the message.
                    // Malaysia is still handled in the P2 and other-format branches further down.
                    if (EPayrollSession.Country != "MALAYSIA")
                    {
                        // "D" gets the offsets below. Any other ReportType value falls to the else
                        // branch, which uses its own set.
                        if (Session["ReportType"].ToString() == "D")
                        {
                            // Three grouping cases are told apart: both strings empty, both set,
                            // or exactly one set (the last else). With no grouping and 200 rows,
                            // columns 1 to 16 of row 193 are merged.
                            if (strGroupBy1 == "" && strGroupBy2 == "")
                            {
                                // Merging 16 columns gives the wrapped text the width of the
                                // landscape layout. With RowCount 200 this is the range A193:P193.
                                xls.MergeCells(RowCount - 7, 1, RowCount - 7, 16);
                                // A fixed height of 16 is set first. The autofit call right after
                                // it, and the one at the end of the method, recompute row heights
                                // for the wrapped text.
                                xls.SetRowHeight(RowCount - 7, 16);
                                // AddFormat registers the adjusted style in the workbook and
                                // returns its index, which SetCellValue applies to the merged
                                // cell. ADDFooterMessage supplies the text.
                                xls.SetCellValue(RowCount - 7, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                // The third argument is a scale factor applied to the autofitted
                                // heights; 1.2 makes rows about a fifth taller than measured,
                                // which leaves room around wrapped lines.
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else if ((strGroupBy1 != "") && (strGroupBy2 != ""))
                            {
                                // With both group-by values set, Indonesia places the footer 20
                                // rows above the end and every other country only 3. For example,
                                // 200 rows gives row 180 for Indonesia and row 197 for the others.
                                if (EPayrollSession.Country == "INDONESIA")
                                {
                                    xls.MergeCells(RowCount - 20, 1, RowCount - 20, 16);
                                    xls.SetRowHeight(RowCount - 20, 16);
                                    xls.SetCellValue(RowCount - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                }
                                else
                                {
                                    xls.MergeCells(RowCount - 3, 1, RowCount - 3, 16);
                                    xls.SetRowHeight(RowCount - 3, 16);
                                    xls.SetCellValue(RowCount - 3, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                }
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else
                            {
                                // Exactly one group-by value is set here. This case uses offset 4,
                                // so with 200 rows the footer goes into row 196.
                                xls.MergeCells(RowCount - 4, 1, RowCount - 4, 16);
                                xls.SetRowHeight(RowCount - 4, 16);
                                xls.SetCellValue(RowCount - 4, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                        }
                        else
                        {
                            // For a report type other than "D", the no-grouping and one-grouping
                            // cases share offset 14, and the both-set case uses 9.
                            if (strGroupBy1 == "" && strGroupBy2 == "")
                            {
                                xls.MergeCells(RowCount - 14, 1, RowCount - 14, 16);
                                xls.SetRowHeight(RowCount - 14, 16);
                                xls.SetCellValue(RowCount - 14, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else if ((strGroupBy1 != "") && (strGroupBy2 != ""))
                            {
                                // Both grouping levels set: the message goes 9 rows above the end,
                                // merged over 16 columns, so 200 rows gives A191:P191.
                                xls.MergeCells(RowCount - 9, 1, xls.RowCount - 9, 16);
                                xls.SetRowHeight(RowCount - 9, 16);
                                xls.SetCellValue(RowCount - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else
                            {
                                // Same offset as the no-grouping case above, so a report with
                                // exactly one grouping level gets its footer 14 rows from the
                                // bottom, for example row 186 of 200.
                                xls.MergeCells(RowCount - 14, 1, RowCount - 14, 16);
                                xls.SetRowHeight(RowCount - 14, 16);
                                xls.SetCellValue(RowCount - 14, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                        }
                    }
                }
                else if (Session["ReportFormat"].ToString() == "P2")
                {
                    // In the P2 format the footer is merged across 54 columns. The split is
                    // two-way: both group-by values set, or anything else, which includes both
                    // empty and exactly one set.
                    if (Session["ReportType"].ToString() == "D")
                    {
                        if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        {
                            // With both levels set and 200 rows, the footer goes into row 192,
                            // spanning columns 1 to 54.
                            xls.MergeCells(RowCount - 8, 1, RowCount - 8, 54);
                            xls.SetRowHeight(RowCount - 8, 16);
                            xls.SetCellValue(RowCount - 8, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                        }
                        else
                        {
                            // Covers the no-grouping and one-grouping cases for type D: offset 9,
                            // so 200 rows gives row 191.
                            xls.MergeCells(RowCount - 9, 1, RowCount - 9, 54);
                            xls.SetRowHeight(RowCount - 9, 16);
                            xls.SetCellValue(RowCount - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                        }
                    }

                    // This is a separate if rather than an else. A ReportType other than "D" or
                    // "S" therefore writes nothing in the P2 branch.
                    if (Session["ReportType"].ToString() == "S")
                    {
                        if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        {
                            // A summary with both levels set goes 7 rows up. Without both, it goes
                            // 12 rows up, for example row 188 of 200.
                            xls.MergeCells(RowCount - 7, 1, RowCount - 7, 54);
                            xls.SetRowHeight(RowCount - 7, 16);
                            xls.SetCellValue(RowCount - 7, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                        }
                        else
                        {
                            xls.MergeCells(RowCount - 12, 1, RowCount - 12, 54);
                            xls.SetRowHeight(RowCount - 12, 16);
                            xls.SetCellValue(RowCount - 12, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                        }
                    }

                }
                else
                {
                    // Covers every format other than "L" and "P2", such as "P" or "L2". Widths
                    // here depend on country: 57 or 58 columns for the Singapore checks, and 83,
                    // 93, 126 or 131 for the others.
                    if (Session["ReportType"].ToString() == "S")
                    {
                        if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        {
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                // Singapore width of 58 columns, used with both group-by values
                                // set.
                                xls.MergeCells(RowCount - 8, 1, RowCount - 8, 58);
                                xls.SetRowHeight(RowCount - 8, 16);
                                xls.SetCellValue(RowCount - 8, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else
                            {
                                // The summary report with both levels set spans 126 columns, 8
                                // rows from the bottom. With 200 rows that is row 192.
                                xls.MergeCells(RowCount - 8, 1, RowCount - 8, 126);
                                xls.SetRowHeight(RowCount - 8, 16);
                                xls.SetCellValue(RowCount - 8, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }

                        }
                        else
                        {
                            // Summary without both levels set: the Singapore check uses offset 12
                            // and width 57. Other countries use offset 11 and width 83.
                            if (EPayrollSession.Country == "SINGAPORE")
                            {
                                xls.MergeCells(RowCount - 12, 1, RowCount - 12, 57);
                                xls.SetRowHeight(RowCount - 12, 16);
                                xls.SetCellValue(RowCount - 12, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));

                            }
                            else
                            {
                                // 11 rows up and 83 columns wide. With 200 rows the footer lands
                                // in row 189.
                                xls.MergeCells(RowCount - 11, 1, RowCount - 11, 83);
                                xls.SetRowHeight(RowCount - 11, 16);
                                xls.SetCellValue(RowCount - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }

                        }
                    }
                    else
                    {
                        // Detailed or other non-summary types with both levels set: Indonesia uses
                        // width 93, Malaysia 131, and other countries 58. Indonesia uses offset
                        // 11, the others 9.
                        if (strGroupBy1 != string.Empty && strGroupBy2 != string.Empty)
                        {
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                xls.MergeCells(RowCount - 11, 1, RowCount - 11, 93);
                                xls.SetRowHeight(RowCount - 11, 16);
                                xls.SetCellValue(RowCount - 11, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else if (EPayrollSession.Country == "MALAYSIA")
                            {
                                // Malaysia's widest merge, 131 columns, 9 rows from the end. Row
                                // 191 of 200.
                                xls.MergeCells(RowCount - 9, 1, RowCount - 9, 131);
                                xls.SetRowHeight(RowCount - 9, 16);
                                xls.SetCellValue(RowCount - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else
                            {
                                xls.MergeCells(RowCount - 9, 1, RowCount - 9, 58);
                                xls.SetRowHeight(RowCount - 9, 16);
                                xls.SetCellValue(RowCount - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                        }
                        else
                        {
                            // Without both levels set, Indonesia uses offset 12 and width 93,
                            // Malaysia offset 10 and width 83, and other countries offset 9 and
                            // width 57.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                xls.MergeCells(RowCount - 12, 1, RowCount - 12, 93);
                                xls.SetRowHeight(RowCount - 12, 16);
                                xls.SetCellValue(RowCount - 12, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else if (EPayrollSession.Country == "MALAYSIA")
                            {
                                xls.MergeCells(RowCount - 10, 1, RowCount - 10, 83);
                                xls.SetRowHeight(RowCount - 10, 16);
                                xls.SetCellValue(RowCount - 10, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                            else
                            {
                                xls.MergeCells(RowCount - 9, 1, RowCount - 9, 57);
                                xls.SetRowHeight(RowCount - 9, 16);
                                xls.SetCellValue(RowCount - 9, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                            }
                        }
                    }
                }
            }

            // The second chain starts here and runs whatever the first block did. The
            // single-column setting must be exactly "1". Otherwise the format checks further down
            // choose the layout.
            if (EPayrollSession.PayrollReport_SingleColumn == "1")
            {
                // Unlike the first block, this chain trims ReportFormat and ReportType before
                // comparing, so stored values with trailing spaces still match.
                if (Session["ReportFormat"].ToString().Trim() == "P")
                {

                    // In single-column portrait, Malaysia and Indonesia have empty branches, so
                    // this chain writes no footer for them. Other countries get a 12-column merge
                    // with no autofit inside the branch; the final call at the end of the method
                    // does that.
                    if (Session["ReportType"].ToString().Trim() == "D")
                    {
                        if (strGroupBy1 != "" && strGroupBy2 != "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // Both group-by values set for a detailed single-column portrait
                                // report: 24 rows from the bottom. With 200 rows that is
                                // A176:L176.
                                xls.MergeCells(RowCount - 24, 1, RowCount - 24, 12);
                                xls.SetRowHeight(RowCount - 24, 16);
                                xls.SetCellValue(RowCount - 24, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // One or no grouping level: offset 25, one row higher than the
                                // both-set case. Row 175 of 200.
                                xls.MergeCells(RowCount - 25, 1, RowCount - 25, 12);
                                xls.SetRowHeight(RowCount - 25, 16);
                                xls.SetCellValue(RowCount - 25, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                    else
                    {
                        if (strGroupBy1 != "" && strGroupBy2 != "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {


                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {

                            }
                            else
                            {
                                // When the group-by-2 checkbox is checked the footer sits 16 rows
                                // from the end, and when it is not checked, 24 rows. With 200 rows
                                // these are rows 184 and 176.
                                if (chkgroupby2AllowShow.Checked)
                                {
                                    xls.MergeCells(RowCount - 16, 1, RowCount - 16, 12);
                                    xls.SetRowHeight(RowCount - 16, 16);
                                    xls.SetCellValue(RowCount - 16, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                }
                                else
                                {
                                    xls.MergeCells(RowCount - 24, 1, RowCount - 24, 12);
                                    xls.SetRowHeight(RowCount - 24, 16);
                                    xls.SetCellValue(RowCount - 24, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                }
                            }
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // Non-detailed report without both levels set uses the largest
                                // portrait offset, 28, giving row 172 of 200.
                                xls.MergeCells(RowCount - 28, 1, RowCount - 28, 12);
                                xls.SetRowHeight(RowCount - 28, 16);
                                xls.SetCellValue(RowCount - 28, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                }
                else if (Session["ReportFormat"].ToString().Trim() == "P2")
                {

                    // Single-column P2 merges 11 columns. Offsets are 17 or 22 for type "D" and
                    // 13, 21 or 26 otherwise, and Malaysia and Indonesia are again left without a
                    // footer from this chain.
                    if (Session["ReportType"].ToString().Trim() == "D")
                    {
                        if (strGroupBy1 != "" && strGroupBy2 != "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // Both levels set, detailed: 17 rows up, so with 200 rows the
                                // range is A183:K183.
                                xls.MergeCells(RowCount - 17, 1, RowCount - 17, 11);
                                xls.SetRowHeight(RowCount - 17, 16);
                                xls.SetCellValue(RowCount - 17, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // One or no grouping level, detailed: 22 rows up, row 178 of 200.
                                xls.MergeCells(RowCount - 22, 1, RowCount - 22, 11);
                                xls.SetRowHeight(RowCount - 22, 16);
                                xls.SetCellValue(RowCount - 22, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                    else
                    {
                        if (strGroupBy1 != "" && strGroupBy2 != "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // The checkbox moves the footer from 21 rows up to 13 rows up.
                                // With 200 rows, checked gives row 187 and unchecked gives row
                                // 179.
                                if (chkgroupby2AllowShow.Checked)
                                {
                                    xls.MergeCells(RowCount - 13, 1, RowCount - 13, 11);
                                    xls.SetRowHeight(RowCount - 13, 16);
                                    xls.SetCellValue(RowCount - 13, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                }
                                else
                                {
                                    xls.MergeCells(RowCount - 21, 1, RowCount - 21, 11);
                                    xls.SetRowHeight(RowCount - 21, 16);
                                    xls.SetCellValue(RowCount - 21, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                                }
                            }
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // Non-detailed without both levels: 26 rows up, row 174 of 200.
                                xls.MergeCells(RowCount - 26, 1, RowCount - 26, 11);
                                xls.SetRowHeight(RowCount - 26, 16);
                                xls.SetCellValue(RowCount - 26, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                }
                else if (Session["ReportFormat"].ToString().Trim() == "L")
                {
                    // Single-column landscape is the only part of this chain that writes for
                    // Malaysia. Malaysia merges 18 columns and other countries 16, while
                    // Indonesia's branches stay empty.
                    if (Session["ReportType"].ToString().Trim() == "D")
                    {
                        // For type "D", Malaysia uses offsets 18, 22 and 19 for both set, none set
                        // and one set. Other countries use 14, 21 and 19.
                        if (strGroupBy1 != "" && strGroupBy2 != "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                // Malaysia, both levels set: 18 rows up across 18 columns,
                                // A182:R182 for 200 rows.
                                xls.MergeCells(RowCount - 18, 1, RowCount - 18, 18);
                                xls.SetRowHeight(RowCount - 18, 16);
                                xls.SetCellValue(RowCount - 18, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                xls.MergeCells(RowCount - 14, 1, RowCount - 14, 16);
                                xls.SetRowHeight(RowCount - 14, 16);
                                xls.SetCellValue(RowCount - 14, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                        else if (strGroupBy1 == "" && strGroupBy2 == "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                xls.MergeCells(RowCount - 22, 1, RowCount - 22, 18);
                                xls.SetRowHeight(RowCount - 22, 16);
                                xls.SetCellValue(RowCount - 22, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // No grouping, non-Malaysian detailed landscape: 21 rows up, so
                                // row 179 of 200.
                                xls.MergeCells(RowCount - 21, 1, RowCount - 21, 16);
                                xls.SetRowHeight(RowCount - 21, 16);
                                xls.SetCellValue(RowCount - 21, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                xls.MergeCells(RowCount - 19, 1, RowCount - 19, 18);
                                xls.SetRowHeight(RowCount - 19, 16);
                                xls.SetCellValue(RowCount - 19, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            { }
                            else
                            {
                                // Exactly one group-by value set: both Malaysia and the other
                                // countries use offset 19 and differ only in width.
                                xls.MergeCells(RowCount - 19, 1, RowCount - 19, 16);
                                xls.SetRowHeight(RowCount - 19, 16);
                                xls.SetCellValue(RowCount - 19, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                    else
                    {
                        // For non-detailed landscape, Malaysia uses 21 for both set and 27
                        // otherwise. Other countries use 20 for both set and 25 otherwise.
                        if (strGroupBy1 != "" && strGroupBy2 != "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                xls.MergeCells(RowCount - 21, 1, RowCount - 21, 18);
                                xls.SetRowHeight(RowCount - 21, 16);
                                xls.SetCellValue(RowCount - 21, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                xls.MergeCells(RowCount - 20, 1, RowCount - 20, 16);
                                xls.SetRowHeight(RowCount - 20, 16);
                                xls.SetCellValue(RowCount - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                        else if (strGroupBy1 == "" && strGroupBy2 == "")
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                // With 200 rows, the Malaysian no-grouping footer lands in row
                                // 173, across columns 1 to 18.
                                xls.MergeCells(RowCount - 27, 1, RowCount - 27, 18);
                                xls.SetRowHeight(RowCount - 27, 16);
                                xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else if (EPayrollSession.Country == "INDONESIA")
                            {
                            }
                            else
                            {
                                // Non-Malaysian no-grouping footer, 25 rows up: row 175 of 200
                                // across 16 columns.
                                xls.MergeCells(RowCount - 25, 1, RowCount - 25, 16);
                                xls.SetRowHeight(RowCount - 25, 16);
                                xls.SetCellValue(RowCount - 25, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                        else
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                xls.MergeCells(RowCount - 27, 1, RowCount - 27, 18);
                                xls.SetRowHeight(RowCount - 27, 16);
                                xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else if (EPayrollSession.Country == "INDONESIA") { }
                            else
                            {
                                // The one-grouping case uses the same offset as no grouping, 25
                                // here and 27 for Malaysia, so only the both-set case differs.
                                xls.MergeCells(RowCount - 25, 1, RowCount - 25, 16);
                                xls.SetRowHeight(RowCount - 25, 16);
                                xls.SetCellValue(RowCount - 25, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                }
            }
            else if (Session["ReportFormat"].ToString().Trim() == "L")
            {
                // Reached when the single-column setting is not "1". The landscape offsets and
                // widths below repeat those of the single-column landscape branch exactly.
                if (Session["ReportType"].ToString().Trim() == "D")
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            // Malaysia, detailed, both levels set: row 182 of 200, columns 1 to
                            // 18.
                            xls.MergeCells(RowCount - 18, 1, RowCount - 18, 18);
                            xls.SetRowHeight(RowCount - 18, 16);
                            xls.SetCellValue(RowCount - 18, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            xls.MergeCells(RowCount - 14, 1, RowCount - 14, 16);
                            xls.SetRowHeight(RowCount - 14, 16);
                            xls.SetCellValue(RowCount - 14, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                    else if (strGroupBy1 == "" && strGroupBy2 == "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            xls.MergeCells(RowCount - 22, 1, RowCount - 22, 18);
                            xls.SetRowHeight(RowCount - 22, 16);
                            xls.SetCellValue(RowCount - 22, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // Other countries, detailed, no grouping: 21 rows up, row 179 of 200.
                            xls.MergeCells(RowCount - 21, 1, RowCount - 21, 16);
                            xls.SetRowHeight(RowCount - 21, 16);
                            xls.SetCellValue(RowCount - 21, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            xls.MergeCells(RowCount - 19, 1, RowCount - 19, 18);
                            xls.SetRowHeight(RowCount - 19, 16);
                            xls.SetCellValue(RowCount - 19, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        { }
                        else
                        {
                            // Exactly one level set: offset 19 for all non-Indonesian countries,
                            // with width 16 here.
                            xls.MergeCells(RowCount - 19, 1, RowCount - 19, 16);
                            xls.SetRowHeight(RowCount - 19, 16);
                            xls.SetCellValue(RowCount - 19, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                }
                else
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            // Summary with both levels set: Malaysia 21 rows up, others 20 rows
                            // up.
                            xls.MergeCells(RowCount - 21, 1, RowCount - 21, 18);
                            xls.SetRowHeight(RowCount - 21, 16);
                            xls.SetCellValue(RowCount - 21, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            xls.MergeCells(RowCount - 20, 1, RowCount - 20, 16);
                            xls.SetRowHeight(RowCount - 20, 16);
                            xls.SetCellValue(RowCount - 20, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                    else if (strGroupBy1 == "" && strGroupBy2 == "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            xls.MergeCells(RowCount - 27, 1, RowCount - 27, 18);
                            xls.SetRowHeight(RowCount - 27, 16);
                            xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // No grouping, non-detailed: 25 rows up, row 175 of 200.
                            xls.MergeCells(RowCount - 25, 1, RowCount - 25, 16);
                            xls.SetRowHeight(RowCount - 25, 16);
                            xls.SetCellValue(RowCount - 25, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            xls.MergeCells(RowCount - 27, 1, RowCount - 27, 18);
                            xls.SetRowHeight(RowCount - 27, 16);
                            xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                        else if (EPayrollSession.Country == "INDONESIA") { }
                        else
                        {
                            // One level set shares the no-grouping offsets, 27 for Malaysia and 25
                            // for others.
                            xls.MergeCells(RowCount - 25, 1, RowCount - 25, 16);
                            xls.SetRowHeight(RowCount - 25, 16);
                            xls.SetCellValue(RowCount - 25, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                }
            }
            else if (Session["ReportFormat"].ToString().Trim() == "P2")
            {

                // Non-single-column P2 uses the single-column P2 offsets but widens the merge to
                // 22 columns, except in the checked-checkbox case below.
                if (Session["ReportType"].ToString().Trim() == "D")
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // Both levels set, detailed: row 183 of 200, columns 1 to 22.
                            xls.MergeCells(RowCount - 17, 1, RowCount - 17, 22);
                            xls.SetRowHeight(RowCount - 17, 16);
                            xls.SetCellValue(RowCount - 17, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // One or no grouping level, detailed: 22 rows up across 22 columns.
                            xls.MergeCells(RowCount - 22, 1, RowCount - 22, 22);
                            xls.SetRowHeight(RowCount - 22, 16);
                            xls.SetCellValue(RowCount - 22, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                }
                else
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // With the checkbox checked, the merge spans 11 columns and sits 13
                            // rows from the end. Unchecked, it spans 22 columns 21 rows from the
                            // end. With 200 rows these are rows 187 and 179.
                            if (chkgroupby2AllowShow.Checked)
                            {
                                xls.MergeCells(RowCount - 13, 1, RowCount - 13, 11);
                                xls.SetRowHeight(RowCount - 13, 16);
                                xls.SetCellValue(RowCount - 13, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else
                            {
                                xls.MergeCells(RowCount - 21, 1, RowCount - 21, 22);
                                xls.SetRowHeight(RowCount - 21, 16);
                                xls.SetCellValue(RowCount - 21, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // Non-detailed without both levels: 26 rows up, row 174 of 200.
                            xls.MergeCells(RowCount - 26, 1, RowCount - 26, 22);
                            xls.SetRowHeight(RowCount - 26, 16);
                            xls.SetCellValue(RowCount - 26, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                }
            }
            else if (Session["ReportFormat"].ToString() == "L2" && EPayrollSession.PayrollReport_Landscape2 == "1")
            {
                // Reached only when the format is "L2" and the Landscape2 setting is "1"; "L2"
                // with any other setting falls to the final else. Both branches here place the
                // footer 27 rows up when both group-by values are set or both are empty, and 26
                // rows up when exactly one is set.
                if (isMultiCurrency == true)
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        // With 200 rows, the footer fills A173:P173. This branch autofits with
                        // factor 1.2 immediately, and the method's final call then autofits again.
                        xls.MergeCells(RowCount - 27, 1, RowCount - 27, 16);
                        xls.SetRowHeight(RowCount - 27, 16);
                        xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                    }
                    else if (strGroupBy1 == "" && strGroupBy2 == "")
                    {
                        xls.MergeCells(RowCount - 27, 1, RowCount - 27, 16);
                        xls.SetRowHeight(RowCount - 27, 16);
                        xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                    }
                    else
                    {
                        // Exactly one grouping level moves the footer one row lower than the other
                        // cases, to row 174 of 200.
                        xls.MergeCells(RowCount - 26, 1, RowCount - 26, 16);
                        xls.SetRowHeight(RowCount - 26, 16);
                        xls.SetCellValue(RowCount - 26, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                    }
                }
                else
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        xls.MergeCells(RowCount - 27, 1, RowCount - 27, 16);
                        xls.SetRowHeight(RowCount - 27, 16);
                        xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                    }
                    else if (strGroupBy1 == "" && strGroupBy2 == "")
                    {
                        xls.MergeCells(RowCount - 27, 1, RowCount - 27, 16);
                        xls.SetRowHeight(RowCount - 27, 16);
                        xls.SetCellValue(RowCount - 27, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                    }
                    else
                    {
                        xls.MergeCells(RowCount - 26, 1, RowCount - 26, 16);
                        xls.SetRowHeight(RowCount - 26, 16);
                        xls.SetCellValue(RowCount - 26, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2"));
                    }
                }
            }
            else
            {
                // Catches "P" and any format not matched above, including "L2" without the
                // Landscape2 setting, using 24-column merges. Malaysia and Indonesia get no footer
                // from this chain here.
                if (Session["ReportType"].ToString().Trim() == "D")
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // Both levels set, detailed: row 176 of 200 across columns 1 to 24.
                            xls.MergeCells(RowCount - 24, 1, RowCount - 24, 24);
                            xls.SetRowHeight(RowCount - 24, 16);
                            xls.SetCellValue(RowCount - 24, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // One or no grouping level, detailed: 25 rows up, row 175 of 200.
                            xls.MergeCells(RowCount - 25, 1, RowCount - 25, 24);
                            xls.SetRowHeight(RowCount - 25, 16);
                            xls.SetCellValue(RowCount - 25, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                }
                else
                {
                    if (strGroupBy1 != "" && strGroupBy2 != "")
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // Checked checkbox gives offset 16, unchecked gives 24, both 24
                            // columns wide. With 200 rows these are rows 184 and 176.
                            if (chkgroupby2AllowShow.Checked)
                            {
                                xls.MergeCells(RowCount - 16, 1, RowCount - 16, 24);
                                xls.SetRowHeight(RowCount - 16, 16);
                                xls.SetCellValue(RowCount - 16, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                            else
                            {
                                xls.MergeCells(RowCount - 24, 1, RowCount - 24, 24);
                                xls.SetRowHeight(RowCount - 24, 16);
                                xls.SetCellValue(RowCount - 24, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                            }
                        }
                    }
                    else
                    {
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                        }
                        else if (EPayrollSession.Country == "INDONESIA")
                        {
                        }
                        else
                        {
                            // Non-detailed without both levels set: 28 rows up, row 172 of 200.
                            xls.MergeCells(RowCount - 28, 1, RowCount - 28, 24);
                            xls.SetRowHeight(RowCount - 28, 16);
                            xls.SetCellValue(RowCount - 28, 1, FooterMsg.ADDFooterMessage(), xls.AddFormat(FooterMsgStyle));
                        }
                    }
                }
            }

            // This last pass runs on every call, including calls where no branch wrote a footer. A
            // landscape summary autofits with factor 1, and every other combination with 1.2. That
            // value is parsed with the invariant culture, so "1.2" is read with a decimal point
            // whatever the thread culture.
            if (Session["ReportFormat"].ToString().Trim() == "L" && Session["ReportType"].ToString().Trim() == "S")
                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1"));
            else
                xls.AutofitRowsOnWorkbook(true, true, Single.Parse("1.2", System.Globalization.CultureInfo.InvariantCulture));
        }
        #endregion


    }
}
