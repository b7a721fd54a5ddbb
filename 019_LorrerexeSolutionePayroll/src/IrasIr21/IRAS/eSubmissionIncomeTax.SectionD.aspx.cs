/*
 * Builds the share-option section of a fixed-width submission record for one employee, using that
 * employee's rows from the shared dt_DERIS table in GRPID order. Each row becomes one record: a
 * leading filler followed by twelve positioned fields, written through the adapter's SpaceFill and
 * ZeroFill. The ref cursor s/e moves past each record, so the caller gets back the position after
 * the section. After the records come six total fields, which are also added into the class
 * members ERISitem19 to ERISitem24 and sum1 to sum4, so those members carry values across calls.
 * One overload pads to fixed blocks of 15 and spills extra rows into a second builder; the other
 * writes a slice of rows chosen by the caller.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.Solution.Shared;
using System.Data;
using EPayrollLanguageJS;
using eSolution.Controllers;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes a block of 15 records into sb and, when the employee has more than 15 rows, a
        /// second block into sb1. Each block is padded with blank records to exactly 15 and closed
        /// with its own six totals. The incoming itemrow value is replaced before it is read, and
        /// s/e are left just after the last total written.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1,Boolean IsNegative, string companyname, ref int s, ref int e)
        {
            // dtetemp is read only for its rows and schema; the copies below are emptied, so
            // ImportRow fills tables with the same columns without changing the shared table.
            DataTable dtetemp = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable DERIStemp = dtetemp.Copy();
            // Doubling apostrophes keeps an EMP_NO that contains a quote inside the filter's
            // string literal; GRPID ASC decides which rows land in the first block.
            DataRow[] foundrows = dtetemp.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'","GRPID ASC");

            // Clear removes the copied rows but keeps the columns, leaving DERIStemp as an empty
            // table with the dt_DERIS schema.
            DERIStemp.Clear();
            int ERIScount = 0;
            // ERIStemp receives the rows after the fifteenth, using the same emptied-copy
            // technique.
            DataTable ERIStemp = dtetemp.Copy();
            ERIStemp.Clear();
            // Example: 20 rows put rows 1 to 15 in DERIStemp and rows 16 to 20 in ERIStemp; with
            // 15 or fewer rows ERIStemp stays empty and no second block is written.
            if(foundrows.Count() > 15)
            {
                foreach (DataRow dr in foundrows)
                {
                    ERIScount++;
                    // ERIScount is incremented before this test, so counts 1 to 15 pick the first
                    // fifteen rows.
                    if (ERIScount < 16)
                    {
                        DERIStemp.ImportRow(dr);
                    }
                    else
                    {
                        ERIStemp.ImportRow(dr);
                    }
                }
            }
            else
            {
                // With 15 or fewer rows, every row goes into the first block.
                foreach (DataRow dr in foundrows)
                {
                    DERIStemp.ImportRow(dr);
                }
            }

                // Six block totals: A, B and C gather ERIS, GROSS_NQTE and their sum for non-ESOP
                // rows and for ESOP rows granted on or after 2003-01-01; D, erisA and erisB gather
                // the same three values for ESOP rows granted before that.
                decimal totalgrossA = 0;
                decimal totalgrossB= 0;
                decimal totalgrossC = 0;
                decimal totalgrossD = 0;
                decimal totalerisA = 0;
                decimal totalerisB = 0;

                    // Always emits exactly 15 records whatever the row count, so the block keeps a
                    // fixed length.
                    for (int i = 0; i < 15; i++)
                    {
                        if (DERIStemp.Rows.Count > i)
                        {
                            // Real rows are used in GRPID order.
                            itemrow = DERIStemp.Rows[i];
                        }
                        else
                        {
                            // Builds a placeholder once the real rows run out: a one-row table
                            // with the same schema, blank text, DBNull dates and zero amounts, so
                            // the conversions below succeed and the record is written as blanks
                            // and zeros. Its SHARE_TYPE is empty, so it falls into the non-ESOP
                            // branch and adds only zeros to the totals.
                            DataTable dt = DERIStemp.Clone();
                            dt.Rows.Add();
                            itemrow = dt.Rows[0];
                            dt.Rows[0]["RCB_NO_DESC"] = "";
                            dt.Rows[0]["COMPY_NAME_DESC"] = "";
                            dt.Rows[0]["SHARE_TYPE"] = "";
                            dt.Rows[0]["DATE_SOG"] = DBNull.Value;
                            dt.Rows[0]["DATE_ESO"] = DBNull.Value;
                            dt.Rows[0]["PRICE_SO"] = 0;
                            dt.Rows[0]["MKT_VAL_SOG"] = 0;
                            dt.Rows[0]["MKT_VAL_ESO"] = 0;
                            dt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                            dt.Rows[0]["ERIS"] = 0;
                            dt.Rows[0]["GROSS_NQTE"] = 0;
                            dt.Rows[0]["GROSS_SOG"] = 0;
                        }
                        // Field 0 is written at the cursor itself, with s and e equal. Fields 1 to
                        // 12 take their bounds from getstartB/getendB, or getstart/getend for the
                        // two dates, offset from s and e.
                        sb.Append(adt.SpaceFill(s, e, ""));
                        // The reference, company name and share type are written only when
                        // NUM_SHARE_ACQ is non-zero, so a row with no shares acquired shows blank
                        // text fields even when its text columns hold values.
                        if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                            sb.Append(adt.SpaceFill(getstartB(s,1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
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


                        // DBNull.ToString() yields an empty string, so a missing date becomes a
                        // blank field and never reaches GetDateTimeString; this covers every
                        // placeholder.
                        if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                            sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                        else
                            sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                        if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                            sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                        else
                            sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                        decimal erisdecimal = 0;
                        decimal grossNQtdecimal = 0;
                        decimal EGTotal = 0;

                        // ERIS and GROSS_NQTE pass through CommonAdapter.Truncate with 2 and back
                        // to decimal. EGTotal is built from these same values, so field 12 is the
                        // sum of the values passed for fields 10 and 11; for example, 100.00 and
                        // 50.00 give 150.00.
                        erisdecimal = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                        grossNQtdecimal = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                        EGTotal = erisdecimal + grossNQtdecimal;

                        // The share price, the two market values and the share count are passed as
                        // raw column text with five decimal places; the three amounts below use
                        // two.
                        sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                        sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                        sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                        sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));

                        sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), erisdecimal.ToString(), 2, true, IsNegative));
                        // Fields 11 and 12 call a ZeroFill overload that takes one more boolean
                        // than fields 6 to 10.
                        sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), grossNQtdecimal.ToString(), 2, true, true, IsNegative));
                        sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), EGTotal.ToString(), 2, true, true, IsNegative));

                        // Moves the cursor to the position just after field 12, so the next record
                        // begins there. s and e become equal, which is the pair the next record's
                        // field 0 is written with.
                        s = getendB(e, 12) + 1;
                        e = s;


                        // Splits the totals by share type and grant date. Example: an ESOP row
                        // granted before 2003-01-01 with ERIS 100.00 and GROSS_NQTE 50.00 adds
                        // 100.00 to totalgrossD, 50.00 to totalerisA and 150.00 to totalerisB; the
                        // same row granted on or after that date adds them to totalgrossA,
                        // totalgrossB and totalgrossC.
                        if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                        {

                            // Convert.ToDateTime is applied to DATE_SOG only for ESOP rows, so an
                            // ESOP row must carry a grant date for this comparison to succeed.
                            if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                            {
                                totalgrossA = totalgrossA + erisdecimal;
                                totalgrossB = totalgrossB + grossNQtdecimal;
                                totalgrossC = totalgrossC + EGTotal;
                            }
                            else
                            {
                                totalgrossD = totalgrossD + erisdecimal;
                                totalerisA = totalerisA + grossNQtdecimal;
                                totalerisB = totalerisB + EGTotal;
                            }
                        }
                        else
                        {

                            // Every non-ESOP row, blank placeholders included, counts toward A, B
                            // and C whatever its date.
                            totalgrossA = totalgrossA + erisdecimal;
                            totalgrossB = totalgrossB + grossNQtdecimal;
                            totalgrossC = totalgrossC + EGTotal;
                        }
                    }
                    // Totals are written in the order A, D, B, erisA, C, erisB. That gives ERIS,
                    // gross and combined amounts, each as a pair with the later-grant group first
                    // and the earlier-grant group second. The first total starts at s itself; the
                    // other five use getstartTotalB/getendTotalB offsets.
                    sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), totalgrossA.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), totalgrossD.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), totalgrossB.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), totalerisA.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), totalgrossC.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), totalerisB.ToString(), 2, true, IsNegative));

                    // The block totals are added to class members rather than assigned, so the
                    // members keep accumulating across every SectionD call and every block. sum1
                    // to sum4 receive only the last four of the six totals.
                    ERISitem19 = ERISitem19 + totalgrossA;
                    ERISitem20 = ERISitem20 + totalgrossD;
                    ERISitem21 = ERISitem21 + totalgrossB;
                    sum1 = sum1 + totalgrossB;
                    ERISitem22 = ERISitem22 + totalerisA;
                    sum2 = sum2 + totalerisA;
                    ERISitem23 = ERISitem23 + totalgrossC;
                    sum3 = sum3 + totalgrossC;
                    ERISitem24 = ERISitem24 + totalerisB;
                    sum4 = sum4 + totalerisB;
                    // Leaves the cursor just past the last total field, ready for the second block
                    // or the caller.
                    s = getendTotalB(e, 5) + 1;
                    e = s;

                    // The second block is written only when the employee has more than 15 rows. It
                    // goes to sb1, but its positions continue from where the first block's totals
                    // ended instead of starting over.
                    if (ERIStemp.Rows.Count > 0)
                    {
                        // The totals restart at zero, so the second block reports only its own
                        // rows; the class members below still receive both blocks.
                        totalgrossA = 0;
                        totalgrossB = 0;
                        totalgrossC = 0;
                        totalgrossD = 0;
                        totalerisA = 0;
                        totalerisB = 0;

                        // Mirrors the first block record for record, reading ERIStemp and writing
                        // to sb1. With 5 overflow rows, this block gets 5 real records and 10
                        // placeholders.
                        for (int i = 0; i < 15; i++)
                        {
                            if (ERIStemp.Rows.Count > i)
                            {
                                itemrow = ERIStemp.Rows[i];
                            }
                            else
                            {
                                DataTable dt = ERIStemp.Clone();
                                dt.Rows.Add();
                                itemrow = dt.Rows[0];
                                dt.Rows[0]["RCB_NO_DESC"] = "";
                                dt.Rows[0]["COMPY_NAME_DESC"] = "";
                                dt.Rows[0]["SHARE_TYPE"] = "";
                                dt.Rows[0]["DATE_SOG"] = DBNull.Value;
                                dt.Rows[0]["DATE_ESO"] = DBNull.Value;
                                dt.Rows[0]["PRICE_SO"] = 0;
                                dt.Rows[0]["MKT_VAL_SOG"] = 0;
                                dt.Rows[0]["MKT_VAL_ESO"] = 0;
                                dt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                                dt.Rows[0]["ERIS"] = 0;
                                dt.Rows[0]["GROSS_NQTE"] = 0;
                                dt.Rows[0]["GROSS_SOG"] = 0;
                            }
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

                            decimal erisdecimal = 0;
                            decimal grossNQtdecimal = 0;
                            decimal EGTotal = 0;

                            erisdecimal = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                            grossNQtdecimal = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                            EGTotal = erisdecimal + grossNQtdecimal;

                            sb1.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                            sb1.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                            sb1.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                            sb1.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));

                            sb1.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), erisdecimal.ToString(), 2, true, IsNegative));
                            sb1.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), grossNQtdecimal.ToString(), 2, true, true, IsNegative));
                            sb1.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), EGTotal.ToString(), 2, true, true, IsNegative));

                            // Moves the cursor past this record, exactly as in the first block.
                            s = getendB(e, 12) + 1;
                            e = s;


                            if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                            {

                                if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                                {
                                    totalgrossA = totalgrossA + erisdecimal;
                                    totalgrossB = totalgrossB + grossNQtdecimal;
                                    totalgrossC = totalgrossC + EGTotal;
                                }
                                else
                                {
                                    totalgrossD = totalgrossD + erisdecimal;
                                    totalerisA = totalerisA + grossNQtdecimal;
                                    totalerisB = totalerisB + EGTotal;
                                }
                            }
                            else
                            {

                                totalgrossA = totalgrossA + erisdecimal;
                                totalgrossB = totalgrossB + grossNQtdecimal;
                                totalgrossC = totalgrossC + EGTotal;
                            }
                        }
                        // Writes the second block's totals in the same A, D, B, erisA, C, erisB
                        // order, into sb1.
                        sb1.Append(adt.ZeroFill(s, getendTotalB(e, 0), totalgrossA.ToString(), 2, true, IsNegative));
                        sb1.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), totalgrossD.ToString(), 2, true, IsNegative));
                        sb1.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), totalgrossB.ToString(), 2, true, IsNegative));
                        sb1.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), totalerisA.ToString(), 2, true, IsNegative));
                        sb1.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), totalgrossC.ToString(), 2, true, IsNegative));
                        sb1.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), totalerisB.ToString(), 2, true, IsNegative));

                        // Adds the second block's totals to the same class members as the first
                        // block.
                        ERISitem19 = ERISitem19 + totalgrossA;
                        ERISitem20 = ERISitem20 + totalgrossD;
                        ERISitem21 = ERISitem21 + totalgrossB;
                        sum1 = sum1 + totalgrossB;
                        ERISitem22 = ERISitem22 + totalerisA;
                        sum2 = sum2 + totalerisA;
                        ERISitem23 = ERISitem23 + totalgrossC;
                        sum3 = sum3 + totalgrossC;
                        ERISitem24 = ERISitem24 + totalerisB;
                        sum4 = sum4 + totalerisB;
                        // Returns the cursor through the ref parameters, positioned just after the
                        // second block's totals.
                        s = getendTotalB(e, 5) + 1;
                        e = s;
                    }
        }

        /// <summary>
        /// Writes foundrows[rowStartIndex] through foundrows[rowEndIndex − 1] as records, then six
        /// totals, all into sb. Unlike the other overload it neither pads to 15 nor splits into a
        /// second builder; it writes exactly rowEndIndex − rowStartIndex records. rowEndIndex must
        /// not exceed the employee's row count, or indexing foundrows throws. An empty range writes
        /// no records but still writes six zero totals and moves the cursor past them.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex ,Boolean IsNegative, string companyname, ref int s, ref int e)
        {
            // Uses the same filter and order as the other overload, so an index means the same row
            // in both. With 20 rows, calls with 0 to 15 and then 15 to 20 cover the same rows as
            // the split there.
            DataTable dtetemp = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable DERIStemp = dtetemp.Copy();

            DataRow[] foundrows = dtetemp.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");

            DERIStemp.Clear();

            // Only the requested slice is imported into the emptied copy.
            for (int i = rowStartIndex; i < rowEndIndex; i++)
            {
                DERIStemp.ImportRow(foundrows[i]);
            }

            decimal totalgrossA = 0;
            decimal totalgrossB = 0;
            decimal totalgrossC = 0;
            decimal totalgrossD = 0;
            decimal totalerisA = 0;
            decimal totalerisB = 0;

            if (DERIStemp != null && DERIStemp.Rows.Count > 0)
            {
                // The loop keeps the caller's indices, and i − rowStartIndex maps them to 0-based
                // positions in DERIStemp. Example: a range of 15 to 20 reads DERIStemp rows 0 to
                // 4.
                for (int i = rowStartIndex; i < rowEndIndex; i++)
                {
                    if (DERIStemp.Rows.Count > i - rowStartIndex)
                    {
                        itemrow = DERIStemp.Rows[i - rowStartIndex];
                    }
                    else
                    {
                        DataTable dt = DERIStemp.Clone();
                        dt.Rows.Add();
                        itemrow = dt.Rows[0];
                        dt.Rows[0]["RCB_NO_DESC"] = "";
                        dt.Rows[0]["COMPY_NAME_DESC"] = "";
                        dt.Rows[0]["SHARE_TYPE"] = "";
                        dt.Rows[0]["DATE_SOG"] = DBNull.Value;
                        dt.Rows[0]["DATE_ESO"] = DBNull.Value;
                        dt.Rows[0]["PRICE_SO"] = 0;
                        dt.Rows[0]["MKT_VAL_SOG"] = 0;
                        dt.Rows[0]["MKT_VAL_ESO"] = 0;
                        dt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        dt.Rows[0]["ERIS"] = 0;
                        dt.Rows[0]["GROSS_NQTE"] = 0;
                        dt.Rows[0]["GROSS_SOG"] = 0;
                    }
                    // Records use the same field layout, blanking rule and decimal places as the
                    // other overload.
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

                    decimal erisdecimal = 0;
                    decimal grossNQtdecimal = 0;
                    decimal EGTotal = 0;

                    // The same two-place values feed both the written fields and EGTotal.
                    erisdecimal = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                    grossNQtdecimal = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    EGTotal = erisdecimal + grossNQtdecimal;

                    sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), erisdecimal.ToString(), 2, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), grossNQtdecimal.ToString(), 2, true, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), EGTotal.ToString(), 2, true, true, IsNegative));

                    s = getendB(e, 12) + 1;
                    e = s;


                    // Splits the totals by share type and grant date in the same way as the other
                    // overload.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {

                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            totalgrossA = totalgrossA + erisdecimal;
                            totalgrossB = totalgrossB + grossNQtdecimal;
                            totalgrossC = totalgrossC + EGTotal;
                        }
                        else
                        {
                            totalgrossD = totalgrossD + erisdecimal;
                            totalerisA = totalerisA + grossNQtdecimal;
                            totalerisB = totalerisB + EGTotal;
                        }
                    }
                    else
                    {

                        totalgrossA = totalgrossA + erisdecimal;
                        totalgrossB = totalgrossB + grossNQtdecimal;
                        totalgrossC = totalgrossC + EGTotal;
                    }
                }
            }
            // Totals are written in the same A, D, B, erisA, C, erisB order, starting at s.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), totalgrossA.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), totalgrossD.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), totalgrossB.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), totalerisA.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), totalgrossC.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), totalerisB.ToString(), 2, true, IsNegative));

            // Accumulates into the same class members as the other overload, so any mix of the two
            // overloads adds into one set of running totals.
            ERISitem19 = ERISitem19 + totalgrossA;
            ERISitem20 = ERISitem20 + totalgrossD;
            ERISitem21 = ERISitem21 + totalgrossB;
            sum1 = sum1 + totalgrossB;
            ERISitem22 = ERISitem22 + totalerisA;
            sum2 = sum2 + totalerisA;
            ERISitem23 = ERISitem23 + totalgrossC;
            sum3 = sum3 + totalgrossC;
            ERISitem24 = ERISitem24 + totalerisB;
            sum4 = sum4 + totalerisB;
            // Leaves the cursor, through the ref parameters, just past the last total.
            s = getendTotalB(e, 5) + 1;
            e = s;
        }
    }
}
