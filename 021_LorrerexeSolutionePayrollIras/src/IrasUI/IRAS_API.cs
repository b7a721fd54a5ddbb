/*
 * Writes the share-scheme sections of a fixed-width record for one employee into a shared
 * StringBuilder, and keeps running totals across calls. SectionA to SectionD each take that
 * employee's rows from a named table in DbConn.dbDataSet and write exactly 15 detail slots: the
 * real rows first, in GRPID order, then blank padding. After the slots, each section writes its
 * block of totals. Column positions come from the ref cursors s and e plus the width arrays Size,
 * sizeTotal, SizeB and sizeTotalB, which the getstart and getend helpers turn into start and end
 * columns. Each section leaves s and e just past its last total and adds its totals to instance
 * fields and to sum1 to sum4; the Get...PayCode methods fetch pay-code strings through
 * CommonAdapter.
 */
using System;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Fills section A for the employee in mainrow, using the dt_AESOP table. Per-field
        /// positions come from the Size widths and total positions from sizeTotal. On return, s and
        /// e both point one column past the fourth total, so the next section starts there.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname,
            ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            // The table must already be loaded into DbConn.dbDataSet under this name. A missing
            // table gives null here, and the Copy call below then fails.
            dt = DbConn.dbDataSet.Tables["dt_AESOP"];

            // Copying and then clearing keeps the schema but drops the rows. The import then
            // leaves newdt holding only this employee's rows, sorted by GRPID, so index i below is
            // the i-th grant in that order.
            DataTable newdt = dt.Copy();
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            newdt.Clear();
            foreach (DataRow row in rows)
            {
                newdt.ImportRow(row);
            }

            decimal item18 = 0;
            decimal item19 = 0;
            decimal item20 = 0;
            decimal item21 = 0;
            // The section always has 15 slots, so the record length does not depend on how many
            // rows the employee has. Rows after the fifteenth are neither written nor added to the
            // totals.
            for (int i = 0; i < 15; i++)
            {
                decimal itemgross19 = 0;
                decimal itemgross20 = 0;
                if (newdt.Rows.Count > i)
                {
                    itemrow = newdt.Rows[i];
                }
                else
                {
                    // The padding row is built in a clone of the schema and filled with empty
                    // text, DBNull dates and zeros. It then writes as blanks and zero amounts, and
                    // adds nothing to the totals.
                    var newdt1 = newdt.Clone();
                    newdt1.Rows.Add();
                    itemrow = newdt1.Rows[0];
                    newdt1.Rows[0]["RCB_NO_DESC"] = "";
                    newdt1.Rows[0]["COMPY_NAME_DESC"] = "";
                    newdt1.Rows[0]["SHARE_TYPE"] = "";
                    newdt1.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    newdt1.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    newdt1.Rows[0]["PRICE_SO"] = 0;
                    newdt1.Rows[0]["MKT_VAL_SOG"] = 0;
                    newdt1.Rows[0]["MKT_VAL_ESO"] = 0;
                    newdt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    newdt1.Rows[0]["GROSS_NQTE"] = 0;
                    newdt1.Rows[0]["GROSS_SOG"] = 0;
                }
                // The span from s to e is written blank before field 1. Field 1 starts at
                // getstart(s, 1), which skips Size[0] columns past s.
                sb.Append(adt.SpaceFill(s, e, ""));

                // A slot with zero shares acquired gets its reference, company and share-type
                // columns blanked. This applies to padding rows as well as real rows holding zero.
                // Its dates and amounts are still written.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    // getstart adds the widths of the earlier fields to s, and getend does the
                    // same from e and then adds this field's width minus one. For example, with s
                    // = e = 100 and widths 1 and 12 for the first two fields, field 1 runs from
                    // 101 to 112.
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));
                }

                // A DBNull date turns into an empty string, so padding rows and missing dates give
                // a blank date column. Otherwise the text is reformatted by GetDateTimeString.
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

                // Both gross amounts go through CommonAdapter.Truncate with 2 as a double and come
                // back as decimal. The same values are written below and added to the section
                // totals, so the written figures and the totals match.
                itemgross19 = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                itemgross20 = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                // Price, the two market values and the share count are passed straight from the
                // row with 5 as the precision argument. The two gross amounts use 2 and an extra
                // flag. IsNegative is passed to every column except these first and third ones.
                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), itemgross19.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), itemgross20.ToString(), 2, true, true, IsNegative));
                // This moves the cursor one column past field 11. Setting e equal to s keeps both
                // bases in step, so that getstart(s, n) and getend(e, n) line up for the next
                // slot.
                s = getend(e, 11) + 1; e = s;

                // Only ESOP grants are split by grant date. Grants made before 2003-01-01 go to
                // item20/item21 and the rest to item18/item19. Any other share type always counts
                // as the later group. Padding rows have an empty SHARE_TYPE, so they never reach
                // the date conversion, nor do ESOP rows without a DATE_SOG.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        item20 += itemgross19;
                        item21 += itemgross20;
                    }
                    else
                    {
                        item18 += itemgross19;
                        item19 += itemgross20;
                    }
                }
                else
                {
                    item18 += itemgross19;
                    item19 += itemgross20;
                }
            }

            // The first total starts at s itself and ends at e + sizeTotal[0] - 1. The order
            // written is item18, item20, item19, item21, which interleaves the later-grant and
            // earlier-grant totals.
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0), item18.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1), item20.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), item19.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), item21.ToString(), 2, true, IsNegative));

            // These instance fields and sum1 to sum4 are never reset in this method, so they add
            // up across every employee the section is called for. sum1 to sum4 receive the four
            // totals in the order they were written.
            this.item18 += item18;
            sum1 += item18;
            this.item19 += item20;
            sum2 += item20;
            this.item20 += item19;
            sum3 += item19;
            this.item21 += item21;
            sum4 += item21;

            // Leaves s and e one past the last total, ready for whatever is written next.
            s = getendTotal(e, 3) + 1; e = s;
        }

        /// <summary>
        /// Returns sValue plus the first Rcount entries of sizeTotal. With Rcount 0 it returns
        /// sValue unchanged. Rcount must stay below the array length, or indexing throws.
        /// </summary>
        private int getstartTotal(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue += sizeTotal[i];
            }
            return sValue;
        }

        /// <summary>
        /// Gives the last column of total Rcount. For example, with sValue 500 and sizeTotal
        /// starting 17, 17, getendTotal(500, 1) = 500 + 17 + 17 - 1 = 533.
        /// </summary>
        protected int getendTotal(int sValue, int Rcount)
        {
            return getstartTotal(sValue, Rcount) + sizeTotal[Rcount] - 1;
        }

        /// <summary>
        /// Moves the start column past the widths of the fields before field Rcount in the Size
        /// layout.
        /// </summary>
        private int getstart(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue += Size[i];
            }
            return sValue;
        }
        /// <summary>
        /// This is the start of field Rcount plus its Size width minus one. The start and end are
        /// therefore inclusive column positions.
        /// </summary>
        private int getend(int sValue, int Rcount)
        {
            return getstart(sValue, Rcount) + Size[Rcount] - 1;
        }


        /// <summary>
        /// Fills section B from the dt_BEESOP table. Each slot has 13 fields laid out by SizeB, and
        /// the section ends with six totals laid out by sizeTotalB. The slot filling and padding
        /// work as in SectionA.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname,
            ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_BEESOP"];

            // Narrows the table to this employee's rows in GRPID order, keeping the original
            // schema, just as in SectionA.
            DataTable newdt = dt.Copy();
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            newdt.Clear();
            foreach (DataRow row in rows)
            {
                newdt.ImportRow(row);
            }

            decimal item33 = 0;
            decimal item34 = 0;
            decimal item35 = 0;
            decimal item36 = 0;
            decimal item37 = 0;
            decimal item38 = 0;
            // This section also always has 15 slots; padding rows fill any that the employee's
            // data does not cover.
            for (int i = 0; i < 15; i++)
            {
                decimal item34col7 = 0;
                decimal item34col11 = 0;
                decimal item34col12 = 0;
                if (newdt.Rows.Count > i)
                {
                    itemrow = newdt.Rows[i];
                }
                else
                {
                    // The padding row also zeroes EESOP, which this section reads for column 10
                    // and its totals.
                    var newdt1 = newdt.Clone();
                    newdt1.Rows.Add();
                    itemrow = newdt1.Rows[0];
                    newdt1.Rows[0]["RCB_NO_DESC"] = "";
                    newdt1.Rows[0]["COMPY_NAME_DESC"] = "";
                    newdt1.Rows[0]["SHARE_TYPE"] = "";
                    newdt1.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    newdt1.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    newdt1.Rows[0]["PRICE_SO"] = 0;
                    newdt1.Rows[0]["MKT_VAL_SOG"] = 0;
                    newdt1.Rows[0]["MKT_VAL_ESO"] = 0;
                    newdt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    newdt1.Rows[0]["EESOP"] = 0;
                    newdt1.Rows[0]["GROSS_NQTE"] = 0;
                    newdt1.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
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

                // Column 12 is the sum of the truncated EESOP and GROSS_NQTE values. For example,
                // 100.00 and 50.00 give 150.00, and that figure is both written and added to the
                // totals.
                item34col7 = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                item34col11 = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                item34col12 = item34col7 + item34col11;

                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), item34col7.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), item34col11.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), item34col12.ToString(), 2, true, true, IsNegative));
                // Moves the cursor one past column 12 and brings e level with s, so the next
                // slot's offsets start from there.
                s = getendB(e, 12) + 1; e = s;

                // ESOP rows with a grant date before the cutoff go to item35, item36 and item38.
                // All other rows, including non-ESOP rows and padding, go to item33, item34 and
                // item37. For example, an early ESOP row with 100.00 and 50.00 adds 100.00, 50.00
                // and 150.00 to the first set.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        item35 += item34col7;
                        item36 += item34col11;
                        item38 += item34col12;
                    }
                    else
                    {
                        item33 += item34col7;
                        item34 += item34col11;
                        item37 += item34col12;
                    }
                }
                else
                {
                    item33 += item34col7;
                    item34 += item34col11;
                    item37 += item34col12;
                }
            }

            // Six totals are written in the order item33, item35, item34, item36, item37, item38,
            // so each later-grant figure sits next to its earlier-grant figure.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item33.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item35.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item34.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item36.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item37.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item38.ToString(), 2, true, IsNegative));

            // Adds the totals to fields that carry over between calls. sum1 to sum4 receive the
            // last four totals in the order they were written.
            this.item33 += item33;
            this.item34 += item35;
            this.item35 += item34;
            sum1 += item34;
            this.item36 += item36;
            sum2 += item36;
            this.item37 += item37;
            sum3 += item37;
            this.item38 += item38;
            sum4 += item38;
            // Leaves the cursor one past the sixth total.
            s = getendTotalB(e, 5) + 1; e = s;
        }

        /// <summary>
        /// Adds up the first Rcount widths from sizeTotalB to find where total Rcount starts.
        /// </summary>
        private int getstartTotalB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue += sizeTotalB[i];
            }
            return sValue;
        }

        /// <summary>
        /// For example, with sValue 900 and widths 17, 17 and 17, total 2 ends at 900 + 34 + 17 - 1
        /// = 950.
        /// </summary>
        private int getendTotalB(int sValue, int Rcount)
        {
            return getstartTotalB(sValue, Rcount) + sizeTotalB[Rcount] - 1;
        }

        /// <summary>
        /// Works like getstart, but adds the first Rcount widths from SizeB.
        /// </summary>
        private int getstartB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue += SizeB[i];
            }
            return sValue;
        }
        /// <summary>
        /// Returns the inclusive end column of field Rcount under the SizeB layout.
        /// </summary>
        private int getendB(int sValue, int Rcount)
        {
            return getstartB(sValue, Rcount) + SizeB[Rcount] - 1;
        }

        /// <summary>
        /// Fills section C from the dt_CCSOP table. Its layout and padding are the same as
        /// SectionB, and CSOP takes the place of EESOP in column 10.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname,
            ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            // The table is looked up by name in the shared data set, just as in the other
            // sections.
            dt = DbConn.dbDataSet.Tables["dt_CCSOP"];

            DataTable newdt = dt.Copy();
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            newdt.Clear();
            foreach (DataRow row in rows)
            {
                newdt.ImportRow(row);
            }

            decimal item50 = 0;
            decimal item51 = 0;
            decimal item52 = 0;
            decimal item53 = 0;
            decimal item54 = 0;
            decimal item55 = 0;
            for (int i = 0; i < 15; i++)
            {
                decimal item49col7 = 0;
                decimal item49col11 = 0;
                decimal item49col12 = 0;
                if (newdt.Rows.Count > i)
                {
                    itemrow = newdt.Rows[i];
                }
                else
                {
                    var newdt1 = newdt.Clone();
                    newdt1.Rows.Add();
                    itemrow = newdt1.Rows[0];
                    newdt1.Rows[0]["RCB_NO_DESC"] = "";
                    newdt1.Rows[0]["COMPY_NAME_DESC"] = "";
                    newdt1.Rows[0]["SHARE_TYPE"] = "";
                    newdt1.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    newdt1.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    newdt1.Rows[0]["PRICE_SO"] = 0;
                    newdt1.Rows[0]["MKT_VAL_SOG"] = 0;
                    newdt1.Rows[0]["MKT_VAL_ESO"] = 0;
                    newdt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    newdt1.Rows[0]["CSOP"] = 0;
                    newdt1.Rows[0]["GROSS_NQTE"] = 0;
                    newdt1.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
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

                // Column 12 is the sum of the truncated CSOP and GROSS_NQTE values. For example,
                // 20.00 and 5.00 give 25.00.
                item49col7 = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                item49col11 = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                item49col12 = item49col7 + item49col11;

                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), item49col7.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), item49col11.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), item49col12.ToString(), 2, true, true, IsNegative));
                s = getendB(e, 12) + 1; e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // The test is the inverse of the one in SectionB. Grants on or after the
                    // cutoff, and every non-ESOP row, go to item50, item52 and item54. Earlier
                    // ESOP grants go to item51, item53 and item55.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item50 += item49col7;
                        item52 += item49col11;
                        item54 += item49col12;
                    }
                    else
                    {
                        item51 += item49col7;
                        item53 += item49col11;
                        item55 += item49col12;
                    }
                }
                else
                {
                    item50 += item49col7;
                    item52 += item49col11;
                    item54 += item49col12;
                }
            }

            // The six totals are written in number order, so each even-numbered total, which also
            // takes the non-ESOP rows, comes just before its earlier-grant counterpart.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item50.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item51.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item52.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item53.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item54.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item55.ToString(), 2, true, IsNegative));

            // Adds the totals to fields that last beyond this call. sum1 to sum4 receive item52 to
            // item55, the last four totals written.
            this.item50 += item50;
            this.item51 += item51;
            this.item52 += item52;
            sum1 += item52;
            this.item53 += item53;
            sum2 += item53;
            this.item54 += item54;
            sum3 += item54;
            this.item55 += item55;
            sum4 += item55;
            s = getendTotalB(e, 5) + 1; e = s;
        }

        //eRIS
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname,
            ref int s, ref int e)
        {
            // Fills section D from the dt_DERIS table, with the same slot layout as SectionC. ERIS
            // is the column-10 source, and the ERISitem19 to ERISitem24 fields hold the running
            // totals.
            DataTable dt = new DataTable();
            // If this table is not in the data set, dt is null and the Copy call below throws.
            dt = DbConn.dbDataSet.Tables["dt_DERIS"];

            DataTable newdt = dt.Copy();
            DataRow[] rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            newdt.Clear();
            foreach (DataRow row in rows)
            {
                newdt.ImportRow(row);
            }

            decimal item50 = 0;
            decimal item51 = 0;
            decimal item52 = 0;
            decimal item53 = 0;
            decimal item54 = 0;
            decimal item55 = 0;
            for (int i = 0; i < 15; i++)
            {
                if (newdt.Rows.Count > i)
                {
                    itemrow = newdt.Rows[i];
                }
                else
                {
                    var newdt1 = newdt.Clone();
                    newdt1.Rows.Add();
                    itemrow = newdt1.Rows[0];
                    newdt1.Rows[0]["RCB_NO_DESC"] = "";
                    newdt1.Rows[0]["COMPY_NAME_DESC"] = "";
                    newdt1.Rows[0]["SHARE_TYPE"] = "";
                    newdt1.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    newdt1.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    newdt1.Rows[0]["PRICE_SO"] = 0;
                    newdt1.Rows[0]["MKT_VAL_SOG"] = 0;
                    newdt1.Rows[0]["MKT_VAL_ESO"] = 0;
                    newdt1.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    // The padding row also zeroes ERIS, so blank slots write and add zero in
                    // column 10.
                    newdt1.Rows[0]["ERIS"] = 0;
                    newdt1.Rows[0]["GROSS_NQTE"] = 0;
                    newdt1.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != decimal.Zero)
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

                // These locals are re-declared inside the loop, so each slot starts again from
                // zero.
                decimal grossvalueB = 0;
                decimal itemgross19ERIS = 0;
                decimal itemgross20ERIS = 0;

                itemgross19ERIS = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                itemgross20ERIS = Convert.ToDecimal(Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                // Column 12 is the sum of the truncated ERIS and GROSS_NQTE values. For example,
                // 12.34 and 0.66 give 13.00.
                grossvalueB = itemgross19ERIS + itemgross20ERIS;

                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), itemgross19ERIS.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), itemgross20ERIS.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), grossvalueB.ToString(), 2, true, true, IsNegative));
                s = getendB(e, 12) + 1; e = s;

                // Rows are split on the same cutoff test as SectionC: later ESOP grants and all
                // other rows go to item50, item52 and item54, and earlier ESOP grants go to the
                // odd-numbered totals.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item50 += itemgross19ERIS;
                        item52 += itemgross20ERIS;
                        item54 += grossvalueB;
                    }
                    else
                    {
                        item51 += itemgross19ERIS;
                        item53 += itemgross20ERIS;
                        item55 += grossvalueB;
                    }
                }
                else
                {
                    item50 += itemgross19ERIS;
                    item52 += itemgross20ERIS;
                    item54 += grossvalueB;
                }
            }

            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item50.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item51.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item52.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item53.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item54.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item55.ToString(), 2, true, IsNegative));

            // The local totals go into the ERISitem fields in order, so they build up across calls
            // apart from the section C fields. sum1 to sum4 receive the last four totals.
            ERISitem19 += item50;
            ERISitem20 += item51;
            ERISitem21 += item52;
            sum1 += item52;
            ERISitem22 += item53;
            sum2 += item53;
            ERISitem23 += item54;
            sum3 += item54;
            ERISitem24 += item55;
            sum4 += item55;
            s = getendTotalB(e, 5) + 1; e = s;
        }
        /// <summary>
        /// Reads a pay-code string through CommonAdapter.GetGrossSalaryPayCode, passing the shared
        /// connection, true and the item field. IRASInfo starts empty and holds whatever the
        /// adapter writes through ref.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter commonAdt = new CommonAdapter();
            string IRASInfo = string.Empty;

            bool blnRecord = commonAdt.GetGrossSalaryPayCode(ref DbConn, true, item, ref IRASInfo);

            // On failure this shows DbConn.ErrMsg on the page and closes the database before
            // returning. The caller gets IRASInfo either way, so a failure shows only through the
            // prompt and the closed connection.
            if (!blnRecord)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return IRASInfo;
            }

            return IRASInfo;
        }

        /// <summary>
        /// Follows the same steps as GetGrossPayCode but calls GetBonusPayCode. On a false result
        /// it also prompts with the error and closes the database.
        /// </summary>
        protected string GetBonusPayCode()
        {
            CommonAdapter commonAdt = new CommonAdapter();
            string IRASInfo = string.Empty;

            bool blnRecord = commonAdt.GetBonusPayCode(ref DbConn, true, item, ref IRASInfo);

            if (!blnRecord)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return IRASInfo;
            }

            return IRASInfo;
        }

        /// <summary>
        /// Follows the same steps, using GetDirectorPayCode. The string returned is whatever the
        /// adapter left in IRASInfo, or empty if it set nothing.
        /// </summary>
        protected string GetDirectorPayCode()
        {
            CommonAdapter commonAdt = new CommonAdapter();
            string IRASInfo = string.Empty;

            bool blnRecord = commonAdt.GetDirectorPayCode(ref DbConn, true, item, ref IRASInfo);

            if (!blnRecord)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return IRASInfo;
            }

            return IRASInfo;
        }

        /// <summary>
        /// Follows the same steps through the adapter's GetCommisionPayCode. A failure shows the
        /// error prompt and closes the database before returning.
        /// </summary>
        protected string GetCommissionPayCode()
        {
            CommonAdapter commonAdt = new CommonAdapter();
            string IRASInfo = string.Empty;

            bool blnRecord = commonAdt.GetCommisionPayCode(ref DbConn, true, item, ref IRASInfo);

            if (!blnRecord)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return IRASInfo;
            }

            return IRASInfo;
        }
    }
}
