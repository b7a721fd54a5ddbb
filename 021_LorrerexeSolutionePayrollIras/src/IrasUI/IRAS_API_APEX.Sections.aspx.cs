/*
 * Writes the fixed-width detail and total segments for four share sections (A to D) of a text
 * record held in a StringBuilder. Each section reads one table from DbConn.dbDataSet and keeps
 * only the current employee's rows, sorted by GRPID. It always writes exactly 15 detail slots,
 * then a block of totals, and adds those totals to page-level accumulator fields. Column positions
 * come from the Size, SizeB, sizeTotal and sizeTotalB width arrays through the getstart/getend
 * helpers. The running positions s and e are passed by ref, so each section starts where the
 * previous one ended. Three helpers at the end fetch pay codes through CommonAdapter and report
 * any failure on the page.
 */
using System;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Text;
using System.Data;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Emits section A for the employee in mainrow: 15 slots of 12 fields each, then four
        /// totals. The itemrow argument is overwritten before use, so its incoming value does not
        /// matter. On return, s and e both point one position past the last total, ready for the
        /// next section.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            // The new DataTable is replaced at once by the shared dataset's table. The table must
            // already be loaded into DbConn.dbDataSet under this name before the call.
            dt = DbConn.dbDataSet.Tables["dt_AESOP"];
            DataTable tempdt = dt.Copy();
            // Single quotes in EMP_NO are doubled so that the value stays one literal inside the
            // filter expression. GRPID ascending sets the order of the slots.
            DataRow[] dr = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            // Copy followed by Clear leaves an empty table with the same columns. ImportRow can
            // then copy the selected rows into it in their sorted order.
            tempdt.Clear();
            foreach (DataRow row in dr)
            {
                tempdt.ImportRow(row);
            }

            // These per-employee totals split each gross value into two buckets, chosen by share
            // type and grant date further below.
            decimal sumOfMKTVALeSO = 0, sumOfMKTVALsOG = 0, sumOfMKTVALsOG_below2003 = 0, sumOfGROSS_below2003 = 0;
            // The slot count is fixed at 15. An employee with fewer rows gets blank slots, and
            // rows past the fifteenth are neither written nor added to any total.
            for (int i = 0; i < 15; i++)
            {
                decimal GROSS_NQTEvalue = 0, GROSS_SOGvalue = 0;
                // Slots 0 to Rows.Count-1 take real rows. For example, with 3 rows, slots 3 to 14
                // take the blank row built in the else branch.
                if (tempdt.Rows.Count > i)
                {
                    itemrow = tempdt.Rows[i];
                }
                else
                {
                    // The blank row is built on a clone of the schema so that every column read
                    // below exists. NUM_SHARE_ACQ is 0, so the three text fields come out empty,
                    // and the null dates take the empty-date branch.
                    DataTable dt1 = tempdt.Clone();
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
                    dt1.Rows[0]["GROSS_NQTE"] = 0;
                    dt1.Rows[0]["GROSS_SOG"] = 0;
                }

                // The first field of each slot covers positions s to e. From the second slot on, e
                // equals s here, so this field sits at a single position.
                sb.Append(adt.SpaceFill(s, e, ""));

                // The text fields are written only when NUM_SHARE_ACQ is non-zero. A real row with
                // zero shares therefore shows blank text but still writes its dates and numbers.
                // NUM_SHARE_ACQ must not be DBNull, because Convert.ToDecimal throws on DBNull.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstart(s,1), getend(e,1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));
                }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2),itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));
                }
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                {
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));                    
                }

                // A DBNull date turns into an empty string through ToString, so a missing date
                // gives a blank field instead of a call to GetDateTimeString.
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

                GROSS_NQTEvalue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                GROSS_SOGvalue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                // Field n spans getstart(s, n) to getend(e, n), and these positions depend on s
                // and e being equal at this point (see getstart).
                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), GROSS_NQTEvalue.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), GROSS_SOGvalue.ToString(), 2, true, true, IsNegative));

                // Moves past field 11 of this slot. Setting e to s makes the next slot's first
                // field, and its position arithmetic, start from a single point.
                s = getend(e, 11) + 1;
                e = s;
                // Only rows with SHARE_TYPE "ESOP" and a grant date can go into the pre-2003
                // buckets. Any other share type, or a missing DATE_SOG, always goes into the other
                // pair of sums.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // For example, an ESOP row dated 2002-06-30 with GROSS_NQTE 500.00 and
                    // GROSS_SOG 200.00 adds 500.00 to sumOfMKTVALsOG_below2003 and 200.00 to
                    // sumOfGROSS_below2003. A row dated exactly 2003-01-01 fails the strict
                    // comparison and goes to the else branch.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        sumOfMKTVALsOG_below2003 += GROSS_NQTEvalue;
                        sumOfGROSS_below2003 += GROSS_SOGvalue;
                    }
                    else
                    {
                        sumOfMKTVALeSO += GROSS_NQTEvalue;
                        sumOfMKTVALsOG += GROSS_SOGvalue;
                    }
                }
                else
                {
                    sumOfMKTVALeSO += GROSS_NQTEvalue;
                    sumOfMKTVALsOG += GROSS_SOGvalue;
                }
            }

            // The four totals are laid out with the sizeTotal widths, starting at s. The first
            // total ends at s + sizeTotal[0] - 1, and each later one starts right after the one
            // before.
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0),sumOfMKTVALeSO.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1),sumOfMKTVALsOG_below2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), sumOfMKTVALsOG.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), sumOfGROSS_below2003.ToString(), 2, true, IsNegative));

            // These fields are only ever added to in this code, so they keep growing with each
            // call across employees. Sections B, C and D also add into sum1 to sum4.
            item18 += sumOfMKTVALeSO; sum1 += sumOfMKTVALeSO;
            item19 += sumOfMKTVALsOG_below2003; sum2 += sumOfMKTVALsOG_below2003;
            item20 += sumOfMKTVALsOG; sum3 += sumOfMKTVALsOG;
            item21 += sumOfGROSS_below2003; sum4 += sumOfGROSS_below2003;
            // Leaves s and e at the first free position after the totals, which the next section
            // uses as its start.
            s = getendTotal(e, 3) + 1;
            e = s;
        }

        /// <summary>
        /// Returns the start of total number Rcount by adding the widths of all earlier totals. For
        /// example, with sizeTotal {14, 14, 14} and sValue 300, Rcount 2 gives 328. Rcount 0
        /// returns sValue unchanged.
        /// </summary>
        private int getstartTotal(int sValue,int Rcount)
        {
            for(int i = 0; i < Rcount; i++)
            {
                sValue += sizeTotal[i];
            }
            return sValue;
        }

        /// <summary>
        /// Returns the last position of total Rcount: its start plus its own width, minus one. With
        /// the same figures, Rcount 2 gives 328 + 14 - 1 = 341.
        /// </summary>
        protected int getendTotal(int sValue, int Rcount)
        {
            return getstartTotal(sValue,Rcount)+ sizeTotal[Rcount]-1;
        }

        /// <summary>
        /// Returns the start of field Rcount within a slot, where Size[0] is the width of the
        /// slot's leading field. For example, with Size starting {1, 10, 40} and s = 100, field 1
        /// starts at 101 and field 2 starts at 111.
        /// </summary>
        private int getstart(int sValue,int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue += Size[i];
            }
            return sValue;
        }

        /// <summary>
        /// Returns the end of field Rcount when called with e equal to s. In the example, field 1
        /// ends at 101 + 10 - 1 = 110 and field 2 ends at 111 + 40 - 1 = 150. If e is larger than
        /// s, every end shifts right by the difference.
        /// </summary>
        private int getend(int sValue, int Rcount)
        {
            return getstart(sValue, Rcount) +  Size[Rcount] - 1 ;
        }

        /// <summary>
        /// Emits section B, which follows section A's pattern with 13 fields per slot and six
        /// totals. Fields 1 to 3 and 6 to 12 take their positions from SizeB, and the totals take
        /// theirs from sizeTotalB.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {

            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable tempdt = dt.Copy();
            DataRow[] dr = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            tempdt.Clear();
            foreach (DataRow row in dr)
            {
                tempdt.ImportRow(row);
            }

            decimal sumOfGROSS_NQTE_below2003 = 0, sumOfMKTVALsOG_below2003 = 0, sumOfGROSS_below2003 = 0, sumOfGROSS_up2003 = 0, sumOfMKTVALeSO = 0, sumOfMKTVALsOG = 0;
            for (int i = 0; i < 15; i++)
            {
                decimal OGLAT23_EESOPvalue = 0, GROSS_NQTEvalue = 0, GROSS_below2003value = 0;
                if (tempdt.Rows.Count > i)
                {
                    itemrow = tempdt.Rows[i];

                }
                else
                {
                    // The blank row also sets EESOP to 0, because fields 10 and 12 read that
                    // column for every slot.
                    DataTable dt1 = tempdt.Clone();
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
                    dt1.Rows[0]["EESOP"] = 0;
                    dt1.Rows[0]["GROSS_NQTE"] = 0;
                    dt1.Rows[0]["GROSS_SOG"] = 0;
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
                    sb.Append(adt.SpaceFill(getstartB(s,3), getendB(e,3), itemrow["SHARE_TYPE"].ToString().Trim()));
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstartB(s,3), getendB(e,3), ""));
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

                // Field 12 is the sum of the two values after they pass through Truncate. For
                // example, an EESOP of 100.00 and a GROSS_NQTE of 250.50 give 350.50, and the same
                // three values feed the bucket sums.
                OGLAT23_EESOPvalue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                GROSS_NQTEvalue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                GROSS_below2003value = OGLAT23_EESOPvalue + GROSS_NQTEvalue;

                sb.Append(adt.ZeroFill(getstartB(s,6), getendB(e,6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,7), getendB(e,7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,8), getendB(e,8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,9), getendB(e,9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,10), getendB(e,10), OGLAT23_EESOPvalue.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,11), getendB(e,11), GROSS_NQTEvalue.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,12), getendB(e,12), GROSS_below2003value.ToString(), 2, true, true, IsNegative));

                // The slot here ends after field 12 rather than field 11, so each B slot is one
                // field wider than an A slot.
                s = getendB(e, 12 ) + 1;
                e = s;

                // The bucket rule matches section A: only an ESOP row with a grant date strictly
                // before 2003-01-01 goes to the below2003 sums. Each bucket here keeps three sums.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        sumOfMKTVALsOG_below2003 += OGLAT23_EESOPvalue;
                        sumOfGROSS_NQTE_below2003 += GROSS_NQTEvalue;
                        sumOfGROSS_below2003 += GROSS_below2003value;
                    }
                    else
                    {
                        sumOfMKTVALeSO += OGLAT23_EESOPvalue;
                        sumOfMKTVALsOG += GROSS_NQTEvalue;
                        sumOfGROSS_up2003 += GROSS_below2003value;
                    }
                }
                else
                {
                    sumOfMKTVALeSO += OGLAT23_EESOPvalue;
                    sumOfMKTVALsOG += GROSS_NQTEvalue;
                    sumOfGROSS_up2003 += GROSS_below2003value;
                }
            }

            // Six totals are written with the sizeTotalB widths, in the order of the arguments.
            // The order is not the order in which the sums were declared.
            sb.Append(adt.ZeroFill(s, getendTotalB(e,0), sumOfMKTVALeSO.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,1), getendTotalB(e,1), sumOfMKTVALsOG_below2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,2), getendTotalB(e,2), sumOfMKTVALsOG.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,3), getendTotalB(e,3), sumOfGROSS_NQTE_below2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,4), getendTotalB(e,4), sumOfGROSS_up2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,5), getendTotalB(e,5), sumOfGROSS_below2003.ToString(), 2, true, IsNegative));

            // The first two totals go only into item33 and item34. The remaining four are also
            // added into the shared sum1 to sum4.
            item33 += sumOfMKTVALeSO; 
            item34 += sumOfMKTVALsOG_below2003; 
            item35 += sumOfMKTVALsOG; sum1 += sumOfMKTVALsOG;
            item36 += sumOfGROSS_NQTE_below2003; sum2 += sumOfGROSS_NQTE_below2003;
            item37 += sumOfGROSS_up2003; sum3 += sumOfGROSS_up2003;
            item38 += sumOfGROSS_below2003; sum4 += sumOfGROSS_below2003;

            s = getendTotalB(e,5) + 1;
            e = s;
        }

        /// <summary>
        /// This is the section B to D version of getstartTotal, and it reads widths from
        /// sizeTotalB. For example, with sizeTotalB {14, 14} and sValue 500, Rcount 1 gives 514.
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
        /// This version ends total Rcount at its start plus sizeTotalB[Rcount] minus one. The
        /// example above gives 514 + 14 - 1 = 527.
        /// </summary>
        private int getendTotalB(int sValue, int Rcount)
        {
            return getstartTotalB(sValue, Rcount) + sizeTotalB[Rcount] - 1;
        }
        /// <summary>
        /// This version adds the SizeB widths of the fields before Rcount, the same way getstart
        /// does with Size.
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
        /// This version ends field Rcount at getstartB plus SizeB[Rcount] minus one. It is correct
        /// only while e equals s, as with getend.
        /// </summary>
        private int getendB(int sValue, int Rcount)
        {
            return getstartB(sValue, Rcount) + SizeB[Rcount] - 1;
        }
        /// <summary>
        /// Emits section C from its own table, with the same 15-slot, 13-field layout and six
        /// totals as section B. Field 10 reads the CSOP column.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_CCSOP"];

            DataTable tempdt = dt.Copy();
            DataRow[] dr = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            tempdt.Clear();
            foreach (DataRow row in dr)
            {
                tempdt.ImportRow(row);
            }

            decimal sumOfCSOP_greater2003 = 0, sumOfCSOP_less2003 = 0, sumOfGROSS_MPLT176_less2003 = 0, sumOfGROSS_MPLT176_greater2003 = 0, sumOfGROSSSG_less2003 = 0, sumOfGROSSSG_above2003 = 0;
            for (int i = 0; i < 15; i++)
            {
                decimal CSOPvalue = 0, GROSS_MPLT176value = 0, GROSS_SOGvalue = 0 ;
                if (tempdt.Rows.Count > i)
                {
                    itemrow = tempdt.Rows[i];
                }
                else
                {
                    DataTable dt1 = tempdt.Clone();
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
                    // The blank row sets CSOP to 0 so that field 10 and field 12 can be read for
                    // padding slots.
                    dt1.Rows[0]["CSOP"] = 0;
                    dt1.Rows[0]["GROSS_NQTE"] = 0;
                    dt1.Rows[0]["GROSS_SOG"] = 0;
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
                CSOPvalue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                GROSS_MPLT176value = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                // Field 12 is CSOP plus GROSS_NQTE after both pass through Truncate. For example,
                // 80.00 and 20.25 give 100.25.
                GROSS_SOGvalue = CSOPvalue + GROSS_MPLT176value;
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), CSOPvalue.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_MPLT176value.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), GROSS_SOGvalue.ToString(), 2, true, true, IsNegative));

                s = getendB(e, 12) + 1;
                e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // The test here is >=, so an ESOP row dated exactly 2003-01-01 lands in the
                    // greater2003 sums. Rows with another share type or no grant date also land
                    // there.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        sumOfCSOP_greater2003 += CSOPvalue;
                        sumOfGROSS_MPLT176_greater2003 += GROSS_MPLT176value;
                        sumOfGROSSSG_above2003 += GROSS_SOGvalue;
                    }
                    else
                    {
                        sumOfCSOP_less2003 += CSOPvalue;
                        sumOfGROSS_MPLT176_less2003 += GROSS_MPLT176value;
                        sumOfGROSSSG_less2003 += GROSS_SOGvalue;

                    }
                }
                else
                {
                    sumOfCSOP_greater2003 += CSOPvalue;
                    sumOfGROSS_MPLT176_greater2003 += GROSS_MPLT176value;
                    sumOfGROSSSG_above2003 += GROSS_SOGvalue;
                }
            }

            // Each pair of totals is written in the order greater2003 then less2003, which sets
            // the field order in the record.
            sb.Append(adt.ZeroFill(s, getendTotalB(e,0), sumOfCSOP_greater2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,1), getendTotalB(e,1), sumOfCSOP_less2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,2), getendTotalB(e,2), sumOfGROSS_MPLT176_greater2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,3), getendTotalB(e,3), sumOfGROSS_MPLT176_less2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,4), getendTotalB(e,4), sumOfGROSSSG_above2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,5), getendTotalB(e,5), sumOfGROSSSG_less2003.ToString(), 2, true, IsNegative));

            // The two CSOP totals go only into item50 and item51. The four gross totals are also
            // added into the shared sum1 to sum4.
            item50 += sumOfCSOP_greater2003;
            item51 += sumOfCSOP_less2003;
            item52 += sumOfGROSS_MPLT176_greater2003; sum1 += sumOfGROSS_MPLT176_greater2003;
            item53 += sumOfGROSS_MPLT176_less2003; sum2 += sumOfGROSS_MPLT176_less2003;
            item54 += sumOfGROSSSG_above2003; sum3 += sumOfGROSSSG_above2003;
            item55 += sumOfGROSSSG_less2003; sum4 += sumOfGROSSSG_less2003;

            s = getendTotalB(e,5) + 1;
            e = s;

        }
        /// <summary>
        /// Emits section D from its own table, with the same layout and totals as section C. Field
        /// 10 reads the ERIS column.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            dt = DbConn.dbDataSet.Tables["dt_DERIS"];

            DataTable tempdt = dt.Copy();
            DataRow[] dr = dt.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            tempdt.Clear();
            foreach (DataRow row in dr)
            {
                tempdt.ImportRow(row);
            }

            decimal sumOfERIS_above2003 = 0, sumOfERIS_below2003 = 0, sumOfGROSS_MPLT176_below2003 = 0, sumOfGROSS_MPLT176_above2003 = 0, sumOfGROSSSG_below2003 = 0, sumOfGROSSSG_above2003 = 0;
            for (int i = 0; i < 15; i++)
            {
                if (tempdt.Rows.Count > i)
                {
                    itemrow = tempdt.Rows[i];
                }
                else
                {
                    DataTable dt1 = tempdt.Clone();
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
                // These values are declared inside the loop, so each slot starts from zero. For
                // example, an ERIS of 40.00 and a GROSS_NQTE of 60.00 write 100.00 in field 12.
                decimal ERISvalue = 0, GROSS_MPL176value = 0, GROSS_SOGvalue = 0;
                ERISvalue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                GROSS_MPL176value = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                GROSS_SOGvalue = ERISvalue + GROSS_MPL176value;
                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), ERISvalue.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), GROSS_MPL176value.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), GROSS_SOGvalue.ToString(), 2, true, true, IsNegative));

                s = getendB(e, 12) + 1;
                e = s;

                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP" && !string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    // The rule is the same as in section C. An ESOP grant dated on or after
                    // 2003-01-01, or any non-ESOP or undated row, goes to the above2003 sums.
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        sumOfERIS_above2003 += ERISvalue;
                        sumOfGROSS_MPLT176_above2003 += GROSS_MPL176value;
                        sumOfGROSSSG_above2003 += GROSS_SOGvalue;
                    }
                    else
                    {
                        sumOfERIS_below2003 += ERISvalue;
                        sumOfGROSS_MPLT176_below2003 += GROSS_MPL176value;
                        sumOfGROSSSG_below2003 += GROSS_SOGvalue;

                    }
                }
                else
                {
                    sumOfERIS_above2003 += ERISvalue;
                    sumOfGROSS_MPLT176_above2003 += GROSS_MPL176value;
                    sumOfGROSSSG_above2003 += GROSS_SOGvalue;
                }
            }

            // The six totals follow the same above-then-below order as section C, in the
            // sizeTotalB widths.
            sb.Append(adt.ZeroFill(s, getendTotalB(e,0), sumOfERIS_above2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,1), getendTotalB(e,1), sumOfERIS_below2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,2), getendTotalB(e,2), sumOfGROSS_MPLT176_above2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,3), getendTotalB(e,3), sumOfGROSS_MPLT176_below2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,4), getendTotalB(e,4), sumOfGROSSSG_above2003.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,5), getendTotalB(e,5), sumOfGROSSSG_below2003.ToString(), 2, true, IsNegative));

            // The ERIS totals go only into ERISitem19 and ERISitem20, while the gross totals are
            // also added into sum1 to sum4.
            ERISitem19 += sumOfERIS_above2003;
            ERISitem20 += sumOfERIS_below2003;
            ERISitem21 += sumOfGROSS_MPLT176_above2003; sum1 += sumOfGROSS_MPLT176_above2003;
            ERISitem22 += sumOfGROSS_MPLT176_below2003; sum2 += sumOfGROSS_MPLT176_below2003;
            ERISitem23 += sumOfGROSSSG_above2003; sum3 += sumOfGROSSSG_above2003;
            ERISitem24 += sumOfGROSSSG_below2003; sum4 += sumOfGROSSSG_below2003;

            s = getendTotalB(e,5) + 1;
            e = s;
        }

        /// <summary>
        /// Asks CommonAdapter for the gross-pay code, using the page's DbConn and item and filling
        /// the string by ref.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string gross_pay_item1_code = string.Empty;
            bool retValue = adt.GetGrossSalaryPayCode(ref DbConn, true, item, ref gross_pay_item1_code);
            // On failure, the page shows DbConn.ErrMsg and CloseDB is called. The string is
            // returned either way, so the caller gets whatever value it holds, starting from
            // empty.
            if (!retValue)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return gross_pay_item1_code;
            }
            else
                return gross_pay_item1_code;
        }

        /// <summary>
        /// Uses the same pattern to fetch the bonus pay code. On failure it shows DbConn.ErrMsg,
        /// calls CloseDB, and returns the string as it stands.
        /// </summary>
        protected string GetBonusPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string bonus_item4a_code = string.Empty;
            bool retValue = adt.GetBonusPayCode(ref DbConn, true, item, ref bonus_item4a_code);
            if (!retValue)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return bonus_item4a_code;
            }
            else
                return bonus_item4a_code;
        }
        /// <summary>
        /// Uses the same pattern to fetch the director-fee pay code. A false result shows the error
        /// and calls CloseDB before returning the string.
        /// </summary>
        protected string GetDirectorPayCode()
        {
            CommonAdapter adt = new CommonAdapter();
            string director_fees_item6_code = string.Empty;
            bool retValue = adt.GetDirectorPayCode(ref DbConn, true, item, ref director_fees_item6_code);
            if (!retValue)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return director_fees_item6_code;
            }
            else
                return director_fees_item6_code;
        }

    }
}
