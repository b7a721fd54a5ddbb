/*
 * Builds the fixed-width share-scheme part of a per-employee submission record. SectionA,
 * SectionB, SectionC and SectionD each read one table from DbConn.dbDataSet and take that
 * employee's rows, up to 15. They append each row's fields, then the section totals, to the shared
 * StringBuilder. The current position travels in the ref parameters s and e, and the
 * getstart/getend helper families move it by adding widths from Size, SizeB, sizeTotal and
 * sizeTotalB. The sections must therefore run in the record's column order, each starting from the
 * s and e the previous writer left. Totals are also added into class fields (item18 and on,
 * ERISitem19 and on, sum1 to sum4) that accumulate across calls, and three getters fetch pay codes
 * through CommonAdapter.
 */
using AjaxControlToolkit;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using RestSharp;
using Lorrerex.eSolution.ePayroll.Adapters;

using Lorrerex.eSolution.Class;

using EO.Web;
using MsgBox = Lorrerex.WebUtil.MsgBox;
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {

        #region Section Add


        #endregion
        #region Private Funtion

        #region Section A


        /// <summary>
        /// Writes 15 record slots for the employee's dt_AESOP rows, then four totals, and leaves s
        /// and e on the first position after the last total. Each slot opens with a SpaceFill over
        /// s..e, then eleven fields whose bounds come from getstart and getend over Size, measured
        /// from that slot's s and e.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {

            DataTable dt = new DataTable();
            // The table is looked up by name in the shared data set, so it must be loaded before
            // this runs; if it is absent the indexer returns null and the Copy below throws.
            dt = DbConn.dbDataSet.Tables["dt_AESOP"];
            // Copy followed by Clear leaves an empty table with the same columns, ready for
            // ImportRow to take just this employee's rows.
            DataTable dtclone = dt.Copy();
            // Doubling single quotes keeps an employee number containing an apostrophe a valid
            // literal in the filter expression; sorting by GRPID fixes the order rows fill the
            // slots.
            DataRow[] arrayrow = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtclone.Clear();
            foreach (DataRow row in arrayrow)
            {
                dtclone.ImportRow(row);
            }

            // Totals for this call only; they are written after the 15 slots and then folded into
            // the class-wide fields.
            decimal tpmItem18 = 0, tpmItem19 = 0, tpmItem20 = 0, tpmItem21 = 0;
            // Exactly 15 slots are always written, so the record length doesn't depend on the
            // employee's row count; a sixteenth row or later is neither written nor totalled.
            for (int i = 0; i < 15; i++) // array loop
            {
                #region record calc
                decimal g16 = 0;
                decimal g18 = 0;

                // Past the last real row a blank row stands in. Example: with 2 rows, slots 0 and
                // 1 use real data and slots 2 to 14 use the blank row.
                if (dtclone.Rows.Count > i)
                    itemrow = dtclone.Rows[i];
                else
                {
                    // Clone gives the same columns with no rows, so the blank row has everything
                    // the writers read; text gets empty strings, dates DBNull and amounts zero, so
                    // the decimal conversions below never meet DBNull on padding rows.
                    DataTable tmpdt = dtclone.Clone();
                    tmpdt.Rows.Add();
                    itemrow = tmpdt.Rows[0];
                    tmpdt.Rows[0]["RCB_NO_DESC"] = "";
                    tmpdt.Rows[0]["COMPY_NAME_DESC"] = "";
                    tmpdt.Rows[0]["SHARE_TYPE"] = "";
                    tmpdt.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    tmpdt.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    tmpdt.Rows[0]["PRICE_SO"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_SOG"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_ESO"] = 0;
                    tmpdt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    tmpdt.Rows[0]["GROSS_NQTE"] = 0;
                    tmpdt.Rows[0]["GROSS_SOG"] = 0;
                }
                #endregion

                // On the first pass s and e come from the caller; on later passes e was set equal
                // to s at the end of the previous slot.
                sb.Append(adt.SpaceFill(s, e, ""));


                // A zero share count blanks the three text fields even when the row holds text, so
                // a zero-quantity row prints like a padding row.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"])!=0)
                sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)  
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));

                // DBNull.Value.ToString() yields an empty string, so this test catches a null date
                // and writes spaces rather than calling GetDateTimeString.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // The amount passes through CommonAdapter.Truncate with 2 via double and back to
                // decimal; the same g16 and g18 values feed both the slot fields and the totals,
                // so a slot and its total agree.
                g16 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                g18 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));



                // The price, market value and share count fields pass 5 as ZeroFill's fourth
                // argument, while the two amounts below pass 2.
                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), g16.ToString(), 2, true, true, IsNegative));// G16
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), g18.ToString(), 2, true, true, IsNegative));  //G18
                // Moves s past field 11 so the next slot starts right after this one, and sets e
                // to match. Example: if getend(e, 11) is 250, the next slot starts at 251.
                s = getend(e, 11) + 1;
                e = s;

                // Only ESOP rows with a grant date have it read. ESOP grants dated before
                // 1 January 2003 add into items 19 and 21. Every other row adds into items 18 and 20.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // Example: a grant dated 2002-12-31 adds g16 to item 19 and g18 to item 21,
                    // while one dated 2003-01-01 adds them to items 18 and 20.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        tpmItem19 += g16;
                        tpmItem21 += g18;

                    }
                    else
                    {
                        tpmItem18 += g16;
                        tpmItem20 += g18;

                    }
                }
                else
                {
                    tpmItem18 += g16;
                    tpmItem20 += g18;

                }
            }
            // The first total starts at s, and each later one steps through the sizeTotal widths;
            // after the loop e equals s, so both helpers measure from the same point.
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0), tpmItem18.ToString(), 2, true, IsNegative)); //total  item18
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1), tpmItem19.ToString(), 2, true, IsNegative));//total item19  
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), tpmItem20.ToString(), 2, true, IsNegative));//total item20
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), tpmItem21.ToString(), 2, true, IsNegative));//total item21
            // The item fields keep running totals across every call, and sum1 to sum4 take this
            // section's four totals in order; sections B to D add into the same sum fields.
            item18 += tpmItem18;
            sum1 += tpmItem18;
            item19 += tpmItem19;
            sum2 += tpmItem19;
            item20 += tpmItem20;
            sum3 += tpmItem20;
            item21 += tpmItem21;
            sum4 += tpmItem21;
            // Leaves s and e on the first position after item 21 so the next writer continues from
            // there.
            s = getendTotal(e, 3) + 1;
            e = s;

        }

        /// <summary>
        /// Returns sValue plus the first Rcount widths of sizeTotal, the start of total column
        /// Rcount. Example: with sValue 300 and sizeTotal beginning {12, 12}, getstartTotal(300, 2)
        /// is 324 and getstartTotal(300, 0) is 300.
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
        /// Inclusive end of total column Rcount: its start plus its own width minus one. Continuing
        /// the example with sizeTotal[2] = 12, getendTotal(300, 2) is 324 + 12 - 1 = 335. Rcount
        /// must be below sizeTotal's length.
        /// </summary>
        protected int getendTotal(int sValue, int Rcount)
        {
            return getstartTotal(sValue, Rcount) + sizeTotal[Rcount] - 1;
        }

        /// <summary>
        /// Same running sum over Size, giving the start of slot field Rcount relative to the slot's
        /// start.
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
        /// Inclusive end of slot field Rcount. Example: with Size beginning {1, 12} and sValue 100,
        /// getstart(100, 1) is 101 and getend(100, 1) is 101 + 12 - 1 = 112.
        /// </summary>
        private int getend(int sValue, int Rcount)
        {
            return getstart(sValue, Rcount) + Size[Rcount] - 1;
        }

        #endregion

        #region Section B

        /// <summary>
        /// Same slot-and-total pattern as SectionA over dt_BEESOP, but each slot has twelve fields
        /// with widths from SizeB, and six totals follow using sizeTotalB.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {

            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable dtclone = dt.Copy();
            DataRow[] arrayrow = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtclone.Clear();
            foreach (DataRow row in arrayrow)
            {
                dtclone.ImportRow(row);
            }

            decimal tpmItem33 = 0, tpmItem34 = 0, tpmItem35 = 0, tpmItem36 = 0, tpmItem37 = 0, tpmItem38 = 0;
            for (int i = 0; i < 15; i++) // array loop
            {
                #region record calc
                decimal g16 = 0;
                decimal b16 = 0;
                decimal g18 = 0;

                if (dtclone.Rows.Count > i)
                    itemrow = dtclone.Rows[i];
                else
                {
                    DataTable tmpdt = dtclone.Clone();
                    tmpdt.Rows.Add();
                    itemrow = tmpdt.Rows[0];
                    tmpdt.Rows[0]["RCB_NO_DESC"] = "";
                    tmpdt.Rows[0]["COMPY_NAME_DESC"] = "";
                    tmpdt.Rows[0]["SHARE_TYPE"] = "";
                    tmpdt.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    tmpdt.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    tmpdt.Rows[0]["PRICE_SO"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_SOG"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_ESO"] = 0;
                    tmpdt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    // EESOP is set on the blank row because it is converted to a number for every
                    // slot below.
                    tmpdt.Rows[0]["EESOP"] = 0;
                    tmpdt.Rows[0]["GROSS_NQTE"] = 0;
                    tmpdt.Rows[0]["GROSS_SOG"] = 0;
                }
                #endregion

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

                // The two date fields take their bounds from getstart and getend over Size, while
                // the other fields use SizeB; the positions line up only while both arrays share
                // the same leading widths.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // Here g16 holds the EESOP amount and g18 holds GROSS_NQTE.
                g16 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                g18 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                // Example: an EESOP of 100.50 and GROSS_NQTE of 20.25 give b16 = 120.75, written
                // as its own field and totalled separately.
                b16 = g16 + g18;




                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), g16.ToString(), 2, true, IsNegative));// G16
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), g18.ToString(), 2, true, true, IsNegative));  //G18
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), b16.ToString(), 2, true, true, IsNegative)); // B16
                s = getendB(e, 12) + 1;
                e = s;

                // ESOP rows granted before 2003-01-01 feed items 34, 36 and 38; every other row,
                // including one with no grant date or a non-ESOP type, feeds 33, 35 and 37.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        tpmItem34 += g16;
                        tpmItem36 += g18;
                        tpmItem38 += b16;
                    }
                    else
                    {

                        tpmItem33 += g16;
                        tpmItem35 += g18;
                        tpmItem37 += b16;
                    }
                }
                else
                {

                    tpmItem33 += g16;
                    tpmItem35 += g18;
                    tpmItem37 += b16;
                }
            }

            // Six totals follow the 15 slots, starting at s and stepping through sizeTotalB.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), tpmItem33.ToString(), 2, true, IsNegative)); // item33
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), tpmItem34.ToString(), 2, true, IsNegative)); // item 34
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), tpmItem35.ToString(), 2, true, IsNegative)); // item 35
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), tpmItem36.ToString(), 2, true, IsNegative)); // item 36
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), tpmItem37.ToString(), 2, true, IsNegative)); // item 37
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), tpmItem38.ToString(), 2, true, IsNegative)); // item 38

            // Items 33 and 34 are kept only in their own fields; sum1 to sum4 receive items 35 to
            // 38.
            item33 += tpmItem33;
            item34 += tpmItem34;
            item35 += tpmItem35;
            sum1 += tpmItem35;
            item36 += tpmItem36;
            sum2 += tpmItem36;
            item37 += tpmItem37;
            sum3 += tpmItem37;
            item38 += tpmItem38;
            sum4 += tpmItem38;

            // Leaves s and e just past item 38 for the next writer.
            s = getendTotalB(e, 5) + 1;
            e = s;

        }

        /// <summary>
        /// Start of total column Rcount over sizeTotalB, shared by sections B, C and D. Example:
        /// with sizeTotalB beginning {12, 12, 12}, getstartTotalB(400, 3) is 436.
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
        /// Inclusive end of total column Rcount over sizeTotalB; Rcount must be below its length.
        /// </summary>
        private int getendTotalB(int sValue, int Rcount)
        {
            return getstartTotalB(sValue, Rcount) + sizeTotalB[Rcount] - 1;
        }

        /// <summary>
        /// Start of slot field Rcount over SizeB, used by sections B, C and D for every field
        /// except the two dates.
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
        /// Inclusive end of slot field Rcount over SizeB: start plus SizeB[Rcount] minus one.
        /// </summary>
        private int getendB(int sValue, int Rcount)
        {
            return getstartB(sValue, Rcount) + SizeB[Rcount] - 1;
        }
        #endregion

        #region Section C
        /// <summary>
        /// Same layout and helpers as SectionB over dt_CCSOP, with the CSOP amount in place of
        /// EESOP and totals 50 to 55.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {

            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_CCSOP"];
            DataTable dtclone = dt.Copy();
            DataRow[] arrayrow = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtclone.Clear();
            foreach (DataRow row in arrayrow)
            {
                dtclone.ImportRow(row);
            }

            decimal tpmItem50 = 0, tpmItem51 = 0, tpmItem52 = 0, tpmItem53 = 0, tpmItem54 = 0, tpmItem55 = 0;
            for (int i = 0; i < 15; i++) // array loop
            {
                #region record calc
                decimal g16 = 0;
                decimal g18 = 0;
                decimal c16 = 0;

                if (dtclone.Rows.Count > i)
                    itemrow = dtclone.Rows[i];
                else
                {
                    DataTable tmpdt = dtclone.Clone();
                    tmpdt.Rows.Add();
                    itemrow = tmpdt.Rows[0];
                    tmpdt.Rows[0]["RCB_NO_DESC"] = "";
                    tmpdt.Rows[0]["COMPY_NAME_DESC"] = "";
                    tmpdt.Rows[0]["SHARE_TYPE"] = "";
                    tmpdt.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    tmpdt.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    tmpdt.Rows[0]["PRICE_SO"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_SOG"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_ESO"] = 0;
                    tmpdt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    // CSOP is set on the blank row because it is converted for every slot below.
                    tmpdt.Rows[0]["CSOP"] = 0;
                    tmpdt.Rows[0]["GROSS_NQTE"] = 0;
                    tmpdt.Rows[0]["GROSS_SOG"] = 0;
                }
                #endregion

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

                // g16 holds the CSOP amount, g18 GROSS_NQTE, and c16 their sum.
                g16 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                g18 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                c16 = g16 + g18;




                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), g16.ToString(), 2, true, IsNegative));// G16
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), g18.ToString(), 2, true, true, IsNegative));  //G18
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), c16.ToString(), 2, true, true, IsNegative)); // C16
                s = getendB(e, 12) + 1;
                e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // Written as on-or-after: ESOP rows granted on or after 2003-01-01, and every
                    // non-ESOP or undated row, feed 50, 52 and 54; earlier ESOP grants feed 51, 53
                    // and 55.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        tpmItem50 += g16;
                        tpmItem52 += g18;
                        tpmItem54 += c16;
                    }
                    else
                    {
                        tpmItem51 += g16;
                        tpmItem53 += g18;
                        tpmItem55 += c16;
                    }
                }
                else
                {

                    tpmItem50 += g16;
                    tpmItem52 += g18;
                    tpmItem54 += c16;
                }
            }

            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), tpmItem50.ToString(), 2, true, IsNegative)); // item50
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), tpmItem51.ToString(), 2, true, IsNegative)); // item 51
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), tpmItem52.ToString(), 2, true, IsNegative)); // item 52
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), tpmItem53.ToString(), 2, true, IsNegative)); // item 53
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), tpmItem54.ToString(), 2, true, IsNegative)); // item 54
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), tpmItem55.ToString(), 2, true, IsNegative)); // item 55

            // Items 50 and 51 stay in their own fields; sum1 to sum4 receive items 52 to 55.
            item50 += tpmItem50;
            item51 += tpmItem51;
            item52 += tpmItem52;
            sum1 += tpmItem52;
            item53 += tpmItem53;
            sum2 += tpmItem53;
            item54 += tpmItem54;
            sum3 += tpmItem54;
            item55 += tpmItem55;
            sum4 += tpmItem55;
            // Leaves s and e just past item 55 for the next writer.
            s = getendTotalB(e, 5) + 1;
            e = s;

        }
        #endregion

        #region Section D
        /// <summary>
        /// Same layout and helpers as SectionB over dt_DERIS, with the ERIS amount in place of
        /// EESOP and totals numbered 19 to 24. These go into ERISitem fields, kept apart from
        /// SectionA's item19 to item21.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {

            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable dtclone = dt.Copy();
            DataRow[] arrayrow = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtclone.Clear();
            foreach (DataRow row in arrayrow)
            {
                dtclone.ImportRow(row);
            }

            decimal tpmItem19 = 0, tpmItem20 = 0, tpmItem21 = 0, tpmItem22 = 0, tpmItem23 = 0, tpmItem24 = 0;
            for (int i = 0; i < 15; i++) // array loop
            {
                #region record calc
                decimal g16 = 0;
                decimal g18 = 0;
                decimal i16 = 0;

                if (dtclone.Rows.Count > i)
                    itemrow = dtclone.Rows[i];
                else
                {
                    DataTable tmpdt = dtclone.Clone();
                    tmpdt.Rows.Add();
                    itemrow = tmpdt.Rows[0];
                    tmpdt.Rows[0]["RCB_NO_DESC"] = "";
                    tmpdt.Rows[0]["COMPY_NAME_DESC"] = "";
                    tmpdt.Rows[0]["SHARE_TYPE"] = "";
                    tmpdt.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    tmpdt.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    tmpdt.Rows[0]["PRICE_SO"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_SOG"] = 0;
                    tmpdt.Rows[0]["MKT_VAL_ESO"] = 0;
                    tmpdt.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    // ERIS is set on the blank row because it is converted for every slot below.
                    tmpdt.Rows[0]["ERIS"] = 0;
                    tmpdt.Rows[0]["GROSS_NQTE"] = 0;
                    tmpdt.Rows[0]["GROSS_SOG"] = 0;
                }
                #endregion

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

                // g16 holds the ERIS amount, g18 GROSS_NQTE, and i16 their sum.
                g16 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                g18 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                i16 = g16 + g18;




                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), g16.ToString(), 2, true, IsNegative));// G16
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), g18.ToString(), 2, true, true, IsNegative));  //G18
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), i16.ToString(), 2, true, true, IsNegative)); // I16
                s = getendB(e, 12) + 1;
                e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // ESOP rows granted on or after 2003-01-01 and all other rows feed 19, 21 and
                    // 23; earlier ESOP grants feed 20, 22 and 24.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        tpmItem19 += g16;
                        tpmItem21 += g18;
                        tpmItem23 += i16;
                    }
                    else
                    {
                        tpmItem20 += g16;
                        tpmItem22 += g18;
                        tpmItem24 += i16;
                    }
                }
                else
                {

                    tpmItem19 += g16;
                    tpmItem21 += g18;
                    tpmItem23 += i16;
                }
            }

            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), tpmItem19.ToString(), 2, true, IsNegative)); // item19
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), tpmItem20.ToString(), 2, true, IsNegative)); // item 20
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), tpmItem21.ToString(), 2, true, IsNegative)); // item 21
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), tpmItem22.ToString(), 2, true, IsNegative)); // item 22
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), tpmItem23.ToString(), 2, true, IsNegative)); // item 23
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), tpmItem24.ToString(), 2, true, IsNegative)); // item 24

            // ERISitem19 and ERISitem20 stay in their own fields; sum1 to sum4 receive items 21 to
            // 24.
            ERISitem19 += tpmItem19;
            ERISitem20 += tpmItem20;
            ERISitem21 += tpmItem21;
            sum1 += tpmItem21;
            ERISitem22 += tpmItem22;
            sum2 += tpmItem22;
            ERISitem23 += tpmItem23;
            sum3 += tpmItem23;
            ERISitem24 += tpmItem24;
            sum4 += tpmItem24;
            // Leaves s and e just past item 24 for the next writer.
            s = getendTotalB(e, 5) + 1;
            e = s;

        }

        #endregion

        /// <summary>
        /// Fetches the gross salary pay code through CommonAdapter, passing the shared DbConn by
        /// ref and this.item.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sGrsSalCode = String.Empty;

            bool BSucess = adt.GetGrossSalaryPayCode(ref this.DbConn, true, this.item, ref sGrsSalCode);

            // On failure DbConn.ErrMsg is shown in an error prompt and CloseDB is called before
            // returning. Callers should expect the connection to be closed after a failed lookup.
            // The result is whatever the adapter left in the ref string, which starts empty.
            if (!BSucess)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
                return sGrsSalCode;
            }
            else
                return sGrsSalCode;
        }

        /// <summary>
        /// Fetches the bonus pay code the same way; on failure it shows DbConn.ErrMsg, calls
        /// CloseDB and returns the ref string as the adapter left it.
        /// </summary>
        protected string GetBonusPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sbonusCode = string.Empty;

            bool BSucess = adt.GetBonusPayCode(ref this.DbConn, true, this.item, ref sbonusCode);

            if (!BSucess)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
                return sbonusCode;
            }
            else
                return sbonusCode;

        }

        /// <summary>
        /// Fetches the director pay code the same way; on failure it shows DbConn.ErrMsg, calls
        /// CloseDB and returns the ref string as the adapter left it.
        /// </summary>
        protected string GetDirectorPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string sboardrCode = string.Empty;

            bool BSucess = adt.GetDirectorPayCode(ref this.DbConn, true, this.item, ref sboardrCode);

            if (!BSucess)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
                return sboardrCode;
            }
            else
                return sboardrCode;
        }

        #endregion
    }
}
