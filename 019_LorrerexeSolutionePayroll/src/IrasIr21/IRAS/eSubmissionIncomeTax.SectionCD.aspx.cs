/*
 * Builds the employee share-option sections of a fixed-position submission record. SectionC reads
 * the dt_CCSOP table and SectionD reads dt_DERIS, both from DbConn.dbDataSet, keeping only rows
 * for the current employee's EMP_NO in GRPID order. Each row becomes one slot of twelve positioned
 * fields appended to a StringBuilder, followed by six totals that split amounts by share type and
 * grant date. The ref counters s and e carry the write position from slot to slot and back to the
 * caller, so calls must be made in output order with s and e already placed. Each call also adds
 * its totals to instance fields (item50–item55, ERISitem19–ERISitem24, sum1–sum4), which keep
 * growing across calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Security.Cryptography;
using System.Net.Mail;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Emits up to two blocks of 15 slots for the employee in mainrow. The first 15 matching
        /// rows go to sb. When there are more than 15, the following rows go to sb1 with a second
        /// set of totals. Blocks with fewer rows are padded with blank slots, so a written block
        /// always has 15 slots and six totals. The tables must already be loaded into
        /// DbConn.dbDataSet before this is called.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_CCSOP"];
            // Copy followed by Clear leaves dtx with dt's columns but no rows, which ImportRow
            // needs so the imported values land in matching columns.
            DataTable dtx = dt.Copy();
            // The EMP_NO value is placed inside a quoted filter literal, so any single quote is
            // doubled to keep the expression valid. Sorting by GRPID decides which rows fill the
            // first block and which spill into the second.
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtx.Clear();

            int rowcount = 0;

            // Receives the rows after the fifteenth. While it stays empty, the second block
            // further down is skipped entirely.
            DataTable newdtx = dt.Copy();
            newdtx.Clear();

            // Example: 20 matching rows put rows 1–15 in dtx and rows 16–20 in newdtx. With 15
            // rows or fewer, every row goes to dtx. The second block also writes only 15 slots, so
            // a row past the thirtieth gets no slot.
            if (rows.Count() > 15)
            {
                foreach (DataRow row in rows)
                {
                    rowcount = rowcount + 1;

                    if (rowcount < 16)
                        dtx.ImportRow(row);
                    else
                        newdtx.ImportRow(row);
                }
            }
            else
            {
                foreach (DataRow row in rows)
                {
                    dtx.ImportRow(row);
                }
            }

            // Block totals. 50, 52 and 54 collect the option amount, the GROSS_NQTE amount and
            // their sum for non-ESOP rows and for ESOP rows granted on or after the cutoff. 51, 53
            // and 55 collect the same three amounts for ESOP rows granted before it.
            decimal item50 = 0;
            decimal item51 = 0;
            decimal item52 = 0;
            decimal item53 = 0;
            decimal item54 = 0;
            decimal item55 = 0;

            // The block always has exactly 15 slots, whatever dtx holds, which gives it a fixed
            // length in the output.
            for (int rowIndex = 0; rowIndex < 15; rowIndex++)
            {
                if (dtx.Rows.Count > rowIndex)
                    itemrow = dtx.Rows[rowIndex];
                else
                {
                    // A missing slot comes from a one-row table cloned from dtx's columns, holding
                    // empty text, DBNull dates and zero amounts. Its zero NUM_SHARE_ACQ blanks the
                    // text fields. Its empty SHARE_TYPE sends it to the non-ESOP branch, where it
                    // adds nothing to the totals.
                    DataTable dt1 = dtx.Clone();
                    dt1.Rows.Add();
                    itemrow = dt1.Rows[0];
                    dt1.Rows[0]["RCB_NO_DESC"] = "";
                    dt1.Rows[0]["COMPY_NAME_DESC"] = "";
                    dt1.Rows[0]["SHARE_TYPE"] = "";
                    dt1.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dt1.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dt1.Rows[0]["PRICE_SO"] = 0;
                    dt1.Rows[0]["MKT_VAL_SOG"] = 0;
                    dt1.Rows[0]["MKT_VAL_ESO"] = 0;
                    dt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dt1.Rows[0]["CSOP"] = 0;
                    dt1.Rows[0]["GROSS_NQTE"] = 0;
                    dt1.Rows[0]["GROSS_SOG"] = 0;
                }

                // At the start of every slot e equals s, so this blank fill opens the slot. The
                // bounds of fields 1 to 12 are then derived from s and e by getstartB/getendB.
                sb.Append(adt.SpaceFill(s, e, ""));
                // Reference, company and share type are written only when NUM_SHARE_ACQ is
                // non-zero. A row with zero shares still takes its slot, but these three fields
                // are blank.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                // Dates use the getstart/getend pair rather than the B variants. A DBNull date
                // turns into an empty string and is written as blanks; any other value is
                // formatted by GetDateTimeString.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // Each amount goes through CommonAdapter.Truncate with 2 digits before the two are
                // added, so temp0 is the sum of the reduced values. For example, 100.50 and -20.25
                // give a temp0 of 80.25.
                decimal temp = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                decimal temp1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                decimal temp0 = temp + temp1;

                // Price, market values and share count are written from the raw column text with 5
                // decimal places. The three amounts use 2 decimal places, and only fields 11 and
                // 12 pass IsSigned, so field 10 is written without that flag.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), temp.ToString(), 2, IsMandatory: true, IsNegative: IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), temp1.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), temp0.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));

                // The next slot begins one past the end of field 12. Resetting e to s makes the
                // next slot's offsets relative to its own start.
                s = getendB(e, 12) + 1;
                e = s;

                // ESOP rows are split by grant date, and every other share type goes to the
                // 50/52/54 side whatever its date. An ESOP row must carry a DATE_SOG value,
                // because Convert.ToDateTime throws on DBNull.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item50 += temp;
                        item52 += temp1;
                        item54 += temp0;
                    }
                    else
                    {
                        item51 += temp;
                        item53 += temp1;
                        item55 += temp0;
                    }
                }

                else
                {
                    item50 += temp;
                    item52 += temp1;
                    item54 += temp0;
                }
            }

            //start for total
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item50.ToString(), 2, true, IsNegative));
            // These totals, starting with the one written just above at s, follow the fifteenth
            // slot in the order 50, 51, 52, 53, 54, 55. They are placed by
            // getstartTotalB/getendTotalB and written with 2 decimal places.
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item51.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item52.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item53.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item54.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item55.ToString(), 2, true, IsNegative));
            // Block totals are added to instance fields that outlive this call. sum1–sum4 receive
            // the 52–55 totals and, from SectionD, the matching ERIS totals, so they combine both
            // sections.
            this.item50 += item50;
            this.item51 += item51;
            this.item52 += item52;
            this.sum1 += item52;
            this.item53 += item53;
            this.sum2 += item53;
            this.item54 += item54;
            this.sum3 += item54;
            this.item55 += item55;
            this.sum4 += item55;
            // Moving s past the last total leaves the caller positioned for the next thing it
            // writes.
            s = getendTotalB(e, 5) + 1;
            e = s;

            //end for total

            if (newdtx.Rows.Count > 0)
            {
                // The local totals restart at zero so the second block reports only its own rows.
                // The instance fields still receive both blocks.
                item50 = 0;
                item51 = 0;
                item52 = 0;
                item53 = 0;
                item54 = 0;
                item55 = 0;

                // Uses the same slot layout as the first block, but writes into sb1. Positions
                // continue from the s and e left after the first block's totals, so offsets run on
                // across the two builders.
                for (int rowIndex = 0; rowIndex < 15; rowIndex++)
                {
                    if (newdtx.Rows.Count > rowIndex)
                        itemrow = newdtx.Rows[rowIndex];
                    else
                    {
                        // Padding slot built from newdtx's columns. With 20 matching rows, slots
                        // 1–5 hold rows 16–20 and slots 6–15 are blank.
                        DataTable dt1 = newdtx.Clone();
                        dt1.Rows.Add();
                        itemrow = dt1.Rows[0];
                        dt1.Rows[0]["RCB_NO_DESC"] = "";
                        dt1.Rows[0]["COMPY_NAME_DESC"] = "";
                        dt1.Rows[0]["SHARE_TYPE"] = "";
                        dt1.Rows[0]["DATE_SOG"] = DBNull.Value;
                        dt1.Rows[0]["DATE_ESO"] = DBNull.Value;
                        dt1.Rows[0]["PRICE_SO"] = 0;
                        dt1.Rows[0]["MKT_VAL_SOG"] = 0;
                        dt1.Rows[0]["MKT_VAL_ESO"] = 0;
                        dt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        dt1.Rows[0]["CSOP"] = 0;
                        dt1.Rows[0]["GROSS_NQTE"] = 0;
                        dt1.Rows[0]["GROSS_SOG"] = 0;
                    }

                    // Same blank fill and NUM_SHARE_ACQ rule for the text fields as in the first
                    // block.
                    sb1.Append(adt.SpaceFill(s, e, ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    else sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    else sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    else sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                    // Empty dates become blanks here too; other dates go through
                    // GetDateTimeString.
                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                    // Amounts are reduced and summed exactly as in the first block, so the two
                    // blocks' totals are comparable.
                    decimal temp = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                    decimal temp1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                    decimal temp0 = temp + temp1;

                    // Same field widths and decimal places as the first block: 5 for prices and
                    // share count, 2 for amounts, with IsSigned only on fields 11 and 12.
                    sb1.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), temp.ToString(), 2, IsMandatory: true, IsNegative: IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), temp1.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), temp0.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));

                    // Advances to the next slot within sb1.
                    s = getendB(e, 12) + 1;
                    e = s;

                    // Same split: ESOP rows by grant date, everything else into 50/52/54. An ESOP
                    // row with a null DATE_SOG throws here as well.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            item50 += temp;
                            item52 += temp1;
                            item54 += temp0;
                        }
                        else
                        {
                            item51 += temp;
                            item53 += temp1;
                            item55 += temp0;
                        }
                    }

                    else
                    {
                        item50 += temp;
                        item52 += temp1;
                        item54 += temp0;
                    }
                }

                //start for total
                sb1.Append(adt.ZeroFill(s, getendTotalB(e, 0), item50.ToString(), 2, true, IsNegative));
                // The second block's six totals go to sb1 in the same order and layout as the
                // first block's.
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item51.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item52.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item53.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item54.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item55.ToString(), 2, true, IsNegative));

                // These are added on top of what the first block already contributed during this
                // call.
                this.item50 += item50;
                this.item51 += item51;
                this.item52 += item52;
                this.sum1 += item52;
                this.item53 += item53;
                this.sum2 += item53;
                this.item54 += item54;
                this.sum3 += item54;
                this.item55 += item55;
                this.sum4 += item55;
                // Leaves s and e just past the second block's totals for the caller.
                s = getendTotalB(e, 5) + 1;
                e = s;

                //end for total
            }
        }

        /// <summary>
        /// Writes an explicit slice of the employee's matching rows into sb, from rowStartIndex up
        /// to but not including rowEndIndex, with no padding. The number of slots equals
        /// rowEndIndex - rowStartIndex. For example, 15 and 20 write matches 16 to 20 as five
        /// slots, then the six totals.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_CCSOP"];
            DataTable dtx = dt.Copy();
            // Filters and orders the rows exactly like the other overload, so the same index
            // refers to the same row in both.
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtx.Clear();

            // rows[j] throws IndexOutOfRangeException if rowEndIndex exceeds the number of
            // matching rows, so the caller must keep the range inside that count.
            for (int j = rowStartIndex; j < rowEndIndex; j++)
                dtx.ImportRow(rows[j]);

            decimal item50 = 0;
            decimal item51 = 0;
            decimal item52 = 0;
            decimal item53 = 0;
            decimal item54 = 0;
            decimal item55 = 0;

            // If the range is empty, no slots are written. The totals below are still emitted as
            // zeros and added to the instance fields.
            if (dtx != null && dtx.Rows.Count > 0)
            {
                for (int rowIndex = rowStartIndex; rowIndex < rowEndIndex; rowIndex++)
                {
                    // dtx holds only the slice, so the loop index is shifted back by rowStartIndex
                    // to read from row 0.
                    if (dtx.Rows.Count > rowIndex - rowStartIndex)
                        itemrow = dtx.Rows[rowIndex - rowStartIndex];
                    else
                    {
                        DataTable dt1 = dtx.Clone();
                        dt1.Rows.Add();
                        itemrow = dt1.Rows[0];
                        dt1.Rows[0]["RCB_NO_DESC"] = "";
                        dt1.Rows[0]["COMPY_NAME_DESC"] = "";
                        dt1.Rows[0]["SHARE_TYPE"] = "";
                        dt1.Rows[0]["DATE_SOG"] = DBNull.Value;
                        dt1.Rows[0]["DATE_ESO"] = DBNull.Value;
                        dt1.Rows[0]["PRICE_SO"] = 0;
                        dt1.Rows[0]["MKT_VAL_SOG"] = 0;
                        dt1.Rows[0]["MKT_VAL_ESO"] = 0;
                        dt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        dt1.Rows[0]["CSOP"] = 0;
                        dt1.Rows[0]["GROSS_NQTE"] = 0;
                        dt1.Rows[0]["GROSS_SOG"] = 0;
                    }

                    // The slot layout matches the padded overload, so a sliced block and a padded
                    // block line up field for field.
                    sb.Append(adt.SpaceFill(s, e, ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    else sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    else sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    else sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                    // Amounts are reduced and summed as in the padded overload, so both produce
                    // the same totals for the same rows.
                    decimal temp = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                    decimal temp1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                    decimal temp0 = temp + temp1;

                    sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), temp.ToString(), 2, IsMandatory: true, IsNegative: IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), temp1.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), temp0.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));

                    // Each slot advances s past field 12 and resets e to it.
                    s = getendB(e, 12) + 1;
                    e = s;

                    // Bucketing rule is the same as in the other overload. An ESOP row needs a
                    // non-null DATE_SOG for the conversion to succeed.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            item50 += temp;
                            item52 += temp1;
                            item54 += temp0;
                        }
                        else
                        {
                            item51 += temp;
                            item53 += temp1;
                            item55 += temp0;
                        }
                    }

                    else
                    {
                        item50 += temp;
                        item52 += temp1;
                        item54 += temp0;
                    }
                }
            }

            //start for total
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item50.ToString(), 2, true, IsNegative));
            // Slice totals follow the last written slot directly, in the order 50 to 55.
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item51.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item52.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item53.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item54.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item55.ToString(), 2, true, IsNegative));

            // Adds this slice's totals to the instance fields and to sum1–sum4, the same way the
            // padded overload does.
            this.item50 += item50;
            this.item51 += item51;
            this.item52 += item52;
            this.sum1 += item52;
            this.item53 += item53;
            this.sum2 += item53;
            this.item54 += item54;
            this.sum3 += item54;
            this.item55 += item55;
            this.sum4 += item55;
            // Leaves s and e just past the totals so the next write starts after them.
            s = getendTotalB(e, 5) + 1;
            e = s;
            //end for total
        }

        /// <summary>
        /// Renders the employee's dt_DERIS rows into sb as one block of 15 slots. It uses the same
        /// layout and bucketing as SectionC, but takes the option amount from the ERIS column. Only
        /// the first 15 matching rows get a slot, since there is no overflow block here.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable dtx = dt.Copy();

            // Quotes are doubled for the filter literal, and rows are ordered by GRPID, as in
            // SectionC.
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtx.Clear();

            foreach (DataRow row in rows)
            {
                dtx.ImportRow(row);
            }

            // ERIS totals: 19, 21 and 23 play the role of SectionC's 50, 52 and 54, and 20, 22 and
            // 24 that of 51, 53 and 55.
            decimal ERISitem19 = 0;
            decimal ERISitem20 = 0;
            decimal ERISitem21 = 0;
            decimal ERISitem22 = 0;
            decimal ERISitem23 = 0;
            decimal ERISitem24 = 0;

            // Fixed at 15 slots. Rows beyond the fifteenth match are not written.
            for (int rowIndex = 0; rowIndex < 15; rowIndex++)
            {
                if (dtx.Rows.Count > rowIndex)
                    itemrow = dtx.Rows[rowIndex];
                else
                {
                    // The padding row sets ERIS instead of CSOP, because dt_DERIS has that column
                    // in its place.
                    DataTable dt1 = dtx.Clone();
                    dt1.Rows.Add();
                    itemrow = dt1.Rows[0];
                    dt1.Rows[0]["RCB_NO_DESC"] = "";
                    dt1.Rows[0]["COMPY_NAME_DESC"] = "";
                    dt1.Rows[0]["SHARE_TYPE"] = "";
                    dt1.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dt1.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dt1.Rows[0]["PRICE_SO"] = 0;
                    dt1.Rows[0]["MKT_VAL_SOG"] = 0;
                    dt1.Rows[0]["MKT_VAL_ESO"] = 0;
                    dt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dt1.Rows[0]["ERIS"] = 0;
                    dt1.Rows[0]["GROSS_NQTE"] = 0;
                    dt1.Rows[0]["GROSS_SOG"] = 0;
                }

                // Opens the slot with a blank fill while e equals s. Text fields are then blanked
                // whenever NUM_SHARE_ACQ is zero.
                sb.Append(adt.SpaceFill(s, e, ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                // Empty dates become blanks; other dates are formatted by GetDateTimeString.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                decimal temp = 0;
                decimal temp1 = 0;
                decimal temp0 = 0;

                // ERIS and GROSS_NQTE each go through CommonAdapter.Truncate with 2 digits, and
                // temp0 is their sum. For example, ERIS 50.00 and GROSS_NQTE 12.40 give 62.40.
                temp = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                temp1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                temp0 = temp + temp1;

                // Field widths and decimal places match SectionC, with IsSigned passed only for
                // fields 11 and 12.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), temp.ToString(), 2, IsMandatory: true, IsNegative: IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), temp1.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), temp0.ToString(), 2, IsMandatory: true, IsSigned: true, IsNegative: IsNegative));

                // Moves to the next slot, one past field 12.
                s = getendB(e, 12) + 1;
                e = s;
                // ESOP rows go to 19/21/23 or 20/22/24 depending on whether the grant date is
                // before the cutoff; other share types go to 19/21/23. A null DATE_SOG on an ESOP
                // row makes the conversion throw.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        ERISitem19 += temp;
                        ERISitem21 += temp1;
                        ERISitem23 += temp0;
                    }
                    else
                    {
                        ERISitem20 += temp;
                        ERISitem22 += temp1;
                        ERISitem24 += temp0;
                    }
                }
                else
                {
                    ERISitem19 += temp;
                    ERISitem21 += temp1;
                    ERISitem23 += temp0;
                }
            }

            //start for total

            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), ERISitem19.ToString(), 2, true, IsNegative));
            // The six ERIS totals follow the fifteenth slot in order 19 to 24.
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), ERISitem20.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), ERISitem21.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), ERISitem22.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), ERISitem23.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), ERISitem24.ToString(), 2, true, IsNegative));

            // ERIS totals feed the same sum1–sum4 as SectionC, so after both sections run those
            // fields hold the combined amounts.
            this.ERISitem19 += ERISitem19;
            this.ERISitem20 += ERISitem20;
            this.ERISitem21 += ERISitem21;
            this.sum1 += ERISitem21;
            this.ERISitem22 += ERISitem22;
            this.sum2 += ERISitem22;
            this.ERISitem23 += ERISitem23;
            this.sum3 += ERISitem23;
            this.ERISitem24 += ERISitem24;
            this.sum4 += ERISitem24;

            // Leaves s and e just past the ERIS totals for the caller's next write.
            s = getendTotalB(e, 5) + 1;
            e = s;
            //end for total
        }
    }
}
