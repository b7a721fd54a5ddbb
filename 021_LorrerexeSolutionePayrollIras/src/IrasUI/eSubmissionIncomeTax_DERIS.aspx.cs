/*
 * Builds fixed-width text for an employee's share-gain detail entries and their totals, reading
 * the "dt_DERIS" table from the shared DbConn.dbDataSet. Each SectionD overload selects the
 * employee's rows by EMP_NO, sorted by GRPID, and appends one fixed-width entry per row to a
 * StringBuilder. It then appends six total fields and adds those totals into page-level fields
 * (ERISitem19 to ERISitem24 and sum1 to sum4). Field positions come from the getstart/getend
 * helper families applied to the s/e cursor, which both overloads advance by ref so the caller can
 * keep writing after them. The first overload splits more than fifteen rows across two builders,
 * and the second writes a caller-chosen slice of rows.
 */
using EO.Web;
using FlexCel.Report;
using System;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.Iras;
using System.ServiceModel.Configuration;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes up to fifteen detail entries and their totals into sb. If the employee has more
        /// than fifteen rows, it writes a second block of entries and totals into sb1, continuing
        /// the same s/e positions. The incoming itemrow value is replaced before it is read. The s
        /// and e cursors must point at the start of the section on entry, and on return they point
        /// just past the last total written.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_DERIS"];
            // Copy followed by Clear leaves an empty table with the same columns, so ImportRow can
            // take rows selected from dt without any schema mismatch.
            DataTable adt_ = dt.Copy();
           
            // Single quotes in EMP_NO are doubled because DataTable filter expressions use doubled
            // quotes inside a quoted literal. Rows come back ordered by GRPID, and that order
            // decides which rows fill the first fifteen slots.
            DataRow[] drs = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            adt_.Clear();
            int index = 0;
            // Holds the rows after the first fifteen. It has the same empty schema as adt_, and
            // the sb1 block is written only when it has rows.
            DataTable dt2 = dt.Copy();
            dt2.Clear();
            // Example: with 18 matching rows, index runs 1 to 18. Rows 1 to 15 go to adt_ and rows
            // 16 to 18 go to dt2. With 15 or fewer rows, every row goes to adt_ and dt2 stays
            // empty.
            if (drs.Count() > 15)
            {
                foreach (var item in drs)
                {
                    index++;
                    if (index < 16)
                    {
                        adt_.ImportRow(item);
                    }
                    else
                    {
                        dt2.ImportRow(item);
                    }
                }
            }
            else
            {
                foreach (var item in drs)
                {
                    adt_.ImportRow(item);
                }
            }
            // These accumulators form three pairs. Items 19/21/23 collect the first-amount,
            // second-amount and combined totals for one bucket, and items 20/22/24 collect the
            // same three for the other bucket. The per-row test below picks the bucket.
            decimal item19 = 0;
            decimal item21 = 0;
            decimal item23 = 0;

            decimal item20 = 0;
            decimal item22 = 0;
            decimal item24 = 0;

            // Exactly fifteen entries are always written, so the block has a fixed length. Slots
            // without a data row are filled with a blank row.
            for (int i = 0; i < 15; i++)
            {
                if (adt_.Rows.Count > i)
                {
                    itemrow = adt_.Rows[i];
                }
                else
                {
                    // Cloning adt_ gives a one-row table with the right columns. Zero and DBNull
                    // values make the padding row print blank text, blank dates and zero amounts,
                    // and its zero amounts add nothing to the totals.
                    DataTable adt_D = adt_.Clone();
                    adt_D.Rows.Add();
                    itemrow = adt_D.Rows[0];
                    adt_D.Rows[0]["RCB_NO_DESC"] = "";
                    adt_D.Rows[0]["COMPY_NAME_DESC"] = "";
                    adt_D.Rows[0]["SHARE_TYPE"] = "";
                    adt_D.Rows[0]["DATE_SOG"] = DBNull.Value;
                    adt_D.Rows[0]["DATE_ESO"] = DBNull.Value;
                    adt_D.Rows[0]["PRICE_SO"] = 0;
                    adt_D.Rows[0]["MKT_VAL_SOG"] = 0;
                    adt_D.Rows[0]["MKT_VAL_ESO"] = 0;
                    adt_D.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    adt_D.Rows[0]["ERIS"] = 0;
                    adt_D.Rows[0]["GROSS_NQTE"] = 0;
                    adt_D.Rows[0]["GROSS_SOG"] = 0;
                }


                // At the start of each entry s equals e, so this writes the leading segment of the
                // entry before the numbered fields that follow.
                sb.Append(adt.SpaceFill(s, e, ""));

                // The three text fields are printed only when NUM_SHARE_ACQ is nonzero. A row with
                // a zero share count prints blanks here but still prints its dates and amounts
                // below.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                }

                // An empty string from ToString covers both DBNull and padding rows, and the field
                // is then space-filled. Non-empty values are reformatted by adt.GetDateTimeString
                // before padding.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                }

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                {
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                }
                decimal ERIS123 = 0;
                decimal GROSS_NQTE123 = 0;
                decimal gErIs = 0;
                // Both amounts pass through CommonAdapter.Truncate with 2 before conversion back
                // to decimal. The combined value is the sum of the two processed amounts, not of
                // the raw columns, so the printed total always equals the two printed parts.
                ERIS123 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                GROSS_NQTE123 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]),2));
                gErIs = ERIS123 + GROSS_NQTE123;

                // The fourth ZeroFill argument is 5 for price, market values and share count, and
                // 2 for the money amounts. IsNegative is passed unchanged to every numeric field.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));

                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));

                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));

                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));

                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), ERIS123.ToString(), 2, true, IsNegative));

                // Fields 11 and 12 use a ZeroFill call with one more boolean argument than fields
                // 6 to 10.
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE123.ToString(), 2, true, true, IsNegative));

                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), gErIs.ToString(), 2, true, true, IsNegative));

                // This moves the cursor to just past field 12, so the next entry starts where this
                // one ended. Reordering these lines or skipping them would make entries overlap.
                s = getendB(e, 12) + 1;
                e = s;

                // A row whose trimmed SHARE_TYPE is "ESOP" and that has a DATE_SOG is split by a
                // fixed cutoff date. On or after the cutoff it goes to items 19/21/23, and before
                // it goes to items 20/22/24. Every other row goes to items 19/21/23. Example: an
                // ESOP row dated after the cutoff with ERIS 100 and GROSS_NQTE 50 adds 100, 50 and
                // 150 to items 19, 21 and 23.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item19 = item19 + ERIS123;
                        item21 = item21 + GROSS_NQTE123;
                        item23 = item23 + gErIs;
                    }
                    else
                    {
                        item20 = item20 + ERIS123;
                        item22 = item22 + GROSS_NQTE123;
                        item24 = item24 + gErIs;
                    }
                }
                else
                {
                    item19 = item19 + ERIS123;
                    item21 = item21 + GROSS_NQTE123;
                    item23 = item23 + gErIs;
                }

            }
            // The six totals follow the fifteen entries in a fixed order: 19, 20, 21, 22, 23, 24.
            // The first total starts at s itself, and the later ones use getstartTotalB offsets.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item19.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item20.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item21.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item22.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item23.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item24.ToString(), 2, true, IsNegative));
            // These page fields are never reset here, so they build up across every SectionD call.
            // The sum fields track only items 21 to 24.
            ERISitem19 += item19;

            ERISitem20 += item20;
            ERISitem21 += item21;
            sum1 = sum1 + item21;

            ERISitem22 += item22;
            sum2 = sum2 + item22;

            ERISitem23 += item23;
            sum3 = sum3 + item23;

            ERISitem24 += item24;
            sum4 = sum4 + item24;

            // This advances the cursor past the last total, so whatever is written next, including
            // the sb1 block, starts right after it.
            s = getendTotalB(e, 5) + 1;
            e = s;

            // The second block runs only when more than fifteen rows were found. It follows the
            // same layout and bucket rules as the first, but writes into sb1.
            if (dt2.Rows.Count > 0)
            {
                // The accumulators are reset so the second block's totals cover only its own rows.
                // The page-level fields already hold the first block's amounts.
                item19 = 0;
                item21 = 0;
                item23 = 0;
                item20 = 0;
                item22 = 0;
                item24 = 0;

                for (int i = 0; i < 15; i++)
                {
                    if (dt2.Rows.Count>i)
                    {
                        itemrow = dt2.Rows[i];
                    }
                    else
                    {
                        DataTable adt_D = dt2.Clone();
                        adt_D.Rows.Add();
                        itemrow = adt_D.Rows[0];
                        adt_D.Rows[0]["RCB_NO_DESC"] = "";
                        adt_D.Rows[0]["COMPY_NAME_DESC"] = "";
                        adt_D.Rows[0]["SHARE_TYPE"] = "";
                        adt_D.Rows[0]["DATE_SOG"] = DBNull.Value;
                        adt_D.Rows[0]["DATE_ESO"] = DBNull.Value;
                        adt_D.Rows[0]["PRICE_SO"] = 0;
                        adt_D.Rows[0]["MKT_VAL_SOG"] = 0;
                        adt_D.Rows[0]["MKT_VAL_ESO"] = 0;
                        adt_D.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        adt_D.Rows[0]["ERIS"] = 0;
                        adt_D.Rows[0]["GROSS_NQTE"] = 0;
                        adt_D.Rows[0]["GROSS_SOG"] = 0;
                    }

                    // Positions continue from where the first block's totals ended, because s and
                    // e were not reset.
                    sb1.Append(adt.SpaceFill(s, e, ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    {
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    }
                    else
                    {
                        sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                    }

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    {
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    }
                    else
                    {
                        sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                    }

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    {
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    }
                    else
                    {
                        sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                    }

                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    }
                    else
                    {
                        sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                    }

                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    {
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    }
                    else
                    {
                        sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                    }
                    decimal ERIS123 = 0;
                    decimal GROSS_NQTE123 = 0;
                    decimal gErIs = 0;

                    ERIS123 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                    GROSS_NQTE123 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    gErIs = ERIS123 + GROSS_NQTE123;

                    sb1.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));

                    sb1.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));

                    sb1.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));

                    sb1.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));

                    sb1.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), ERIS123.ToString(), 2, true, IsNegative));

                    sb1.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE123.ToString(), 2, true, true, IsNegative));

                    sb1.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), gErIs.ToString(), 2, true, true, IsNegative));

                    s = getendB(e, 12) + 1;
                    e = s;

                    // The bucket split here is the same as in the first block.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            item19 = item19 + ERIS123;
                            item21 = item21 + GROSS_NQTE123;
                            item23 = item23 + gErIs;
                        }
                        else
                        {
                            item20 = item20 + ERIS123;
                            item22 = item22 + GROSS_NQTE123;
                            item24 = item24 + gErIs;
                        }
                    }
                    else
                    {
                        item19 = item19 + ERIS123;
                        item21 = item21 + GROSS_NQTE123;
                        item23 = item23 + gErIs;
                    }

                }

                // The second block's totals go into sb1 and are also added into the page-level
                // fields, so those fields cover both blocks.
                sb1.Append(adt.ZeroFill(s, getendTotalB(e, 0), item19.ToString(), 2, true, IsNegative));

                sb1.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item20.ToString(), 2, true, IsNegative));

                sb1.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item21.ToString(), 2, true, IsNegative));

                sb1.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item22.ToString(), 2, true, IsNegative));

                sb1.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item23.ToString(), 2, true, IsNegative));

                sb1.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item24.ToString(), 2, true, IsNegative));
                ERISitem19 += item19;

                ERISitem20 += item20;
                ERISitem21 += item21;
                sum1 = sum1 + item21;

                ERISitem22 += item22;
                sum2 = sum2 + item22;

                ERISitem23 += item23;
                sum3 = sum3 + item23;

                ERISitem24 += item24;
                sum4 = sum4 + item24;

                // This leaves the cursor just past the second block, ready for the caller.
                s = getendTotalB(e, 5) + 1;
                e = s;
            }

        }

        /// <summary>
        /// Writes detail entries for the rows of the employee's GRPID-sorted selection at positions
        /// rowStartIndex up to, but not including, rowEndIndex, then the six totals. Unlike the
        /// other overload, it writes one entry per selected row rather than a fixed fifteen, and it
        /// has no overflow builder. The s and e cursors behave the same way.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable adt_ = dt.Copy();

            // The same filter and sort as the other overload, so a given index refers to the same
            // row in both.
            DataRow[] drs = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            adt_.Clear();

            // Precondition: 0 <= rowStartIndex <= rowEndIndex <= drs.Length, otherwise indexing
            // drs throws. Example: with start 15 and end 20, drs[15] to drs[19] become adt_ rows 0
            // to 4.
            for (int a = rowStartIndex; a < rowEndIndex; a++)
            {
                adt_.ImportRow(drs[a]);
            }

            decimal item19 = 0;
            decimal item21 = 0;
            decimal item23 = 0;

            decimal item20 = 0;
            decimal item22 = 0;
            decimal item24 = 0;

            // When the slice is empty, no entries are written, but all six totals are still
            // written as zero and the page fields gain nothing.
            if (adt_ != null && adt_.Rows.Count > 0)
            {

                // The loop counter runs over the original indices, and subtracting rowStartIndex
                // maps each one to its position in adt_.
                for (int i = rowStartIndex; i < rowEndIndex; i++)
                {
                    if (adt_.Rows.Count > i - rowStartIndex)
                    {
                        itemrow = adt_.Rows[i - rowStartIndex];
                    }
                    else
                    {
                        DataTable adt_D = adt_.Clone();
                        adt_D.Rows.Add();
                        itemrow = adt_D.Rows[0];
                        adt_D.Rows[0]["RCB_NO_DESC"] = "";
                        adt_D.Rows[0]["COMPY_NAME_DESC"] = "";
                        adt_D.Rows[0]["SHARE_TYPE"] = "";
                        adt_D.Rows[0]["DATE_SOG"] = DBNull.Value;
                        adt_D.Rows[0]["DATE_ESO"] = DBNull.Value;
                        adt_D.Rows[0]["PRICE_SO"] = 0;
                        adt_D.Rows[0]["MKT_VAL_SOG"] = 0;
                        adt_D.Rows[0]["MKT_VAL_ESO"] = 0;
                        adt_D.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        adt_D.Rows[0]["ERIS"] = 0;
                        adt_D.Rows[0]["GROSS_NQTE"] = 0;
                        adt_D.Rows[0]["GROSS_SOG"] = 0;
                    }


                    sb.Append(adt.SpaceFill(s, e, ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    {
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                    }
                    else
                    {
                        sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                    }

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    {
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    }
                    else
                    {
                        sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                    }

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    {
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                    }
                    else
                    {
                        sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));
                    }

                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    }
                    else
                    {
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                    }

                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    {
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    }
                    else
                    {
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                    }
                    decimal ERIS123 = 0;
                    decimal GROSS_NQTE123 = 0;
                    decimal gErIs = 0;
                    ERIS123 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                    GROSS_NQTE123 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    gErIs = ERIS123 + GROSS_NQTE123;

                    sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), ERIS123.ToString(), 2, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE123.ToString(), 2, true, true, IsNegative));

                    sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), gErIs.ToString(), 2, true, true, IsNegative));

                    s = getendB(e, 12) + 1;
                    e = s;

                    // The bucket rules here match the fifteen-entry overload, so totals agree
                    // however the rows are sliced.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            item19 = item19 + ERIS123;
                            item21 = item21 + GROSS_NQTE123;
                            item23 = item23 + gErIs;
                        }
                        else
                        {
                            item20 = item20 + ERIS123;
                            item22 = item22 + GROSS_NQTE123;
                            item24 = item24 + gErIs;
                        }
                    }
                    else
                    {
                        item19 = item19 + ERIS123;
                        item21 = item21 + GROSS_NQTE123;
                        item23 = item23 + gErIs;
                    }

                }
            }
            // The six totals cover only this slice's rows and follow its last entry in the same
            // order as in the other overload.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item19.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item20.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item21.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item22.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item23.ToString(), 2, true, IsNegative));

            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item24.ToString(), 2, true, IsNegative));
            // These page-level fields build up across calls, so the caller should pass slices that
            // do not overlap to avoid counting a row twice.
            ERISitem19 += item19;

            ERISitem20 += item20;
            ERISitem21 += item21;
            sum1 = sum1 + item21;

            ERISitem22 += item22;
            sum2 = sum2 + item22;

            ERISitem23 += item23;
            sum3 = sum3 + item23;

            ERISitem24 += item24;
            sum4 = sum4 + item24;

            // On return, s and e point just past the sixth total.
            s = getendTotalB(e, 5) + 1;
            e = s;

        }
    }
}
