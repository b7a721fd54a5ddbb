/*
 * Writes an employee's share-option rows into fixed-width record text. SectionB reads table
 * dt_BEESOP and SectionC reads dt_CCSOP from DbConn.dbDataSet, keeps only the rows whose EMP_NO
 * matches mainrow, and orders them by GRPID. Each row becomes one run of fixed-width fields, and
 * each block of rows ends with six total fields. Field positions come from the ref offsets s and e
 * plus the width arrays SizeB and sizeTotalB, summed by the getstartB/getendB and
 * getstartTotalB/getendTotalB helpers. Each section moves s and e past what it wrote, so the next
 * write continues the same offset count. Block totals are split by share type and grant date, then
 * added into page-level fields that calls on this page share.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;
using System.Text;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePayroll.Iras;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes the first 15 of the employee's dt_BEESOP rows into sb and, when there are more,
        /// the next 15 into sb1. Each block always takes 15 row slots, padded with blank rows, and
        /// is followed by its six totals. A block's length therefore does not depend on how many
        /// rows the employee has. Offsets run on from sb into sb1 through the shared s and e.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dtNotRpt = new DataTable();
            // The table comes from the page's shared data set and must already be loaded with the
            // columns read below. The DataTableCollection indexer returns null for an unknown
            // name, and the Copy call would then fail.
            dtNotRpt = DbConn.dbDataSet.Tables["dt_BEESOP"];

            // Copy followed by Clear on the next lines leaves an empty table with dt_BEESOP's
            // columns. ImportRow needs those matching columns to take the selected rows across
            // with their values.
            DataTable dtMaingBeesop = dtNotRpt.Copy();

            // Only this employee's rows are kept, sorted by GRPID ascending, so slot order in the
            // output follows GRPID.
            DataRow[] results = dtNotRpt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dtMaingBeesop.Clear();
           int i = 0;
           DataTable dtq = dtNotRpt.Copy();
           dtq.Clear();

           // i counts from 1, so rows 1 to 15 fill the first block and rows 16 onward go to dtq
           // for the second block. For example, 18 rows split into 15 and 3. With 15 rows or
           // fewer, all of them go to the first block and dtq stays empty.
           if(results.Count() > 15)
           {
               foreach (DataRow row in results)
               {
                   i++;
                   if(i < 16)
                   {
                       dtMaingBeesop.ImportRow(row);
                   }
                   else
                   {
                       dtq.ImportRow(row);
                   }
               }
           }
           else
           {
               foreach (DataRow row in results)
               {
                   dtMaingBeesop.ImportRow(row);
               }
           }

            decimal item45 = 0;
            decimal item46 = 0;
            decimal item47 = 0;
            decimal item40 = 0;
            decimal item41 = 0;
            decimal item39 = 0;

            #region
            // Always 15 slots. A slot past the employee's row count is written from a blank row,
            // so the block keeps its fixed size even for an employee with no rows.
            for (int r = 0; r < 15; r++)
            {
                decimal EESOP = 0;
                decimal GROSS_NQTE = 0;
                decimal totalGrossIncome = 0;
                if (dtMaingBeesop.Rows.Count > r)
                {
                    itemrow = dtMaingBeesop.Rows[r];
                }
                else
                {
                    DataTable dtitem = dtMaingBeesop.Clone();
                    dtitem.Rows.Add();
                    itemrow = dtitem.Rows[0];
                    dtitem.Rows[0]["RCB_NO_DESC"] = "";
                    dtitem.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtitem.Rows[0]["SHARE_TYPE"] = "";
                    dtitem.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    dtitem.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    dtitem.Rows[0]["PRICE_SO"] = 0;
                    dtitem.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtitem.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtitem.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtitem.Rows[0]["EESOP"] = 0;
                    dtitem.Rows[0]["GROSS_NQTE"] = 0;
                    dtitem.Rows[0]["GROSS_SOG"] = 0;
                }
                // Field 0 is space-filled between s and e. Fields 1 to 12 are placed relative to s
                // and e by summing SizeB widths, except fields 4 and 5, which use getstart and
                // getend instead.
                sb.Append(adt.SpaceFill(s, e, ""));
                // The three text fields print only when NUM_SHARE_ACQ is non-zero. A real row with
                // zero shares acquired, and every blank slot, therefore shows spaces here while
                // its number fields still print.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), (itemrow["RCB_NO_DESC"].ToString().Trim())));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), (""))); 
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), (itemrow["COMPY_NAME_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ("")));
                }
                
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), (itemrow["SHARE_TYPE"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ("")));
                }
                
                // DBNull.ToString() returns an empty string, so this test catches both missing and
                // empty dates. It writes a blank field rather than passing them to
                // GetDateTimeString.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // Both amounts go through CommonAdapter.Truncate with 2 before the total is
                // formed, and the total is added from those results. Field 12 is therefore the sum
                // of the very values printed in fields 10 and 11; for example, 100.25 and 25.50
                // give 125.75.
                EESOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]),2));
                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]),2));
                totalGrossIncome = EESOP + GROSS_NQTE;

                // Price, market values and share count pass 5 to ZeroFill, while the three money
                // fields pass 2. Fields 11 and 12 call the overload that takes an extra true
                // argument.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), EESOP.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), totalGrossIncome.ToString(), 2, true, true, IsNegative));
                
                 // Moves s to one past the end of field 12 and sets e to match, so the next slot
                 // starts right after this one. With s equal to e, s grows by the sum of SizeB[0]
                 // to SizeB[12]. If those widths totalled 200, a slot starting at 1 would leave s
                 // at 201.
                 s = getendB(e, 12) + 1;
                e = s;

                // Only ESOP grants with a DATE_SOG are split by grant date. Any other row, including
                // the blank rows, is always added to the 45/46/47 group.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // The test is >=, so a grant dated exactly 2003-01-01 counts in the 45/46/47
                    // group. Earlier grants go to 39/40/41.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item45 = item45 + EESOP;
                        item46 = item46 + GROSS_NQTE;
                        item47 = item47 + totalGrossIncome;
                    }
                    else
                    {
                        item39 = item39 + EESOP;
                        item40 = item40 + GROSS_NQTE;
                        item41 = item41 + totalGrossIncome;
                    }
                }
                else
                {
                    item45 = item45 + EESOP;
                    item46 = item46 + GROSS_NQTE;
                    item47 = item47 + totalGrossIncome;
                }
            }

            // The six totals are written in interleaved order 45, 39, 46, 40, 47, 41, pairing each
            // amount of the later-grant group with the same amount of the earlier group. The first
            // field starts at s itself, which is where getstartTotalB(s, 0) would put it.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item45.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item39.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item46.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item40.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item47.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item41.ToString(), 2, true, IsNegative));
            // Block totals leave the method only through these page-level fields. item33 to item38
            // gather section B alone, while sum1 to sum4 also receive SectionC's totals and so
            // combine both sections.
            item33 = item33 + item45;
            item34 = item34 + item39;
            item35 = item35 + item46;
            sum1 = sum1 + item46;
            item36 = item36 + item40;
            sum2 = sum2 + item40;
            item37 = item37 + item47;
            sum3 = sum3 + item47;
            item38 = item38 + item41;
            sum4 = sum4 + item41;
            // s and e move past the last total field, so the second block in sb1, or whatever the
            // caller writes next, continues the same offset count.
            s = getendTotalB(e, 5) + 1;
            e = s;
            #endregion

            // A second block is built only when more than 15 rows were found. Its accumulators are
            // reset so its own total fields cover dtq's rows alone.
            if (dtq.Rows.Count > 0)
            {
                item45 = 0;
                item46 = 0;
                item47 = 0;
                item40 = 0;
                item41 = 0;
                item39 = 0;

                #region
            // Same slot layout and padding as the first block, but appended to sb1, with offsets
            // continuing from where the first block's totals ended.
            for (int r = 0; r < 15; r++)
            {
                decimal EESOP = 0;
                decimal GROSS_NQTE = 0;
                decimal totalGrossIncome = 0;
                if (dtq.Rows.Count > r)
                {
                    itemrow = dtq.Rows[r];
                }
                else
                {
                    DataTable dtitem = dtq.Clone();
                    dtitem.Rows.Add();
                    itemrow = dtitem.Rows[0];
                    dtitem.Rows[0]["RCB_NO_DESC"] = "";
                    dtitem.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtitem.Rows[0]["SHARE_TYPE"] = "";
                    dtitem.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    dtitem.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    dtitem.Rows[0]["PRICE_SO"] = 0;
                    dtitem.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtitem.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtitem.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtitem.Rows[0]["EESOP"] = 0;
                    dtitem.Rows[0]["GROSS_NQTE"] = 0;
                    dtitem.Rows[0]["GROSS_SOG"] = 0;
                }

                // From here on every field of this block goes to sb1, never to sb.
                sb1.Append(adt.SpaceFill(s, e, ""));


                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), (itemrow["RCB_NO_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb1.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ("")));
                }
                
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), (itemrow["COMPY_NAME_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb1.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ("")));
                }
                
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), (itemrow["SHARE_TYPE"].ToString().Trim()))); 
                }
                else
                {
                    sb1.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ("")));
                }
                
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb1.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb1.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // As in the first block, the total is formed from the two values after truncation,
                // keeping fields 10 to 12 consistent.
                EESOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]),2));
                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]),2));
                totalGrossIncome = EESOP + GROSS_NQTE;
                sb1.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), EESOP.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE.ToString(), 2, true, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), totalGrossIncome.ToString(), 2, true, true, IsNegative));
                s = getendB(e, 12) + 1;
                e = s;

                // Same grant-date split as the first block: only ESOP rows with a DATE_SOG on or
                // after 2003-01-01 leave the 45/46/47 group for 39/40/41.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item45 = item45 + EESOP;
                        item46 = item46 + GROSS_NQTE;
                        item47 = item47 + totalGrossIncome;
                    }
                    else
                    {
                        item39 = item39 + EESOP;
                        item40 = item40 + GROSS_NQTE;
                        item41 = item41 + totalGrossIncome;
                    }
                }
                else
                {
                    item45 = item45 + EESOP;
                    item46 = item46 + GROSS_NQTE;
                    item47 = item47 + totalGrossIncome;
                }
            }

                // Totals for the second block use the same interleaved order and the same
                // sizeTotalB widths as the first.
                sb1.Append(adt.ZeroFill(s, getendTotalB(e, 0), item45.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item39.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item46.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item40.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item47.ToString(), 2, true, IsNegative));
                sb1.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item41.ToString(), 2, true, IsNegative));
                // The second block's totals go into the same page-level fields. item33 to item38
                // and sum1 to sum4 therefore cover the rows of both blocks, not just the last one.
                item33 = item33 + item45;
                item34 = item34 + item39;
                item35 = item35 + item46;
                sum1 = sum1 + item46;
                item36 = item36 + item40;
                sum2 = sum2 + item40;
                item37 = item37 + item47;
                sum3 = sum3 + item47;
                item38 = item38 + item41;
                sum4 = sum4 + item41;
                s = getendTotalB(e, 5) + 1;
                e = s;
                #endregion
            }
        }

        /// <summary>
        /// Writes only the rows results[rowStartIndex] up to but not including results[rowEndIndex]
        /// into sb, followed by the six totals, with no padding to 15 slots. rowEndIndex must not
        /// exceed the employee's row count, or the array index throws IndexOutOfRangeException. For
        /// example, start 15 and end 18 write three slots, for the 16th to 18th rows by GRPID.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dtNotRpt = new DataTable();
            dtNotRpt = DbConn.dbDataSet.Tables["dt_BEESOP"];

            DataTable dtMaingBeesop = dtNotRpt.Copy();


            DataRow[] results = dtNotRpt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dtMaingBeesop.Clear();

            // Rows are imported in order, so row 0 of dtMaingBeesop is results[rowStartIndex].
            for (int rowI = rowStartIndex; rowI < rowEndIndex; rowI++)
            {
                dtMaingBeesop.ImportRow(results[rowI]);
            }

            decimal item45 = 0;
            decimal item46 = 0;
            decimal item47 = 0;
            decimal item40 = 0;
            decimal item41 = 0;
            decimal item39 = 0;

            #region

            // This guard covers the slot loop only. An empty range writes no slots, but the six
            // totals below are still written, as zeros.
            if(dtMaingBeesop != null && dtMaingBeesop.Rows.Count > 0)
            {
            for (int r = rowStartIndex; r < (rowEndIndex); r++)
            {
                decimal EESOP = 0;
                decimal GROSS_NQTE = 0;
                decimal totalGrossIncome = 0;
                // Slot r maps to table row r - rowStartIndex, so with start 15 the first slot
                // reads row 0 of dtMaingBeesop.
                if (dtMaingBeesop.Rows.Count > r - rowStartIndex)
                {
                    itemrow = dtMaingBeesop.Rows[r - rowStartIndex];
                }
                else
                {
                    DataTable dtitem = dtMaingBeesop.Clone();
                    dtitem.Rows.Add();
                    itemrow = dtitem.Rows[0];
                    dtitem.Rows[0]["RCB_NO_DESC"] = "";
                    dtitem.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtitem.Rows[0]["SHARE_TYPE"] = "";
                    dtitem.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    dtitem.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    dtitem.Rows[0]["PRICE_SO"] = 0;
                    dtitem.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtitem.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtitem.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtitem.Rows[0]["EESOP"] = 0;
                    dtitem.Rows[0]["GROSS_NQTE"] = 0;
                    dtitem.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), (itemrow["RCB_NO_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ("")));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), (itemrow["COMPY_NAME_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ("")));
                }
                
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), (itemrow["SHARE_TYPE"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ("")));
                }
                
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // Same truncate-then-add step as the first overload, so the printed total matches
                // its two printed parts.
                EESOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]),2));
                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]),2));
                totalGrossIncome = EESOP + GROSS_NQTE;
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), EESOP.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), totalGrossIncome.ToString(), 2, true, true, IsNegative));
                s = getendB(e, 12) + 1;
                e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item45 = item45 + EESOP;
                        item46 = item46 + GROSS_NQTE;
                        item47 = item47 + totalGrossIncome;
                    }
                    else
                    {
                        item39 = item39 + EESOP;
                        item40 = item40 + GROSS_NQTE;
                        item41 = item41 + totalGrossIncome;
                    }
                }
                else
                {
                    item45 = item45 + EESOP;
                    item46 = item46 + GROSS_NQTE;
                    item47 = item47 + totalGrossIncome;
                }
            }
            }

            // The totals are laid out exactly as in the first overload, so a caller can split an
            // employee's rows across calls and get the same record shape for each part.
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item45.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item39.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item46.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item40.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item47.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item41.ToString(), 2, true, IsNegative));
            // Each call adds its range's totals to the page-level fields. Calls covering separate
            // ranges accumulate, and overlapping ranges count their rows again.
            item33 = item33 + item45;
            item34 = item34 + item39;
            item35 = item35 + item46;
            sum1 = sum1 + item46;
            item36 = item36 + item40;
            sum2 = sum2 + item40;
            item37 = item37 + item47;
            sum3 = sum3 + item47;
            item38 = item38 + item41;
            sum4 = sum4 + item41;
            s = getendTotalB(e, 5) + 1;
            e = s;
            #endregion
        }

        /// <summary>
        /// Returns sValue plus the widths sizeTotalB[0] to sizeTotalB[Rcount-1], which is where
        /// total field Rcount starts; for Rcount 0 it returns sValue unchanged. For example, with
        /// widths 3 and 5 and sValue 10, field 1 starts at 13.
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
        /// Gives the inclusive end of total field Rcount: its start plus its own width minus 1.
        /// With the widths above, field 1 ends at 13 + 5 - 1 = 17. Callers pass up to Rcount 5, so
        /// sizeTotalB needs at least six entries, and they pass e here but s to the start helper,
        /// which line up only while s equals e.
        /// </summary>
        private int getendTotalB(int sValue, int Rcount)
        {
            return getstartTotalB(sValue, Rcount) + sizeTotalB[Rcount] - 1;
        }

        /// <summary>
        /// Same summing as getstartTotalB, but over SizeB, the widths of the per-row fields.
        /// </summary>
        private int getstartB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue += (SizeB[i]);
            }
            return sValue;
        }

        /// <summary>
        /// Gives the inclusive end of row field Rcount. The row loops call it with Rcount up to 12,
        /// so SizeB needs at least 13 entries.
        /// </summary>
        private int getendB(int sValue, int Rcount)
        {
            return getstartB(sValue, Rcount) + (SizeB[Rcount]) - 1;
        }

        /// <summary>
        /// Writes the employee's dt_CCSOP rows into sb with the same 15-slot layout and six totals
        /// as SectionB, reading the CSOP column where SectionB reads EESOP. All matching rows are
        /// imported, but the loop writes 15 slots, so only the first 15 by GRPID appear, and there
        /// is no second block. Totals go to item50 to item55 and the shared sum1 to sum4.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dtNotRpt = new DataTable();
            dtNotRpt = DbConn.dbDataSet.Tables["dt_CCSOP"];

            DataTable dtMaingBeesop = dtNotRpt.Copy();
            DataRow[] results = dtNotRpt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dtMaingBeesop.Clear();
            foreach (DataRow row in results)
            {
                dtMaingBeesop.ImportRow(row);
            }

            decimal item45 = 0;
            decimal item46 = 0;
            decimal item47 = 0;
            decimal item40 = 0;
            decimal item41 = 0;
            decimal item39 = 0;
            #region
            for (int r = 0; r < 15; r++)
            {
                decimal CSOP = 0;
                decimal GROSS_NQTE = 0;
                decimal totalGrossIncome = 0;
                if (dtMaingBeesop.Rows.Count > r)
                {
                    itemrow = dtMaingBeesop.Rows[r];
                }
                else
                {
                    DataTable dtitem = dtMaingBeesop.Clone();
                    dtitem.Rows.Add();
                    itemrow = dtitem.Rows[0];
                    dtitem.Rows[0]["RCB_NO_DESC"] = "";
                    dtitem.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtitem.Rows[0]["SHARE_TYPE"] = "";
                    dtitem.Rows[0]["DATE_SOG"] = System.DBNull.Value;
                    dtitem.Rows[0]["DATE_ESO"] = System.DBNull.Value;
                    dtitem.Rows[0]["PRICE_SO"] = 0;
                    dtitem.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtitem.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtitem.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    // The blank row sets CSOP rather than EESOP, because CSOP is the column
                    // converted below.
                    dtitem.Rows[0]["CSOP"] = 0;
                    dtitem.Rows[0]["GROSS_NQTE"] = 0;
                    dtitem.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), (itemrow["RCB_NO_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ("")));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), (itemrow["COMPY_NAME_DESC"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ("")));
                }
                
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), (itemrow["SHARE_TYPE"].ToString().Trim()))); 
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ("")));
                }
                
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // CSOP and GROSS_NQTE are truncated with 2 before adding, so the total field
                // equals the two printed amounts.
                CSOP = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]),2));
                totalGrossIncome = CSOP + GROSS_NQTE;
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), CSOP.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_NQTE.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), totalGrossIncome.ToString(), 2, true, true, IsNegative));
                s = getendB(e, 12) + 1;
                e = s;

                // The split still tests SHARE_TYPE for ESOP together with a DATE_SOG. Every other
                // row, including blanks, adds to the 45/46/47 totals.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        item45 = item45 + CSOP;
                        item46 = item46 + GROSS_NQTE;
                        item47 = item47 + totalGrossIncome;
                    }
                    else
                    {
                        item39 = item39 + CSOP;
                        item40 = item40 + GROSS_NQTE;
                        item41 = item41 + totalGrossIncome;
                    }
                }
                else
                {
                    item45 = item45 + CSOP;
                    item46 = item46 + GROSS_NQTE;
                    item47 = item47 + totalGrossIncome;
                }
            }

            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), item45.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), item39.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), item46.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), item40.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), item47.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), item41.ToString(), 2, true, IsNegative));
            // Section C keeps its own page-level totals in item50 to item55. It also adds to sum1
            // to sum4, which SectionB adds to as well.
            item50 = item50 + item45;
            item51 = item51 + item39;
            item52 = item52 + item46;
            sum1 = sum1 + item46;
            item53 = item53 + item40;
            sum2 = sum2 + item40;
            item54 = item54 + item47;
            sum3 = sum3 + item47;
            item55 = item55 + item41;
            sum4 = sum4 + item41;
            s = getendTotalB(e, 5) + 1;
            e = s    ;
            #endregion
        }
    }
}
