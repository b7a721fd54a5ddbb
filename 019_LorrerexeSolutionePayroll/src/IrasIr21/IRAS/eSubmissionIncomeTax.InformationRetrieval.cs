/*
 * Writes the share-plan sections of one employee's fixed-width submission text. SectionB formats
 * rows of the dt_BEESOP table and SectionC formats rows of dt_CCSOP; both tables are read from
 * DbConn.dbDataSet and filtered by the EMP_NO in mainrow. Each record is a run of space-filled and
 * zero-filled slots whose positions come from the ref cursor pair s and e. getstartB/getendB step
 * those cursors through the SizeB widths for records, and getstartTotalB/getendTotalB step through
 * the sizeTotalB widths for the closing totals. Every call leaves s and e just past what it wrote,
 * so sections must be emitted in the order their positions assume. Along the way each call adds
 * its totals into the class fields item33–item38 or item50–item55, and into sum1–sum4, which both
 * sections share.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.Data;
using System.IO.Compression;
using System.Text;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes up to two fixed blocks of 15 share records for the employee in mainrow. The first
        /// block goes to sb; a second goes to sb1 only when the employee has more than 15 rows.
        /// Each block is padded with blank records to exactly 15 and closed by six totals. The
        /// incoming itemrow value is overwritten before it is read, and companyname is not used. On
        /// return s and e both hold the position just after the last total written.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable rsitem = new DataTable();
            // The source is the shared dt_BEESOP table in DbConn.dbDataSet; the empty table
            // created on the previous line is replaced straight away.
            rsitem = DbConn.dbDataSet.Tables["dt_BEESOP"];
            // Copy followed by Clear gives an empty table with the dt_BEESOP columns, ready to
            // receive the selected rows through ImportRow and later to be cloned for blank
            // records.
            DataTable dtsection = rsitem.Copy();
            // Single quotes in the employee number are doubled so the filter expression stays
            // valid; ordering by GRPID fixes which rows land in which block.
            DataRow[] dr = rsitem.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtsection.Clear();
            // counter2 is 1-based: rows 1 to 15 go to the first block and row 16 onward go to the
            // second.
            int counter2 = 0;
            DataTable dtsection2 = rsitem.Copy();
            dtsection2.Clear();
            // Example: 20 matching rows give 15 in dtsection and 5 in dtsection2. With 12 rows,
            // all of them go to dtsection and dtsection2 stays empty, which skips the second block
            // below. With more than 30 rows, dtsection2 holds the surplus but the second loop
            // reads only its first 15.
            if (dr.Count() > 15)
            {
                foreach (var value in dr)
                {
                    counter2++;
                    if (counter2 < 16)
                        dtsection.ImportRow(value);
                    else
                        dtsection2.ImportRow(value);
                }
            }
            else
            {
                foreach(var value in dr)
                {
                    dtsection.ImportRow(value);
                }
            }

            // Two sets of running totals. AmtESOP, AmtNQTE and GrossTotal take ordinary records;
            // the *_PRO_ES_2002 set takes ESOP records granted before 2003-01-01.
            decimal AmtESOP = 0, AmtNQTE = 0, GrossTotal = 0,
                        ESO_PRO_ES_2002 = 0, NQE_PRO_ES = 0, GROSS_PRO_ES_2002 = 0;
            // Always runs 15 times, so the block has the same length whatever the employee's row
            // count.
            for (int i = 0; i < 15; i++)
            {
                // Per-record amounts, reset on every iteration.
                decimal EESOP = 0, gross_nqe = 0, Gross_so = 0;
                if (dtsection.Rows.Count > i)
                {
                    itemrow = dtsection.Rows[i];
                }
                else
                {
                    // Past the real rows, a blank record is built in a one-row clone of the
                    // schema, with empty text, null dates and zero numbers. It prints as blanks
                    // and zeros and adds nothing to any total. Because its NUM_SHARE_ACQ is 0, the
                    // descriptive fields below are written empty.
                    DataTable testttt = dtsection.Clone();
                    testttt.Rows.Add();
                    itemrow = testttt.Rows[0];
                    testttt.Rows[0]["RCB_NO_DESC"] = "";
                    testttt.Rows[0]["COMPY_NAME_DESC"] = "";
                    testttt.Rows[0]["SHARE_TYPE"] = "";
                    testttt.Rows[0]["DATE_SOG"] = DBNull.Value;
                    testttt.Rows[0]["DATE_ESO"] = DBNull.Value;
                    testttt.Rows[0]["PRICE_SO"] = 0;
                    testttt.Rows[0]["MKT_VAL_SOG"] = 0;
                    testttt.Rows[0]["MKT_VAL_ESO"] = 0;
                    testttt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    testttt.Rows[0]["EESOP"] = 0;
                    testttt.Rows[0]["GROSS_NQTE"] = 0;
                    testttt.Rows[0]["GROSS_SOG"] = 0;

                }

                // Every field position in the record is an offset from s (start) or e (end)
                // computed through getstartB/getendB, so the record's layout is set by SizeB
                // alone.
                sb.Append(adt.SpaceFill(s, e, ""));

                //2.5
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));

                //2.6
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                //2.7
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));

                //2.8 2.11 2.12 2.13 2.15 2.16
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                //2.9 2.17 2.18 2.19 2.21 2.22 
                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // Each amount goes to double, through CommonAdapter.Truncate with 2 digits, and
                // back to decimal. The gross is the sum of the two results; for example, 1200.00
                // and 300.50 give 1500.50.
                EESOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                gross_nqe = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                Gross_so = EESOP + gross_nqe;
       

                // Price, the two market values and the share count pass 5 as the ZeroFill digit
                // argument; the money amounts below pass 2, the same count used with Truncate.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), EESOP.ToString(), 2, true, IsNegative));
                // The two gross fields call the ZeroFill overload that takes an extra true flag
                // before IsNegative.
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), gross_nqe.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), Gross_so.ToString(), 2, true, true, IsNegative));

                // Moves both cursors past the thirteen slots SizeB[0] to SizeB[12], so the next
                // record begins right after this one. For example, if those widths sum to 200 and
                // e was 1001, the next record starts at 1201.
                s = getendB(e, 12) + 1;
                e = s;

                // Only records whose trimmed type is exactly ESOP are split by grant date. Blank
                // padding records have an empty type and fall to the ordinary totals with zero
                // amounts. The date test converts DATE_SOG directly, so an ESOP row is expected to
                // carry a grant date.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    //Amendment for ESOP made before 1st Jan 2003
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        // A 2002 grant with EESOP 500 adds 500 to ESO_PRO_ES_2002 instead of
                        // AmtESOP, and its gross goes to GROSS_PRO_ES_2002.
                        ESO_PRO_ES_2002 += EESOP;
                        NQE_PRO_ES += gross_nqe;
                        GROSS_PRO_ES_2002 += Gross_so;
                    }
                    else
                    {
                        AmtESOP += EESOP;
                        AmtNQTE += gross_nqe;
                        GrossTotal += Gross_so;
                    }
                }
                else
                {
                    // Any type other than ESOP counts toward the ordinary totals regardless of
                    // grant date.
                    AmtESOP += EESOP;
                    AmtNQTE += gross_nqe;
                    GrossTotal += Gross_so;
                }

            }
            //2.20 2.10
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), AmtESOP.ToString(), 2, true, IsNegative));
            // The six totals follow the 15 records, alternating ordinary and pre-2003 values:
            // AmtESOP, ESO_PRO_ES_2002, AmtNQTE, NQE_PRO_ES, GrossTotal and GROSS_PRO_ES_2002.
            // Each is placed by the sizeTotalB widths.
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), ESO_PRO_ES_2002.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), AmtNQTE.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), NQE_PRO_ES.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), GrossTotal.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), GROSS_PRO_ES_2002.ToString(), 2, true, IsNegative));

            // Adds this block into class-level accumulators. Each of item33 to item38 takes one of
            // the six totals. sum1 to sum4 take only the NQTE and gross values, and SectionC also
            // adds to them. Nothing in these methods resets them, so repeated calls keep adding.
            item33 += AmtESOP;
            item34 += ESO_PRO_ES_2002;
            item35 += AmtNQTE;
            sum1 += AmtNQTE;
            item36 += NQE_PRO_ES;
            sum2 += NQE_PRO_ES;
            item37 += GrossTotal;
            sum3 += GrossTotal;
            item38 += GROSS_PRO_ES_2002;
            sum4 += GROSS_PRO_ES_2002;

            // Leaves s and e just past the totals, where the second block, or whatever the caller
            // writes next, begins.
            s = getendTotalB(e, 5) + 1;
            e = s;

            // The second block is laid out exactly like the first but goes to sb1. Its positions
            // continue from where the first block's totals ended rather than restarting.
            if (dtsection2.Rows.Count > 0)
            {
                // Totals restart so that this block's six totals cover only its own rows; the
                // class accumulators further down still receive both blocks.
                AmtESOP = 0; AmtNQTE = 0; GrossTotal = 0;
                    ESO_PRO_ES_2002 = 0; NQE_PRO_ES = 0; GROSS_PRO_ES_2002 = 0;
                // Again fixed at 15 records; for example, 5 real rows are followed by 10 blank
                // ones.
                for (int j = 0; j < 15; j++)
                {
                    decimal EESOP = 0, gross_nqe = 0, Gross_so = 0;
                    if (dtsection2.Rows.Count > j)
                    {
                        itemrow = dtsection2.Rows[j];
                    }
                    else
                    {
                        // Same blank record as in the first block: empty text, null dates and
                        // zeros.
                        DataTable testttt = dtsection2.Clone();
                        testttt.Rows.Add();
                        itemrow = testttt.Rows[0];
                        testttt.Rows[0]["RCB_NO_DESC"] = "";
                        testttt.Rows[0]["COMPY_NAME_DESC"] = "";
                        testttt.Rows[0]["SHARE_TYPE"] = "";
                        testttt.Rows[0]["DATE_SOG"] = DBNull.Value;
                        testttt.Rows[0]["DATE_ESO"] = DBNull.Value;
                        testttt.Rows[0]["PRICE_SO"] = 0;
                        testttt.Rows[0]["MKT_VAL_SOG"] = 0;
                        testttt.Rows[0]["MKT_VAL_ESO"] = 0;
                        testttt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        testttt.Rows[0]["EESOP"] = 0;
                        testttt.Rows[0]["GROSS_NQTE"] = 0;
                        testttt.Rows[0]["GROSS_SOG"] = 0;

                    }

                    // Leading slot of each second-block record, appended to sb1 rather than sb.
                    sb1.Append(adt.SpaceFill(s, e, ""));

                    //2.5
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    else
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));

                    //2.6
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    else
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                    //2.7
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    else
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));

                    //2.8 2.11 2.12 2.13 2.15 2.16
                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                    //2.9 2.17 2.18 2.19 2.21 2.22 
                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                    // Same truncation to 2 digits and the same gross rule as in the first block.
                    EESOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                    gross_nqe = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    Gross_so = EESOP + gross_nqe;


                    sb1.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), EESOP.ToString(), 2, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), gross_nqe.ToString(), 2, true, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), Gross_so.ToString(), 2, true, true, IsNegative));

                    // Advances past the thirteen SizeB slots of this record, as in the first
                    // block.
                    s = getendB(e, 12) + 1;
                    e = s;

                    // Same ESOP split by grant date as in the first block.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        //Amendment for ESOP made before 1st Jan 2003
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            ESO_PRO_ES_2002 += EESOP;
                            NQE_PRO_ES += gross_nqe;
                            GROSS_PRO_ES_2002 += Gross_so;
                        }
                        else
                        {
                            AmtESOP += EESOP;
                            AmtNQTE += gross_nqe;
                            GrossTotal += Gross_so;
                        }
                    }
                    else
                    {
                        AmtESOP += EESOP;
                        AmtNQTE += gross_nqe;
                        GrossTotal += Gross_so;
                    }
                }
                    //2.20 2.10
                    sb1.Append(adt.ZeroFill(s, getendTotalB(e, 0), AmtESOP.ToString(), 2, true, IsNegative));
                    // Second-block totals in the same order and widths as the first block's,
                    // written to sb1.
                    sb1.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), ESO_PRO_ES_2002.ToString(), 2, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), AmtNQTE.ToString(), 2, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), NQE_PRO_ES.ToString(), 2, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), GrossTotal.ToString(), 2, true, IsNegative));
                    sb1.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), GROSS_PRO_ES_2002.ToString(), 2, true, IsNegative));

                    // The second block adds into the same accumulators, so item33 to item38 end up
                    // covering every row written for the employee, up to 30.
                    item33 += AmtESOP;
                    item34 += ESO_PRO_ES_2002;
                    item35 += AmtNQTE;
                    sum1 += AmtNQTE;
                    item36 += NQE_PRO_ES;
                    sum2 += NQE_PRO_ES;
                    item37 += GrossTotal;
                    sum3 += GrossTotal;
                    item38 += GROSS_PRO_ES_2002;
                    sum4 += GROSS_PRO_ES_2002;

                    // Cursors end just past the second block's totals.
                    s = getendTotalB(e, 5) + 1;
                    e = s;
            }
        }
        /// <summary>
        /// Variant that writes one block for rows rowStartIndex up to, but not including,
        /// rowEndIndex of the employee's GRPID-ordered rows, then the six totals for those rows
        /// only. It does not pad to 15 records. Indices outside the matched rows throw from dr[i].
        /// An empty range writes no records but still writes zero totals and advances s and e.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb,
                                int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable rsitem = new DataTable();
            rsitem = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable dtsection = rsitem.Copy();
            // Same quote-doubled EMP_NO filter and GRPID order as the other overload, so the
            // caller's indices refer to that order.
            DataRow[] dr = rsitem.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtsection.Clear();
            // Copies only the requested slice, so dtsection row 0 is dr[rowStartIndex].
            for (int i = rowStartIndex; i < rowEndIndex; i++)
            {
                dtsection.ImportRow(dr[i]);
            }

            decimal AmtESOP = 0, AmtNQTE = 0, GrossTotal = 0,
                        ESO_PRO_ES_2002 = 0, NQE_PRO_ES = 0, GROSS_PRO_ES_2002 = 0;
            if (dtsection != null && dtsection.Rows.Count > 0)
            {
                // The loop keeps the caller's indices, and i minus rowStartIndex maps back into
                // dtsection; for example, the range 15 to 20 reads dtsection rows 0 to 4.
                for (int i = rowStartIndex; i < rowEndIndex; i++)
                {
                    decimal EESOP = 0, gross_nqe = 0, Gross_so = 0;
                    if (dtsection.Rows.Count > i - rowStartIndex)
                    {
                        itemrow = dtsection.Rows[i - rowStartIndex];
                    }
                    else
                    {
                        // Blank record built the same way as in the other overload.
                        DataTable testttt = dtsection.Clone();
                        testttt.Rows.Add();
                        itemrow = testttt.Rows[0];
                        testttt.Rows[0]["RCB_NO_DESC"] = "";
                        testttt.Rows[0]["COMPY_NAME_DESC"] = "";
                        testttt.Rows[0]["SHARE_TYPE"] = "";
                        testttt.Rows[0]["DATE_SOG"] = DBNull.Value;
                        testttt.Rows[0]["DATE_ESO"] = DBNull.Value;
                        testttt.Rows[0]["PRICE_SO"] = 0;
                        testttt.Rows[0]["MKT_VAL_SOG"] = 0;
                        testttt.Rows[0]["MKT_VAL_ESO"] = 0;
                        testttt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        testttt.Rows[0]["EESOP"] = 0;
                        testttt.Rows[0]["GROSS_NQTE"] = 0;
                        testttt.Rows[0]["GROSS_SOG"] = 0;

                    }

                    sb.Append(adt.SpaceFill(s, e, ""));

                    //2.5
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    else
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));

                    //2.6
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    else
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                    //2.7
                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    else
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));

                    //2.8 2.11 2.12 2.13 2.15 2.16
                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                    //2.9 2.17 2.18 2.19 2.21 2.22 
                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                    // Same truncation to 2 digits and gross rule as the other overload.
                    EESOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                    gross_nqe = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    Gross_so = EESOP + gross_nqe;


                    sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), EESOP.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), gross_nqe.ToString(), 2, true, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), Gross_so.ToString(), 2, true, true, IsNegative));

                    // Next record starts right after the thirteenth SizeB slot.
                    s = getendB(e, 12) + 1;
                    e = s;

                    // ESOP rows granted before 2003-01-01 go to the *_PRO_ES_2002 totals; every
                    // other row goes to the ordinary totals.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        //Amendment for ESOP made before 1st Jan 2003
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            ESO_PRO_ES_2002 += EESOP;
                            NQE_PRO_ES += gross_nqe;
                            GROSS_PRO_ES_2002 += Gross_so;
                        }
                        else
                        {
                            AmtESOP += EESOP;
                            AmtNQTE += gross_nqe;
                            GrossTotal += Gross_so;
                        }
                    }
                    else
                    {
                        AmtESOP += EESOP;
                        AmtNQTE += gross_nqe;
                        GrossTotal += Gross_so;
                    }
                }
            }

            //2.20 2.10
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), AmtESOP.ToString(), 2, true, IsNegative));
            // Totals cover only the rows in the requested range.
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), ESO_PRO_ES_2002.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), AmtNQTE.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), NQE_PRO_ES.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), GrossTotal.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), GROSS_PRO_ES_2002.ToString(), 2, true, IsNegative));

            // Adds to the same item33–item38 and sum1–sum4 fields as the other overload, so calls
            // for consecutive ranges of one employee add up.
            item33 += AmtESOP;
            item34 += ESO_PRO_ES_2002;
            item35 += AmtNQTE;
            sum1 += AmtNQTE;
            item36 += NQE_PRO_ES;
            sum2 += NQE_PRO_ES;
            item37 += GrossTotal;
            sum3 += GrossTotal;
            item38 += GROSS_PRO_ES_2002;
            sum4 += GROSS_PRO_ES_2002;

            // Leaves s and e just past the totals for the next write.
            s = getendTotalB(e, 5) + 1;
            e = s;
        }

        /// <summary>
        /// Returns the start of slot Rcount in the totals layout: sValue plus the widths
        /// sizeTotalB[0] through sizeTotalB[Rcount-1]. Rcount 0 returns sValue unchanged. Example:
        /// with widths 12, 12, 12, getstartTotalB(500, 2) returns 524.
        /// </summary>
        private int getstartTotalB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue = sValue + sizeTotalB[i];
            }
            return sValue;
        }
        /// <summary>
        /// Returns the inclusive last position of slot Rcount: its start plus its own width minus
        /// one. With the widths above, getendTotalB(500, 2) returns 524 + 12 - 1 = 535. Rcount must
        /// be a valid index into sizeTotalB.
        /// </summary>
        private int getendTotalB(int sValue, int Rcount)
        {
            return getstartTotalB(sValue, Rcount) + sizeTotalB[Rcount] - 1;
        }
        /// <summary>
        /// Same offset sum over SizeB for the record layout: slot 1 starts SizeB[0] after sValue,
        /// and slot 12 starts after the first twelve widths. Example: with SizeB starting 1, 12,
        /// 40, getstartB(100, 2) returns 113.
        /// </summary>
        private int getstartB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue = sValue + SizeB[i];
            }
            return sValue;
        }
        /// <summary>
        /// Returns the inclusive end of a record slot; with the widths above, getendB(100, 2) is
        /// 113 + 40 - 1 = 152. Callers pass e here and s to getstartB, so the two cursors must hold
        /// the same value for a start and an end to describe one slot.
        /// </summary>
        private int getendB(int sValue, int Rcount)
        {
            return getstartB(sValue, Rcount) + SizeB[Rcount] - 1;
        }

        /// <summary>
        /// Writes one block of exactly 15 dt_CCSOP records for the employee to sb, padding with
        /// blank records, then six totals. It uses the same SizeB and sizeTotalB layouts and the
        /// same cursor rules as SectionB. Rows past the fifteenth are imported but not read by the
        /// loop. Totals go to item50 to item55 and to the sum1–sum4 fields shared with SectionB.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable rsitem = new DataTable();
            rsitem = DbConn.dbDataSet.Tables["dt_CCSOP"];
            DataTable dtsection = rsitem.Copy();
            // Single quotes are doubled for the filter expression, and rows are ordered by GRPID,
            // as in SectionB.
            DataRow[] dr = rsitem.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtsection.Clear();
            foreach (var value in dr)
            {
                dtsection.ImportRow(value);
            }
            // The ordinary totals start with AmtCSOP; the *_PRO_ES_2002 set takes ESOP rows
            // granted before 2003-01-01.
            decimal AmtCSOP = 0, AmtNQTE = 0, GrossTotal = 0,
                        ESO_PRO_ES_2002 = 0, NQE_PRO_ES = 0, GROSS_PRO_ES_2002 = 0;
            // Fixed at 15 records whatever the row count.
            for (int i = 0; i < 15; i++)
            {
                decimal CSOP = 0, gross_nqe = 0, Gross_so = 0;
                // A real row is used while one remains; after that the blank record takes its
                // place.
                if (dtsection != null && dtsection.Rows.Count > i)
                {
                    itemrow = dtsection.Rows[i];
                }
                else
                {
                    // The blank record fills the CSOP column where SectionB fills EESOP, so it
                    // prints zeros and adds nothing to the totals.
                    DataTable testttt = dtsection.Clone();
                    testttt.Rows.Add();
                    itemrow = testttt.Rows[0];
                    testttt.Rows[0]["RCB_NO_DESC"] = "";
                    testttt.Rows[0]["COMPY_NAME_DESC"] = "";
                    testttt.Rows[0]["SHARE_TYPE"] = "";
                    testttt.Rows[0]["DATE_SOG"] = DBNull.Value;
                    testttt.Rows[0]["DATE_ESO"] = DBNull.Value;
                    testttt.Rows[0]["PRICE_SO"] = 0;
                    testttt.Rows[0]["MKT_VAL_SOG"] = 0;
                    testttt.Rows[0]["MKT_VAL_ESO"] = 0;
                    testttt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    testttt.Rows[0]["CSOP"] = 0;
                    testttt.Rows[0]["GROSS_NQTE"] = 0;
                    testttt.Rows[0]["GROSS_SOG"] = 0;

                }

                sb.Append(adt.SpaceFill(s, e, ""));

                //3.3
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));

                //3.4
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                //3.5
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));

                //3.8 3.10 3.11 3.16 3.18 3.19 
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                //3.15 3.20 3.21 3.23 3.24 3.25 3.26
                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // The option amount comes from the CSOP column. The gross is that amount plus
                // GROSS_NQTE, each truncated to 2 digits first.
                CSOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                gross_nqe = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                Gross_so = CSOP + gross_nqe;


                // Same field widths and ZeroFill digit arguments as the SectionB records.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), CSOP.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), gross_nqe.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), Gross_so.ToString(), 2, true, true, IsNegative));

                // Next record begins after the thirteen SizeB slots of this one.
                s = getendB(e, 12) + 1;
                e = s;

                // Same split as in SectionB, written with the date test reversed. ESOP rows
                // granted on or after 2003-01-01 go to the ordinary totals and earlier ones to the
                // *_PRO_ES_2002 totals. Any other type, including the blank padding, goes to the
                // ordinary totals.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    //Amendment for ESOP made before 1st Jan 2003
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        AmtCSOP += CSOP;
                        AmtNQTE += gross_nqe;
                        GrossTotal += Gross_so;
                    }
                    else
                    {
                        // For example, a 2001 grant with CSOP 800 adds 800 to ESO_PRO_ES_2002
                        // rather than AmtCSOP.
                        ESO_PRO_ES_2002 += CSOP;
                        NQE_PRO_ES += gross_nqe;
                        GROSS_PRO_ES_2002 += Gross_so;

                    }
                }
                else
                {
                    AmtCSOP += CSOP;
                    AmtNQTE += gross_nqe;
                    GrossTotal += Gross_so;
                }

            }
            //3.17 3.22
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), AmtCSOP.ToString(), 2, true, IsNegative));
            // Six totals in SectionB's order, with AmtCSOP in the first slot, each placed by the
            // sizeTotalB widths.
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), ESO_PRO_ES_2002.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), AmtNQTE.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), NQE_PRO_ES.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), GrossTotal.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), GROSS_PRO_ES_2002.ToString(), 2, true, IsNegative));

            // item50 to item55 take the six totals; sum1 to sum4 take the NQTE and gross values
            // and add to whatever SectionB has already put there.
            item50 += AmtCSOP;
            item51 += ESO_PRO_ES_2002;
            item52 += AmtNQTE;
            sum1 += AmtNQTE;
            item53 += NQE_PRO_ES;
            sum2 += NQE_PRO_ES;
            item54 += GrossTotal;
            sum3 += GrossTotal;
            item55 += GROSS_PRO_ES_2002;
            sum4 += GROSS_PRO_ES_2002;

            // Leaves s and e just past the totals for whatever is written next.
            s = getendTotalB(e, 5) + 1;
            e = s;
        }
    }
}
