/*
 * Writes one employee's share-option records from the tables dt_CCSOP and dt_DERIS in
 * DbConn.dbDataSet into StringBuilder output. Rows are matched on mainrow's EMP_NO and sorted by
 * GRPID. Each slot appends a leading SpaceFill(s, e, "") and then twelve fields from adt.SpaceFill
 * and adt.ZeroFill, with blank rows padding out a fixed slot count. Six totals follow the slots,
 * and each total is also added to class fields that keep running across calls. The ref values s
 * and e carry on from call to call and are reset after every slot and after the totals, so calls
 * must be made in output order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

using Lorrerex.eSolution.ePayroll.Adapters;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes up to two blocks. The first 15 matched dt_CCSOP rows go to sb and any later rows
        /// go to sb1, each block padded to 15 slots and closed by its own six totals. For example,
        /// 20 matched rows give 15 filled slots in sb, then 5 filled and 10 blank slots in sb1.
        /// With 15 or fewer rows, sb1 is not touched.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt_CCSOP = new DataTable();
            // The new DataTable is at once replaced by the shared table. The code below only reads
            // it through Select, Copy and Clone, which leave it unchanged.
            dt_CCSOP = DbConn.dbDataSet.Tables["dt_CCSOP"];

            // Copy followed by the later Clear yields an empty table with dt_CCSOP's columns, so
            // ImportRow can fill it with the chosen rows.
            DataTable dt_CCSOPExport = dt_CCSOP.Copy();

            // Doubling apostrophes keeps the EMP_NO literal inside the quoted filter string. For
            // example, A'B becomes 'A''B'. GRPID ASC fixes the order in which rows take slots.
            var source = dt_CCSOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'","GRPID ASC");

            dt_CCSOPExport.Clear();

            int i = 0;

            // Empty table with the same columns that receives every matched row after the
            // fifteenth. It is written to sb1 as the second block.
            DataTable dt_Buffer = dt_CCSOP.Copy();
            dt_Buffer.Clear();

            // The counter i runs from 1, so i < 16 sends rows 1 to 15 to dt_CCSOPExport and row 16
            // onward to dt_Buffer. With exactly 15 rows, the else branch takes them all.
            if (source.Count() > 15)
            {
                foreach (DataRow dr in source)
                {
                    i++;
                    if (i < 16)
                    {
                        dt_CCSOPExport.ImportRow(dr);
                    }
                    else
                    {
                        dt_Buffer.ImportRow(dr);
                    }
                }
            }
            else
            {
                foreach (DataRow dr in source)
                {
                    dt_CCSOPExport.ImportRow(dr);
                }
            }

            // sumCSOP, sumGross and sumCSOPGross collect rows that are not ESOP grants dated
            // before 2003-01-01. sum1C11, sum2C12 and sum3C13 collect those earlier ESOP grants.
            decimal sumCSOP = 0, sumGross = 0, sumCSOPGross = 0, sum1C11 = 0, sum2C12 = 0, sum3C13 = 0;

            // Runs exactly 15 times, whatever the row count, so the block always has 15 slots.
            for (int j = 0; j < 15; j++)
            {
                decimal dec_CSOP1 = 0, dec_GROSS2 = 0, dec_CSOPGROSS = 0;
                if (dt_CCSOPExport.Rows.Count > j)
                {
                    itemrow = dt_CCSOPExport.Rows[j];
                }
                else
                {
                    DataTable dt1 = dt_CCSOPExport.Clone();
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
                // The leading fill uses s and e unchanged. Every later field takes its bounds from
                // getstartB/getendB, getstart/getend, applied to s or e with the column index.
                sb.Append(adt.SpaceFill(s, e, ""));
                // Text columns one to three are filled only when NUM_SHARE_ACQ is non-zero.
                // Padding rows, and any real row with zero shares, therefore write blanks there
                // even if text is present.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));


                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));


                // DBNull.Value.ToString() returns an empty string, so this test catches both
                // missing dates and padding rows. Only a non-empty date is passed to
                // adt.GetDateTimeString.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));


                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));


                // CSOP and GROSS_NQTE each pass through CommonAdapter.Truncate with 2 and back to
                // decimal, and their sum is written as column twelve. For example, if the two
                // results are 100.45 and 20.10, column twelve gets 120.55. All three totals use
                // these same decimals, not the raw column values.
                dec_CSOP1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                dec_GROSS2 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                dec_CSOPGROSS = dec_CSOP1 + dec_GROSS2;
                // Columns six to nine pass the raw column text with 5 as the fourth argument.
                // Columns ten to twelve pass the computed decimals with 2. Columns eleven and
                // twelve call the ZeroFill overload that takes an extra true.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), dec_CSOP1.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), dec_GROSS2.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), dec_CSOPGROSS.ToString(), 2, true, true, IsNegative));

                // Both s and e move to one past getendB(e, 12). The next slot, or the totals after
                // the last slot, therefore starts from the same single value.
                s = getendB(e, 12) + 1; e = s;

                // An ESOP row with a DATE_SOG on or after 2003-01-01 goes to the first three sums,
                // and an earlier one to the second three. Non-ESOP rows, ESOP rows without a date
                // and padding rows (empty SHARE_TYPE, zero amounts) all go to the first three. For
                // example, an ESOP row granted in 2002 with CSOP 100 and GROSS_NQTE 50 adds 100,
                // 50 and 150 to sum1C11, sum2C12 and sum3C13.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        sumCSOP = sumCSOP + dec_CSOP1; sumGross = sumGross + dec_GROSS2; sumCSOPGross = sumCSOPGross + dec_CSOPGROSS;
                    }
                    else
                    {
                        sum1C11 = sum1C11 + dec_CSOP1; sum2C12 = sum2C12 + dec_GROSS2; sum3C13 = sum3C13 + dec_CSOPGROSS;
                    }
                }
                else
                {
                    sumCSOP = sumCSOP + dec_CSOP1; sumGross = sumGross + dec_GROSS2; sumCSOPGross = sumCSOPGross + dec_CSOPGROSS;
                }
            }


            // The six totals alternate between the two groups: CSOP, then gross, then combined,
            // each as later-group value followed by earlier-group value. In the 2002 example, 100,
            // 50 and 150 land in total positions 1, 3 and 5, and positions 0, 2 and 4 get 0.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), sumCSOP.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), sum1C11.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), sumGross.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), sum2C12.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), sumCSOPGross.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), sum3C13.ToString(), 2, true, IsNegative));
            // The class fields keep running across calls, so every block and every employee
            // processed adds on top. item50 to item55 take the six totals in output order. sum1 to
            // sum4 take only the gross and combined totals, not the CSOP ones.
            item50 = item50 + sumCSOP; item51 = item51 + sum1C11; item52 = item52 + sumGross;
            sum1 = sum1 + sumGross;
            item53 = item53 + sum2C12; sum2 = sum2 + sum2C12;
            item54 = item54 + sumCSOPGross; sum3 = sum3 + sumCSOPGross;
            item55 = item55 + sum3C13; sum4 = sum4 + sum3C13;
            // Moving s and e past the last total lets the next write, here the second block in
            // sb1, continue the positions without reusing them.
            s = getendTotalB(e, 5) + 1; e = s;


            // The second block is written only when more than 15 rows matched. Its positions
            // continue from where the first block's totals ended.
            if (dt_Buffer.Rows.Count > 0)
            {
                // Resetting the locals makes the second block's totals cover only the overflow
                // rows. The first block's amounts were already added to the class fields and must
                // not be counted twice.
                sumCSOP = 0; sumGross = 0; sumCSOPGross = 0;
                sum1C11 = 0; sum2C12 = 0; sum3C13 = 0;

                // Same 15-slot layout as above, but drawn from dt_Buffer and written to sb1. If
                // dt_Buffer has fewer than 15 rows, blank rows fill the rest.
                for (int j = 0; j < 15; j++)
                {
                    decimal dec_CSOP1 = 0, dec_GROSS2 = 0, dec_CSOPGROSS = 0;
                    if (dt_Buffer.Rows.Count > j)
                    {
                        itemrow = dt_Buffer.Rows[j];
                    }
                    else
                    {
                        DataTable dt1 = dt_Buffer.Clone();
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
                    // From here to the totals, each step matches the first block field for field.
                    // A layout change must be made in both places and in the other SectionC
                    // overload to keep them aligned.
                    sb1.Append(adt.SpaceFill(s, e, ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    else
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));


                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    else
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    else
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));


                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));


                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));


                    dec_CSOP1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                    dec_GROSS2 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    dec_CSOPGROSS = dec_CSOP1 + dec_GROSS2;
                    sb1.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), dec_CSOP1.ToString(), 2, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), dec_GROSS2.ToString(), 2, true, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), dec_CSOPGROSS.ToString(), 2, true, true, IsNegative));

                    // The same reset as in the first block: the next slot starts one past
                    // getendB(e, 12).
                    s = getendB(e, 12) + 1; e = s;

                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            sumCSOP = sumCSOP + dec_CSOP1; sumGross = sumGross + dec_GROSS2; sumCSOPGross = sumCSOPGross + dec_CSOPGROSS;
                        }
                        else
                        {
                            sum1C11 = sum1C11 + dec_CSOP1; sum2C12 = sum2C12 + dec_GROSS2; sum3C13 = sum3C13 + dec_CSOPGROSS;
                        }
                    }
                    else
                    {
                        sumCSOP = sumCSOP + dec_CSOP1; sumGross = sumGross + dec_GROSS2; sumCSOPGross = sumCSOPGross + dec_CSOPGROSS;
                    }
                }


                // The second block's totals keep the same interleaved order as the first block, so
                // both blocks have one layout.
                sb1.Append(adt.ZeroFill(s, getendTotalB(e, 0), sumCSOP.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), sum1C11.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), sumGross.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), sum2C12.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), sumCSOPGross.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), sum3C13.ToString(), 2, true, IsNegative));
                // The overflow amounts are added to the same class fields as the first block, so
                // the fields end up holding the totals of all matched rows written by this method.
                item50 = item50 + sumCSOP; item51 = item51 + sum1C11; item52 = item52 + sumGross;
                sum1 = sum1 + sumGross;
                item53 = item53 + sum2C12; sum2 = sum2 + sum2C12;
                item54 = item54 + sumCSOPGross; sum3 = sum3 + sumCSOPGross;
                item55 = item55 + sum3C13; sum4 = sum4 + sum3C13;

                // The final reset leaves s and e past this block for whatever the caller writes
                // next.
                s = getendTotalB(e, 5) + 1; e = s;
            }
        }

        /// <summary>
		/// Section C
		/// </summary>
		protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname, ref int s, ref int e)
        {
            // Writes the matched dt_CCSOP rows from rowStartIndex up to but not including
            // rowEndIndex into sb, then six totals, so the caller picks the window. For example, 0
            // and 15 give the first 15 rows, and 15 and 30 give the next 15. The slot count equals
            // rowEndIndex minus rowStartIndex, with no padding to 15.
            DataTable dt_CCSOP = new DataTable();
            dt_CCSOP = DbConn.dbDataSet.Tables["dt_CCSOP"];
            DataTable returntable = dt_CCSOP.Copy();

            // Same filter and order as the other overload, so the same row indices refer to the
            // same records in both.
            var source = dt_CCSOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            returntable.Clear();


            // Indexes source directly, so rowStartIndex and rowEndIndex must lie within the
            // matched row count. An index past the end throws instead of producing a blank slot.
            for (int i = rowStartIndex; i < rowEndIndex; i++)
            {
                returntable.ImportRow(source[i]);
            }
            // Same two groups as in the other overload under different names: sum1C12, sum2C13 and
            // sum3C14 for rows that are not earlier ESOP grants, and sum4C15, sum1C16 and sum2C17
            // for ESOP grants before 2003-01-01.
            decimal sum1C12 = 0, sum2C13 = 0, sum3C14 = 0, sum4C15 = 0, sum1C16 = 0, sum2C17 = 0;

            // If the window is empty (rowEndIndex not above rowStartIndex), no slots are written.
            // The six totals are still appended, as zeros, and still move s and e.
            if (returntable != null && returntable.Rows.Count > 0)
            {
                // j keeps the source index, so j - rowStartIndex gives the position in
                // returntable. For example, with a window starting at 15, j = 17 reads returntable
                // row 2.
                for (int j = rowStartIndex; j < rowEndIndex; j++)
                {
                    decimal dec_CSOP1 = 0, dec_GROSS2 = 0, dec_CSOPGROSS = 0;
                    // Each index in the window was imported above, so this test holds for every j.
                    // The blank-row branch follows the same pattern as the other overload.
                    if (returntable.Rows.Count > j - rowStartIndex)
                    {
                        itemrow = returntable.Rows[j - rowStartIndex];
                    }
                    else
                    {
                        DataTable dt1 = returntable.Clone();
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

                    // The field layout and the NUM_SHARE_ACQ and date tests match the first
                    // overload, so a block written from a window looks the same as a block written
                    // by the split form.
                    sb.Append(adt.SpaceFill(s, e, ""));
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    else
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));


                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    else
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    else
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));


                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));


                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));


                    // Same truncate-then-add as above. The combined column is the sum of the two
                    // truncated amounts, and the totals below add these same decimals.
                    dec_CSOP1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                    dec_GROSS2 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    dec_CSOPGROSS = dec_CSOP1 + dec_GROSS2;
                    sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), dec_CSOP1.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), dec_GROSS2.ToString(), 2, true, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), dec_CSOPGROSS.ToString(), 2, true, true, IsNegative));

                    // Moves s and e one past getendB(e, 12), ready for the next slot or the
                    // totals.
                    s = getendB(e, 12) + 1; e = s;

                    // The same date split as in the other overload. Non-ESOP rows and undated ESOP
                    // rows count in the first group.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            sum1C12 = sum1C12 + dec_CSOP1; sum2C13 = sum2C13 + dec_GROSS2; sum3C14 = sum3C14 + dec_CSOPGROSS;

                        }
                        else
                        {
                            sum4C15 = sum4C15 + dec_CSOP1; sum1C16 = sum1C16 + dec_GROSS2; sum2C17 = sum2C17 + dec_CSOPGROSS;

                        }
                    }
                    else
                    {
                        sum1C12 = sum1C12 + dec_CSOP1; sum2C13 = sum2C13 + dec_GROSS2; sum3C14 = sum3C14 + dec_CSOPGROSS;

                    }


                }

            }
            // Output order alternates groups: later CSOP, earlier CSOP, later gross, earlier
            // gross, later combined, earlier combined.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), sum1C12.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), sum4C15.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), sum2C13.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), sum1C16.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), sum3C14.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), sum2C17.ToString(), 2, true, IsNegative));
            // Adds to the same class fields as the other overload, in the same pairing: item50 to
            // item55 in output order, and sum1 to sum4 taking only the gross and combined totals.
            item50 = item50 + sum1C12; item51 = item51 + sum4C15; item52 = item52 + sum2C13;
            sum1 = sum1 + sum2C13;
            item53 = item53 + sum1C16; sum2 = sum2 + sum1C16;
            item54 = item54 + sum3C14; sum3 = sum3 + sum3C14;
            item55 = item55 + sum2C17; sum4 = sum4 + sum2C17;
            // Leaves s and e past the totals so the caller's next window or section continues from
            // there.
            s = getendTotalB(e, 5) + 1; e = s;
        }

        /// <summary>
		/// Section D
		/// </summary>
		protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            // Reads dt_DERIS and its ERIS column instead of CSOP. Otherwise the slot layout,
            // padding and totals follow the first SectionC overload.
            DataTable dt_ERIS = new DataTable();
            dt_ERIS = DbConn.dbDataSet.Tables["dt_DERIS"];

            DataTable returntable = dt_ERIS.Copy();

            // Same apostrophe doubling and GRPID ordering as in SectionC. Every matched row is
            // imported, with no split into a second block.
            var source = dt_ERIS.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");

            returntable.Clear();

            foreach (DataRow dr in source)
            {
                returntable.ImportRow(dr);
            }
            // sum1D19, sum2D20 and sum3D21 take rows outside the pre-2003 ESOP case. sum4D22,
            // sum1D23 and sum2D24 take ESOP grants dated before 2003-01-01.
            decimal sum1D19 = 0, sum2D20 = 0, sum3D21 = 0, sum4D22 = 0, sum1D23 = 0, sum2D24 = 0;


            // Fixed at 15 slots. Only returntable rows 0 to 14 are written and summed, and blank
            // rows fill any slots beyond the matched count.
            for (int j = 0; j < 15; j++)
            {


                if (returntable.Rows.Count > j)
                {
                    itemrow = returntable.Rows[j];
                }
                else
                {
                    // Blank row with zeros in every numeric column read below, including ERIS, so
                    // the Convert calls do not meet DBNull. It is built on a Clone, so
                    // returntable's row count is not changed.
                    DataTable dt1 = returntable.Clone();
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

                // Field layout matches SectionC, so both sections share the same getstartB/getendB
                // and getstart/getend column indices.
                sb.Append(adt.SpaceFill(s, e, ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));


                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));


                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));


                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));


                decimal dec_ERIS1 = 0, dec_GROSS2 = 0, dec_ERISGROSS = 0;

                // ERIS and GROSS_NQTE are each truncated through CommonAdapter.Truncate with 2,
                // and their sum is column twelve. For example, 80.00 and 20.25 give 100.25.
                dec_ERIS1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                dec_GROSS2 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                dec_ERISGROSS = dec_ERIS1 + dec_GROSS2;
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), dec_ERIS1.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), dec_GROSS2.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), dec_ERISGROSS.ToString(), 2, true, true, IsNegative));

                // Resets s and e to one past getendB(e, 12), as in SectionC.
                s = getendB(e, 12) + 1;
                e = s;

                // Grant-date split: ESOP grants from 2003-01-01 on, and all other share types, go
                // to sum1D19, sum2D20 and sum3D21. Earlier ESOP grants go to sum4D22, sum1D23 and
                // sum2D24. ESOP rows without a DATE_SOG count as later grants.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        sum1D19 = sum1D19 + dec_ERIS1; sum2D20 = sum2D20 + dec_GROSS2; sum3D21 = sum3D21 + dec_ERISGROSS;
                    }
                    else
                    {
                        sum4D22 = sum4D22 + dec_ERIS1; sum1D23 = sum1D23 + dec_GROSS2; sum2D24 = sum2D24 + dec_ERISGROSS;
                    }
                }
                else
                {
                    sum1D19 = sum1D19 + dec_ERIS1; sum2D20 = sum2D20 + dec_GROSS2; sum3D21 = sum3D21 + dec_ERISGROSS;
                }
            }


            // Totals follow SectionC's alternating order: later-group ERIS, earlier-group ERIS,
            // then gross, then combined.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), sum1D19.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), sum4D22.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), sum2D20.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), sum1D23.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), sum3D21.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), sum2D24.ToString(), 2, true, IsNegative));
            // ERISitem19 to ERISitem24 take the six totals in output order. sum1 to sum4 are the
            // same class fields SectionC adds to, so they combine gross and combined amounts from
            // both sections.
            ERISitem19 = ERISitem19 + sum1D19; ERISitem20 = ERISitem20 + sum4D22; ERISitem21 = ERISitem21 + sum2D20;
            sum1 = sum1 + sum2D20;
            ERISitem22 = ERISitem22 + sum1D23; sum2 = sum2 + sum1D23;
            ERISitem23 = ERISitem23 + sum3D21; sum3 = sum3 + sum3D21;
            ERISitem24 = ERISitem24 + sum2D24; sum4 = sum4 + sum2D24;
            // Leaves s and e past the totals for the next section's writes.
            s = getendTotalB(e, 5) + 1; e = s;
        }
    }
}
