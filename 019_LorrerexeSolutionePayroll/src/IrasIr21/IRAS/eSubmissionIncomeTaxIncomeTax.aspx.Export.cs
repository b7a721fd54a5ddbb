/*
 * Builds fixed-width text records from the per-employee share rows in the DbConn.dbDataSet tables
 * "dt_AESOP" (SectionA) and "dt_BEESOP" (SectionB), appending them to a caller's StringBuilder.
 * Each section selects one employee's rows by EMP_NO, writes one slot of fields per row, then
 * writes a block of totals. Field positions come from the ref cursors s and e, offset by the Size,
 * sizeTotal and B-variant width tables through the getstart/getend helpers. Each call moves s and
 * e past everything it wrote, so calls must run in record order with the cursor passed on. Each
 * call also adds its totals into page-level item and sum fields shared with the rest of the page.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Security.Cryptography;

using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil.UI;
using Lorrerex.Solution.Shared.Entities;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters.YearEnd;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes exactly 15 row slots for the employee in mainrow, then 4 totals. The incoming
        /// itemrow value is replaced before use and acts only as a local. On entry s must equal e
        /// and mark the slot's first position; on exit both point just past the totals.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb,bool IsNegative,string companyname, ref int s, ref int e)
        {
            DataTable fullDetail = new DataTable();

            // The table is read from the shared DataSet, so it must already be loaded before this
            // runs; the section only reads it and works on copies.
            fullDetail = DbConn.dbDataSet.Tables["dt_AESOP"];


            // Copy then Clear keeps the full column schema with no rows, so ImportRow below can
            // take rows from fullDetail with matching columns.
            DataTable detail = fullDetail.Copy();
            // Doubling any single quote in EMP_NO keeps the value inside the quoted filter
            // literal. Rows are sorted by GRPID, which fixes which rows fill the first slots.
            DataRow[] drs = fullDetail.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
           

            detail.Clear();

            foreach (DataRow row in drs)
            {
                detail.ImportRow(row);
            }

            // Per-call totals: sum1 and sum3 hold GROSS_NQTE and GROSS_SOG for rows counted as
            // current, and sum2 and sum4 hold the same two columns for ESOP rows granted before
            // 2003-01-01.
            decimal sum1 = 0.00m;
            decimal sum2 = 0.00m;

            decimal sum3 = 0.00m;
            decimal sum4 = 0.00m;

            // The slot count is fixed at 15 whatever the row count. With 3 rows, slots 4 to 15 are
            // blank; with 20 rows, only the first 15 are written and summed.
            for (int i = 0; i < 15; i++)
            {
                decimal num10 = 0.00m;
                decimal num11 = 0.00m;

                if (detail.Rows.Count > i)
                {
                    itemrow = detail.Rows[i];
                }
                else
                {
                    // Clone copies the schema without data, so the blank row has the same columns.
                    // The values set below make every later test take its empty branch:
                    // NUM_SHARE_ACQ 0 blanks the text fields, null dates blank the date fields,
                    // and an empty SHARE_TYPE adds zeros to sum1 and sum3.
                    DataTable dtEmp = detail.Clone();
                    dtEmp.Rows.Add();
                    itemrow = dtEmp.Rows[0];

                    dtEmp.Rows[0]["RCB_NO_DESC"] = "";
                    dtEmp.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtEmp.Rows[0]["SHARE_TYPE"] = "";
                    dtEmp.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtEmp.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtEmp.Rows[0]["PRICE_SO"] = 0;
                    dtEmp.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtEmp.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtEmp.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtEmp.Rows[0]["GROSS_NQTE"] = 0;
                    dtEmp.Rows[0]["GROSS_SOG"] = 0;
                }

                // s equals e at this point, so the slot's leading field starts and ends on the
                // same position before the Size-based fields follow.
                sb.Append(adt.SpaceFill(s, e, ""));

                // The three text fields are filled only when NUM_SHARE_ACQ is non-zero; a row with
                // zero shares gets blank text but still has its dates and amounts written.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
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

                // DBNull.ToString() gives an empty string, so a null date writes a blank field
                // instead of reaching GetDateTimeString.
                if (String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (String.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // The two gross amounts go through CommonAdapter.Truncate with 2 before being
                // written and summed, so each total is built from the same values written in the
                // slots.
                num10 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                num11 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                // Fields 6 to 9 are written from the raw column text with 5 as ZeroFill's fourth
                // argument. Fields 10 and 11 use the truncated num10 and num11 with 2. IsNegative
                // is passed to all of them except fields 6 and 8.
                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), num10.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), num11.ToString(), 2, true, true, IsNegative));

                // The next slot begins one position after field 11 ends. For example, if field 11
                // ended at 260, then s and e both become 261.
                s = getend(e, 11) + 1;
                e = s;

                // The type test is exact after trimming, so only "ESOP" can reach the date split.
                // Every other type, including the empty blank-row value, counts toward sum1 and
                // sum3.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    // An ESOP row must have a DATE_SOG value, because a DBNull reaching
                    // Convert.ToDateTime throws. A grant on 2002-12-31 goes to sum2 and sum4; a
                    // grant on 2003-01-01 goes to sum1 and sum3.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        sum2 += num10;
                        sum4 += num11;
                    }
                    else
                    {
                        sum1 += num10;
                        sum3 += num11;
                    }
                }
                else
                {
                    sum1 += num10;
                    sum3 += num11;
                }
            }


            // The totals block starts at the current s. Its four fields take their widths from
            // sizeTotal through getstartTotal and getendTotal, in the order sum1, sum2, sum3,
            // sum4.
            sb.Append(adt.ZeroFill(s, this.getendTotal(e, 0), sum1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 1), this.getendTotal(e, 1), sum2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 2), this.getendTotal(e, 2), sum3.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 3), this.getendTotal(e, 3), sum4.ToString(), 2, true, IsNegative));

            // These page fields carry running totals across every employee and section written.
            // The local sums are added here and never reset, so calling the section twice for the
            // same employee counts that employee twice.
            item18 += sum1;
            this.sum1 += sum1;
            item19 += sum2;
            this.sum2 += sum2;
            item20 += sum3;
            this.sum3 += sum3;
            item21 += sum4;
            this.sum4 += sum4;

            // Leaves s and e one position past the fourth total, ready for whatever the caller
            // writes next.
            s = getendTotal(e, 3) + 1;
            e = s;
        }


        /// <summary>
        /// Produces the same 15-slot layout and totals as the first overload. It also splits the
        /// selected rows: the first 15 go into detail and any later ones go into detail1. Only
        /// detail is written or summed here, and sb1 is not written to in this body.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable fullDetail = new DataTable();

            fullDetail = DbConn.dbDataSet.Tables["dt_AESOP"];



            DataTable detail = fullDetail.Copy();
            DataRow[] drs = fullDetail.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");


            detail.Clear();

            int skipRow = 0;
            DataTable detail1 = fullDetail.Copy(); //copy another one for 2nd detail
            detail1.Clear();
            // With 15 or fewer rows all of them go to detail. Otherwise skipRow counts 1, 2, 3 and
            // so on, and rows counted 1 to 15 are kept. For example, with 18 rows, rows 16 to 18
            // go to detail1.
            if (drs.Count() > 15)
            {

                foreach (DataRow row in drs)
                {
                    skipRow = skipRow + 1;
                    if (skipRow< 16)
                    {
                        detail.ImportRow(row);
                    }
                    else
                    {
                        detail1.ImportRow(row);
                    }
                }
            }
            else
            {
                foreach (DataRow row in drs)
                {
                    detail.ImportRow(row);
                }
            }
                

            decimal sum1 = 0.00m;
            decimal sum2 = 0.00m;

            decimal sum3 = 0.00m;
            decimal sum4 = 0.00m;

            // Slots beyond detail's row count are padded with a blank row built from the schema
            // clone, so exactly 15 slots are always written.
            for (int i = 0; i < 15; i++)
            {
                decimal num10 = 0.00m;
                decimal num11 = 0.00m;

                if (detail.Rows.Count > i)
                {
                    itemrow = detail.Rows[i];
                }
                else
                {
                    DataTable dtEmp = detail.Clone();
                    dtEmp.Rows.Add();
                    itemrow = dtEmp.Rows[0];

                    dtEmp.Rows[0]["RCB_NO_DESC"] = "";
                    dtEmp.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtEmp.Rows[0]["SHARE_TYPE"] = "";
                    dtEmp.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtEmp.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtEmp.Rows[0]["PRICE_SO"] = 0;
                    dtEmp.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtEmp.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtEmp.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtEmp.Rows[0]["GROSS_NQTE"] = 0;
                    dtEmp.Rows[0]["GROSS_SOG"] = 0;
                }

                sb.Append(adt.SpaceFill(s, e, ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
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

                if (String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (String.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                num10 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                num11 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), num10.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), num11.ToString(), 2, true, true, IsNegative));

                s = getend(e, 11) + 1;
                e = s;

                // Same split as the first overload: only ESOP rows granted before 2003-01-01 feed
                // sum2 and sum4, and such rows need a non-null DATE_SOG.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        sum2 += num10;
                        sum4 += num11;
                    }
                    else
                    {
                        sum1 += num10;
                        sum3 += num11;
                    }
                }
                else
                {
                    sum1 += num10;
                    sum3 += num11;
                }
            }

            // The totals and the page-level accumulation match the first overload, so a maintainer
            // changing one layout should change all three overloads together.
            sb.Append(adt.ZeroFill(s, this.getendTotal(e, 0), sum1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 1), this.getendTotal(e, 1), sum2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 2), this.getendTotal(e, 2), sum3.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 3), this.getendTotal(e, 3), sum4.ToString(), 2, true, IsNegative));

            item18 += sum1;
            this.sum1 += sum1;
            item19 += sum2;
            this.sum2 += sum2;
            item20 += sum3;
            this.sum3 += sum3;
            item21 += sum4;
            this.sum4 += sum4;

            s = getendTotal(e, 3) + 1;
            e = s;
        }

        /// <summary>
        /// Writes one slot for each selected row in the half-open range [rowStartIndex,
        /// rowEndIndex) instead of a fixed 15, then the 4 totals. Callers can use it to split one
        /// employee's rows across several records.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb,
            int rowStartIndex, int rowEndIndex,
            bool IsNegative, string companyname, ref int s, ref int e)

        {
            DataTable fullDetail = new DataTable();

            fullDetail = DbConn.dbDataSet.Tables["dt_AESOP"];

            DataTable detail = fullDetail.Copy();
            // Same employee filter and GRPID ordering as the other overloads, so the index range
            // below refers to the same row order they use.
            DataRow[] drs = fullDetail.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");


            detail.Clear();

            if (drs == null)
                return;

            // rowEndIndex is exclusive and both bounds index drs directly; they must satisfy 0 <=
            // rowStartIndex <= rowEndIndex <= drs.Length, or drs[i] throws. For example, with 20
            // rows, the range 15 to 20 imports the 16th to 20th rows.
            for (int i = rowStartIndex; i < rowEndIndex; i++)
            {
                detail.ImportRow(drs[i]);
            }

            decimal sum1 = 0.00m;
            decimal sum2 = 0.00m;

            decimal sum3 = 0.00m;
            decimal sum4 = 0.00m;


            // With an empty range no slots are written, but the totals below are still written as
            // zeros and s still advances past them.
            if(detail!= null && detail.Rows.Count>0)
            for (int i = 0; i < detail.Rows.Count; i++)
            {
                decimal num10 = 0.00m;
                decimal num11 = 0.00m;

                    if (detail.Rows.Count > i)
                    {
                        itemrow = detail.Rows[i];
                    }
                    else
                    {
                        DataTable dtEmp = detail.Clone();
                        dtEmp.Rows.Add();
                        itemrow = dtEmp.Rows[0];

                        dtEmp.Rows[0]["RCB_NO_DESC"] = "";
                        dtEmp.Rows[0]["COMPY_NAME_DESC"] = "";
                        dtEmp.Rows[0]["SHARE_TYPE"] = "";
                        dtEmp.Rows[0]["DATE_SOG"] = DBNull.Value;
                        dtEmp.Rows[0]["DATE_ESO"] = DBNull.Value;
                        dtEmp.Rows[0]["PRICE_SO"] = 0;
                        dtEmp.Rows[0]["MKT_VAL_SOG"] = 0;
                        dtEmp.Rows[0]["MKT_VAL_ESO"] = 0;
                        dtEmp.Rows[0]["NUM_SHARE_ACQ"] = 0;
                        dtEmp.Rows[0]["GROSS_NQTE"] = 0;
                        dtEmp.Rows[0]["GROSS_SOG"] = 0;
                    }

                    sb.Append(adt.SpaceFill(s, e, ""));

                    if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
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

                    if (String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                    if (String.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                    else
                        sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                    num10 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    num11 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                    sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                    sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                    sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), num10.ToString(), 2, true, true, IsNegative));
                    sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), num11.ToString(), 2, true, true, IsNegative));

                    // The cursor moves by one slot width per row, so after this loop s sits
                    // (rowEndIndex - rowStartIndex) slots past where it started.
                    s = getend(e, 11) + 1;
                    e = s;

                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            sum2 += num10;
                            sum4 += num11;
                        }
                        else
                        {
                            sum1 += num10;
                            sum3 += num11;
                        }
                    }
                    else
                    {
                        sum1 += num10;
                        sum3 += num11;
                    }
                }



            // The totals cover only the rows in the given range, and they are added to the
            // page-level fields exactly like the fixed-slot overloads.
            sb.Append(adt.ZeroFill(s, this.getendTotal(e, 0), sum1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 1), this.getendTotal(e, 1), sum2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 2), this.getendTotal(e, 2), sum3.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(this.getstartTotal(s, 3), this.getendTotal(e, 3), sum4.ToString(), 2, true, IsNegative));

            item18 += sum1;
            this.sum1 += sum1;
            item19 += sum2;
            this.sum2 += sum2;
            item20 += sum3;
            this.sum3 += sum3;
            item21 += sum4;
            this.sum4 += sum4;

            s = getendTotal(e, 3) + 1;
            e = s;

        }

        /// <summary>
        /// Adds the first Rcount sizeTotal widths to sValue to give the start of total field
        /// Rcount. For example, with sizeTotal[0] = 12 and s = 300, getstartTotal(300, 1) returns
        /// 312.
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
        /// End position of total field Rcount, inclusive. Continuing the example, with sizeTotal[1]
        /// = 12, getendTotal(300, 1) = 312 + 12 - 1 = 323. With Rcount 0 it is sValue +
        /// sizeTotal[0] - 1.
        /// </summary>
        protected int getendTotal(int sValue, int Rcount)
        {
            return this.getstartTotal(sValue, Rcount) + sizeTotal[Rcount] - 1;
        }

        /// <summary>
        /// Start of slot field Rcount: sValue plus the first Rcount entries of Size. Size[0] is
        /// counted, so field 1 starts Size[0] positions after the slot start.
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
        /// Inclusive end of slot field Rcount. For example, with s = e = 100, Size[0] = 1 and
        /// Size[1] = 12: getstart(100, 1) = 101 and getend(100, 1) = 101 + 12 - 1 = 112.
        /// </summary>
        private int getend(int sValue, int Rcount)
        {
            return this.getstart(sValue, Rcount) + Size[Rcount] - 1;
        }

        /// <summary>
        /// Writes 15 slots from "dt_BEESOP" with 12 fields each, then 6 totals, moving s and e past
        /// both. Each slot carries EESOP, GROSS_NQTE and their sum as its last three fields. Most
        /// positions come from the B-variant helpers getstartB, getendB, getstartTotalB and
        /// getendTotalB.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable fullDetail = new DataTable();
            fullDetail = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable detail = fullDetail.Copy();
            // Same quote-doubled EMP_NO filter and GRPID order as SectionA, so rows past the
            // fifteenth are dropped here as well.
            DataRow[] drs = fullDetail.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");

            detail.Clear();

            foreach (DataRow row in drs)
            {
                detail.ImportRow(row);
            }

            // sum1 to sum3 hold EESOP, GROSS_NQTE and their sum for current rows. sum4 to sum6
            // hold the same three values for ESOP rows granted before 2003-01-01.
            decimal sum1 = 0.00m;
            decimal sum2 = 0.00m;
            decimal sum3 = 0.00m;
            decimal sum4 = 0.00m;
            decimal sum5 = 0.00m;
            decimal sum6 = 0.00m;

            for (int i = 0; i < 15; i++)
            {
                decimal num12 = 0.00m;
                decimal num13 = 0.00m;
                decimal num14 = 0.00m;
                if (detail.Rows.Count > i)
                {
                    itemrow = detail.Rows[i];
                }
                else
                {
                    DataTable dtEmp = detail.Clone();
                    dtEmp.Rows.Add();
                    itemrow = dtEmp.Rows[0];

                    dtEmp.Rows[0]["RCB_NO_DESC"] = "";
                    dtEmp.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtEmp.Rows[0]["SHARE_TYPE"] = "";
                    dtEmp.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtEmp.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtEmp.Rows[0]["PRICE_SO"] = 0;
                    dtEmp.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtEmp.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtEmp.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    // EESOP is also zeroed in the blank row, because it is converted to a number
                    // below and a DBNull there would throw.
                    dtEmp.Rows[0]["EESOP"] = 0;
                    dtEmp.Rows[0]["GROSS_NQTE"] = 0;
                    dtEmp.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));
                // As in SectionA, the three text fields are written only for rows with a non-zero
                // NUM_SHARE_ACQ.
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
                // These two date fields are positioned with getstart and getend, which use the
                // Size table, while every other field in the slot uses the B-variant helpers.
                if (String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString())) 
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));
                if (String.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                // Both parts go through CommonAdapter.Truncate with 2 before being added. num14 is
                // therefore the sum of the two written values, e.g. 100.50 + 20.25 gives 120.75.
                num12 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                num13 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                num14 = num12 + num13;
                // Unlike SectionA, IsNegative is passed to all four fields 6 to 9 here. Field 10
                // (num12) also uses the shorter argument list, while fields 11 and 12 pass the
                // extra true.
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), num12.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), num13.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), num14.ToString(), 2, true, true, IsNegative));

                // The next slot starts one position past field 12. Field 12 is the last field in
                // this slot layout, so the step is wider than SectionA's.
                s = getendB(e, 12) + 1;
                e = s;

                // The same split as SectionA: only ESOP rows granted before 2003-01-01 go to sum4
                // to sum6, and those rows need a non-null DATE_SOG.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        sum4 += num12;
                        sum5 += num13;
                        sum6 += num14;
                    }
                    else
                    {
                        sum1 += num12;
                        sum2 += num13;
                        sum3 += num14;
                    }
                }
                else
                {
                    sum1 += num12;
                    sum2 += num13;
                    sum3 += num14;
                }
            }
            // The totals interleave the current and pre-2003 values column by column: sum1, sum4,
            // sum2, sum5, sum3, sum6. The six widths come from getstartTotalB and getendTotalB.
            sb.Append(adt.ZeroFill(s, this.getendTotalB(e, 0), sum1.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), sum4.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), sum2.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), sum5.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), sum3.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), sum6.ToString(), 2, true, IsNegative));

            // item33 to item38 follow the six totals in write order. The shared this.sum1 to
            // this.sum4 receive only sum2, sum5, sum3 and sum6, so EESOP alone (sum1 and sum4)
            // never reaches them.
            item33 = item33 + sum1;
            item34 = item34 + sum4;
            item35 = item35 + sum2;
            this.sum1 = this.sum1 + sum2;
            item36 = item36 + sum5;
            this.sum2 = this.sum2 + sum5;
            item37 = item37 + sum3;
            this.sum3 = this.sum3 + sum3;
            item38 = item38 + sum6;
            this.sum4 = this.sum4 + sum6;
            // Leaves both cursors one position past the sixth total for the caller's next section.
            s = getendTotalB(e, 5) + 1;
            e = s;

        }




    }
}
