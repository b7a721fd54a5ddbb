/*
 * Builds the fixed-width Section A and Section B blocks of one employee's income-tax submission
 * record, appending share-plan rows and their totals to a StringBuilder. The SectionA overloads
 * read the shared dt_AESOP table and SectionB reads dt_BEESOP. Both filter by the employee number
 * in mainrow and sort by GRPID. Field positions are offsets from the ref positions s and e:
 * getstart/getend use Size and getstartTotal/getendTotal use sizeTotal. Each method leaves s and e
 * just past what it wrote, so calls must follow output order. Totals also go into class-level
 * counters, and sum1 to sum4 are fed by both sections.
 */
using System;

using System.Data;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Section A

        /// <summary>
        /// Writes exactly 15 record slots and then four totals for the employee in mainrow. Rows
        /// past the 15th are not written, and fewer than 15 rows are padded with blank records, so
        /// the block length never depends on the data. The incoming itemrow value is replaced
        /// before it is read.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, System.Text.StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            var dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_AESOP"];
            // Copy followed by Clear keeps the dt_AESOP columns with no rows, so ImportRow below
            // adds the selected rows with every column intact.
            DataTable dt1 = dt.Copy();
            DataRow[] rows;
            // Picks this employee's rows sorted by GRPID, and that sort decides the order of
            // records in the output.
            rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dt1.Clear();
            foreach (DataRow dr in rows)
            {
                dt1.ImportRow(dr);
            }

            // The loop always runs 15 times, taking each slot from dt1 when a row exists and from
            // a blank row otherwise.
            int countrow = 15;
            decimal amtexp = 0;
            decimal amtexp1 = 0;
            decimal amtexp2 = 0;
            decimal amtexp3 = 0;
            for (int cnt = 0; cnt < countrow; cnt++)
            {
                decimal item12 = 0;
                decimal item13 = 0;
                if (dt1.Rows.Count > cnt)
                {
                    itemrow = dt1.Rows[cnt];
                }
                else
                {
                    // Past the last real row, a one-row table with dt1's schema supplies a blank
                    // record with empty text, DBNull dates and zero amounts. With 3 real rows,
                    // slots 3 to 14 take this branch, giving 12 blank records.
                    DataTable dtclone = dt1.Clone();
                    dtclone.Rows.Add();
                    itemrow = dtclone.Rows[0];
                    dtclone.Rows[0]["RCB_NO_DESC"] = "";
                    dtclone.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtclone.Rows[0]["SHARE_TYPE"] = "";
                    dtclone.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtclone.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtclone.Rows[0]["PRICE_SO"] = 0;
                    dtclone.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtclone.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtclone.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtclone.Rows[0]["GROSS_NQTE"] = 0;
                    dtclone.Rows[0]["GROSS_SOG"] = 0;
                }

                // Field 0 spans s to e, and every later field is placed from these same two
                // values. getstart(s, n) adds Size[0] through Size[n-1] to s, and getend adds
                // Size[n] - 1 more. So with s = e = 100, Size[0] = 2 and Size[1] = 10, field 1
                // spans 102 to 111.
                sb.Append(adt.SpaceFill(s, e, ""));

                // The three identity fields are blank whenever NUM_SHARE_ACQ is zero. That covers
                // the padding rows and also any real row that has no shares acquired.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim())); //c_rcb_no
                else
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));//c_company_name
                else
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));//;//c_equity_type
                else
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));

                // A DBNull date turns into an empty string, so padded or undated rows get a blank
                // date field and GetDateTimeString is never called for them.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                //c_date_sog

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                //c_date_eso

                item12 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                // Like item12 above, GROSS_SOG passes through double and CommonAdapter.Truncate
                // with 2 before returning to decimal. These adjusted values, not the raw columns,
                // are both printed and added to the totals.
                item13 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                // PRICE_SO and MKT_VAL_ESO are formatted without the IsNegative argument that the
                // other amount fields get. The four share-value fields and the share count use 5
                // decimal places, and the two gross fields use 2.
                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));//c_price_so
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));//c_mkt_val_sog
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));//c_mkt_val_eso
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));//c_num_sha
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), item12.ToString(), 2, true, true, IsNegative));//c_gross_nqte
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), item13.ToString(), 2, true, true, IsNegative)); //c_gross_sog

                // Moves both positions to the column just after field 11, so the next record
                // starts where this one ended and s equals e again.
                s = getend(e, 11) + 1;
                e = s;

                // Routes the two gross amounts into one of two total pairs. ESOP rows granted
                // before the cutoff date in the code go to amtexp2 and amtexp3, and every other
                // row, including non-ESOP and undated ones, goes to amtexp and amtexp1. For
                // example, an earlier ESOP row with GROSS_NQTE 100.00 adds 100.00 to amtexp2 only.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // The empty check above keeps DBNull out of Convert.ToDateTime, but a
                    // non-empty value that is not a date would throw here.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        amtexp2 = amtexp2 + item12;
                        amtexp3 = amtexp3 + item13;
                    }
                    else
                    {
                        amtexp = amtexp + item12;
                        amtexp1 = amtexp1 + item13;
                    }
                }
                else
                {
                    amtexp = amtexp + item12;
                    amtexp1 = amtexp1 + item13;
                }
            }
            // Totals are written as amtexp, amtexp2, amtexp1, amtexp3, so both GROSS_NQTE totals
            // come before both GROSS_SOG totals. The first spans s to getendTotal(e, 0), that is e
            // + sizeTotal[0] - 1.
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0), amtexp.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1), amtexp2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), amtexp1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), amtexp3.ToString(), 2, true, IsNegative));

            // These class-level counters keep their values between calls, so each employee's
            // totals add to whatever they already hold. sum1 to sum4 also receive Section B
            // figures.
            item18 = item18 + amtexp;
            sum1 = sum1 + amtexp;
            item19 = item19 + amtexp2;
            sum2 = sum2 + amtexp2;
            item20 = item20 + amtexp1;
            sum3 = sum3 + amtexp1;
            item21 = item21 + amtexp3;
            sum4 = sum4 + amtexp3;


            // Leaves s and e on the first column after the fourth total, where the caller's next
            // field begins.
            s = getendTotal(e, 3) + 1;
            e = s;
            return;
        }

        /// <summary>
        /// Produces the same block as the overload above, but first splits the employee's rows: the
        /// first 15 go to dt1, which drives the output, and any from the 16th on are imported into
        /// dt2.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, System.Text.StringBuilder sb, System.Text.StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            var dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_AESOP"];
            DataTable dt1 = dt.Copy();
            DataRow[] rows;
            rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dt1.Clear();
            int itemCount = 0;

            DataTable dt2 = dt.Copy();
            dt2.Clear();
            // itemCount is incremented before the test, so items 1 to 15 pass itemCount < 16. With
            // 18 rows, rows 16 to 18 land in dt2.
            if (rows.Count() > 15)
            {
                foreach (DataRow dr in rows)
                {
                    itemCount++;
                    if (itemCount < 16)
                        dt1.ImportRow(dr);
                    else
                        dt2.ImportRow(dr);
                }
            }
            else
            {
                foreach (DataRow dr in rows)
                {
                    dt1.ImportRow(dr);
                }
            }


            // As in the first overload, 15 slots are always written, and missing rows become blank
            // records.
            int countrow = 15;
            decimal amtexp = 0;
            decimal amtexp1 = 0;
            decimal amtexp2 = 0;
            decimal amtexp3 = 0;
            for (int cnt = 0; cnt < countrow; cnt++)
            {
                decimal item12 = 0;
                decimal item13 = 0;
                if (dt1.Rows.Count > cnt)
                {
                    itemrow = dt1.Rows[cnt];
                }
                else
                {
                    DataTable dtclone = dt1.Clone();
                    dtclone.Rows.Add();
                    itemrow = dtclone.Rows[0];
                    dtclone.Rows[0]["RCB_NO_DESC"] = "";
                    dtclone.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtclone.Rows[0]["SHARE_TYPE"] = "";
                    dtclone.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtclone.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtclone.Rows[0]["PRICE_SO"] = 0;
                    dtclone.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtclone.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtclone.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtclone.Rows[0]["GROSS_NQTE"] = 0;
                    dtclone.Rows[0]["GROSS_SOG"] = 0;
                }

                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim())); //c_rcb_no
                else
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));//c_company_name
                else
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));//;//c_equity_type
                else
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));

                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                //c_date_sog

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                //c_date_eso

                item12 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                item13 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));//c_price_so
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));//c_mkt_val_sog
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));//c_mkt_val_eso
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));//c_num_sha
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), item12.ToString(), 2, true, true, IsNegative));//c_gross_nqte
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), item13.ToString(), 2, true, true, IsNegative)); //c_gross_sog

                s = getend(e, 11) + 1;
                e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        amtexp2 = amtexp2 + item12;
                        amtexp3 = amtexp3 + item13;
                    }
                    else
                    {
                        amtexp = amtexp + item12;
                        amtexp1 = amtexp1 + item13;
                    }
                }
                else
                {
                    amtexp = amtexp + item12;
                    amtexp1 = amtexp1 + item13;
                }
            }
            // The totals count only the rows written above, which are the ones in dt1.
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0), amtexp.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1), amtexp2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), amtexp1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), amtexp3.ToString(), 2, true, IsNegative));

            item18 = item18 + amtexp;
            sum1 = sum1 + amtexp;
            item19 = item19 + amtexp2;
            sum2 = sum2 + amtexp2;
            item20 = item20 + amtexp1;
            sum3 = sum3 + amtexp1;
            item21 = item21 + amtexp3;
            sum4 = sum4 + amtexp3;


            s = getendTotal(e, 3) + 1;
            e = s;
            return;
        }

        /// <summary>
        /// Writes records only for the employee's sorted rows from rowStartIndex up to but not
        /// including rowEndIndex, with no padding, followed by totals for those rows alone. Start
        /// 15 and end 20 give rows 15 to 19, which is five records. An end above the number of
        /// matching rows makes rows[i] throw, and a start at or past the end writes only zero
        /// totals.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, System.Text.StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname, ref int s, ref int e)
        {
            var dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_AESOP"];
            DataTable dt1 = dt.Copy();
            DataRow[] rows;
            rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dt1.Clear();
            if (rows is null)
            {
                return;
            }

            // rows is indexed directly, so the range must lie inside the selection: 0 <=
            // rowStartIndex and rowEndIndex <= rows.Length.
            for (int i = rowStartIndex; i < rowEndIndex; i++)
            {
                dt1.ImportRow(rows[i]);
            }


            decimal amtexp = 0;
            decimal amtexp1 = 0;
            decimal amtexp2 = 0;
            decimal amtexp3 = 0;

            // The loop runs once per imported row, so the block length follows the chosen range
            // instead of the fixed 15 slots of the other overloads.
            if (dt1 != null && dt1.Rows.Count > 0)
            {
                for (int cnt = 0; cnt < dt1.Rows.Count; cnt++)
                {
                    decimal item12 = 0;
                    decimal item13 = 0;
                    if (dt1.Rows.Count > cnt)
                    {
                        itemrow = dt1.Rows[cnt];
                    }
                    else
                    {
                        DataTable dtclone = dt1.Clone();
                        dtclone.Rows.Add();
                        itemrow = dtclone.Rows[0];
                        dtclone.Rows[0]["RCB_NO_DESC"] = "";
                        dtclone.Rows[0]["COMPY_NAME_DESC"] = "";
                        dtclone.Rows[0]["SHARE_TYPE"] = "";
                        dtclone.Rows[0]["DATE_SOG"] = DBNull.Value;
                        dtclone.Rows[0]["DATE_ESO"] = DBNull.Value;
                        dtclone.Rows[0]["PRICE_SO"] = 0;
                        dtclone.Rows[0]["MKT_VAL_SOG"] = 0;
                        dtclone.Rows[0]["MKT_VAL_ESO"] = 0;
                        dtclone.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        dtclone.Rows[0]["GROSS_NQTE"] = 0;
                        dtclone.Rows[0]["GROSS_SOG"] = 0;
                    }

                    sb.Append(adt.SpaceFill(s, e, ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim())); //c_rcb_no
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));//c_company_name
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                        sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));//;//c_equity_type
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));

                    if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                    //c_date_sog

                    if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                    //c_date_eso

                    item12 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    item13 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                    sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));//c_price_so
                    sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));//c_mkt_val_sog
                    sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));//c_mkt_val_eso
                    sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));//c_num_sha
                    sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), item12.ToString(), 2, true, true, IsNegative));//c_gross_nqte
                    sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), item13.ToString(), 2, true, true, IsNegative)); //c_gross_sog

                    s = getend(e, 11) + 1;
                    e = s;

                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            amtexp2 = amtexp2 + item12;
                            amtexp3 = amtexp3 + item13;
                        }
                        else
                        {
                            amtexp = amtexp + item12;
                            amtexp1 = amtexp1 + item13;
                        }
                    }
                    else
                    {
                        amtexp = amtexp + item12;
                        amtexp1 = amtexp1 + item13;
                    }
                }
            }

            // Successive calls for consecutive ranges each add their own range totals into item18
            // to item21 and sum1 to sum4.
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0), amtexp.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1), amtexp2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), amtexp1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), amtexp3.ToString(), 2, true, IsNegative));

            item18 = item18 + amtexp;
            sum1 = sum1 + amtexp;
            item19 = item19 + amtexp2;
            sum2 = sum2 + amtexp2;
            item20 = item20 + amtexp1;
            sum3 = sum3 + amtexp1;
            item21 = item21 + amtexp3;
            sum4 = sum4 + amtexp3;


            s = getendTotal(e, 3) + 1;
            e = s;
            return;
        }

        /// <summary>
        /// Returns sValue plus sizeTotal[0] through sizeTotal[Rcount - 1], the start offset of
        /// total field Rcount, and Rcount 0 returns sValue unchanged. If sizeTotal began 14, 14,
        /// getstartTotal(200, 1) would be 214.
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
        /// Gives the last column of total field Rcount, so Rcount must stay below sizeTotal.Length.
        /// With sizeTotal beginning 14, 14, getendTotal(200, 1) is 200 + 14 + 14 - 1 = 227.
        /// </summary>
        protected int getendTotal(int sValue, int Rcount)
        {
            return getstartTotal(sValue, Rcount) + sizeTotal[Rcount] - 1;
        }

        #endregion Section A

        #region Section B

        /// <summary>
        /// Record-field version of getstartTotal that sums Size instead, returning the start offset
        /// of field Rcount from sValue.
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
        /// Gives the inclusive end column of field Rcount, which is why getend(e, 11) + 1 is the
        /// start of the next record.
        /// </summary>
        private int getend(int sValue, int Rcount)
        {
            return getstart(sValue, Rcount) + Size[Rcount] - 1;
        }

        /// <summary>
        /// Writes 15 record slots from dt_BEESOP for the employee, with three amounts per record,
        /// then six totals, using the same padding and cutoff split as SectionA. Positions come
        /// from getstartB, getendB, getstartTotalB and getendTotalB, except the two date fields,
        /// which use getstart and getend over Size.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, System.Text.StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            var dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable dt1 = dt.Copy();
            DataRow[] rows;
            rows = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dt1.Clear();
            foreach (DataRow dr in rows)
            {
                dt1.ImportRow(dr);
            }
            int countrow = 15;
            decimal amtexp = 0;
            decimal amtexp1 = 0;
            decimal amtexp2 = 0;
            decimal amtexp3 = 0;
            decimal amtexp4 = 0;
            decimal amtexp5 = 0;
            for (int cnt = 0; cnt < countrow; cnt++)
            {
                // Within this loop the local item21 hides the class field of the same name, so
                // SectionB never changes that field.
                decimal item21 = 0;
                decimal item22 = 0;
                decimal item23 = 0;
                if (dt1.Rows.Count > cnt)
                {
                    itemrow = dt1.Rows[cnt];
                }
                else
                {
                    // The padding row also zeroes EESOP, so the amount read below is zero for
                    // blank slots.
                    DataTable dtclone = dt1.Clone();
                    dtclone.Rows.Add();
                    itemrow = dtclone.Rows[0];
                    dtclone.Rows[0]["RCB_NO_DESC"] = "";
                    dtclone.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtclone.Rows[0]["SHARE_TYPE"] = "";
                    dtclone.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtclone.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtclone.Rows[0]["PRICE_SO"] = 0;
                    dtclone.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtclone.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtclone.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtclone.Rows[0]["EESOP"] = 0;
                    dtclone.Rows[0]["GROSS_NQTE"] = 0;
                    dtclone.Rows[0]["GROSS_SOG"] = 0;
                }

                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim())); //c_rcb_no
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));//c_company_name
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));//;//c_equity_type
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));

                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                //c_date_sog

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                //c_date_eso

                item23 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                item21 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                // The per-row total is the EESOP amount plus GROSS_NQTE, each after Truncate. For
                // 50.25 and 100.10 it is 150.35.
                item22 = item23 + item21;

                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));//c_price_so
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));//c_mkt_val_sog
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));//c_mkt_val_eso
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));//c_num_sha
                // Field 10 holds the EESOP amount, field 11 holds GROSS_NQTE, and field 12 holds
                // their sum. Field 10 gets one fewer boolean argument than fields 11 and 12.
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), item23.ToString(), 2, true, IsNegative));//c_gross_nqte
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), item21.ToString(), 2, true, true, IsNegative)); //c_gross_sog
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), item22.ToString(), 2, true, true, IsNegative)); //c_gross_total

                // Each record ends after field 12, one field more than a Section A record.
                s = getendB(e, 12) + 1;
                e = s;

                // Uses the same cutoff rule as SectionA over three amounts: earlier ESOP grants
                // feed amtexp3, amtexp4 and amtexp5, and all other rows feed amtexp, amtexp1 and
                // amtexp2.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        amtexp3 = amtexp3 + item23;
                        amtexp4 = amtexp4 + item21;
                        amtexp5 = amtexp5 + item22;
                    }
                    else
                    {
                        amtexp = amtexp + item23;
                        amtexp1 = amtexp1 + item21;
                        amtexp2 = amtexp2 + item22;
                    }
                }
                else
                {
                    amtexp = amtexp + item23;
                    amtexp1 = amtexp1 + item21;
                    amtexp2 = amtexp2 + item22;
                }
            }
            // Six totals are written in pairs, first the later-or-undated figure and then the
            // earlier one: EESOP (amtexp, amtexp3), GROSS_NQTE (amtexp1, amtexp4) and combined
            // (amtexp2, amtexp5).
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), amtexp.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), amtexp3.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), amtexp1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), amtexp4.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), amtexp2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), amtexp5.ToString(), 2, true, IsNegative));

            // item33 and item34 take the EESOP totals, which are not added to sum1 to sum4. The
            // sums receive the GROSS_NQTE and combined totals on top of whatever SectionA added.
            item33 = item33 + amtexp;
            item34 = item34 + amtexp3;
            item35 = item35 + amtexp1;
            sum1 = sum1 + amtexp1;
            item36 = item36 + amtexp4;
            sum2 = sum2 + amtexp4;
            item37 = item37 + amtexp2;
            sum3 = sum3 + amtexp2;
            item38 = item38 + amtexp5;
            sum4 = sum4 + amtexp5;

            // s and e end just past the sixth total, ready for whatever the caller writes next.
            s = getendTotalB(e, 5) + 1;
            e = s;
            return;
        }

        #endregion Section B
    }
}
