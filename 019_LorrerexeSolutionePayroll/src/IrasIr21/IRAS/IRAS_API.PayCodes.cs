/*
 * Builds the fixed-position text for two share-scheme sections of an employee's IRAS submission
 * record, and supplies helper routines used while producing it. SectionC and SectionD each take
 * one employee's rows from a named table in DbConn.dbDataSet, write fifteen item blocks and six
 * totals into a shared StringBuilder, and move the caller's position cursor s/e past what they
 * wrote. Each also adds its totals into running class fields. The pay-code getters ask
 * CommonAdapter for a string through the shared DbConn and item, and on failure show DbConn.ErrMsg
 * and call CloseDB. CheckInvalidEmpNo lists employees the adapter flags by hired date and sends
 * that list through GenerateTextFile as a download, while Rounding turns a numeric string into a
 * scaled whole number.
 */
using System;
using System.Data;
using System.Text;  
using eSolution.ePayroll.DataAccess;
using eSolution.ePayroll.ProcessBonus;
using System.IO;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System.Data.OleDb;
using System.Web;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.Struct;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.Builder;
using Lorrerex.eSolution.ePayroll.Report;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Writes section C for the employee in mainrow, appending to sb. On entry s and e mark the
        /// current field. On return both hold the position just after the last total, so whatever
        /// is written next must use these updated values. itemrow is reassigned for every block,
        /// pointing either at an employee row or at a blank filler row.
        /// </summary>
        protected void SectionC(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb,bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable t = new DataTable();

            // dt_CCSOP must already be loaded into DbConn.dbDataSet. If it is absent, the indexer
            // yields null and the Copy call below throws a NullReferenceException.
            DataTable tsub = DbConn.dbDataSet.Tables["dt_CCSOP"];
            // Copy followed by Clear keeps dt_CCSOP's column schema but none of its rows, so t1
            // can take imported rows with identical columns.
            DataTable t1 = tsub.Copy();
            // Only this employee's rows are picked, ordered by GRPID ascending. That order decides
            // which row lands in which of the fifteen item blocks.
            DataRow[] dr = tsub.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");  //get data from CCSOP sub
            t1.Clear();
            foreach (DataRow r in dr)
            {
                // ImportRow adds each matched row to t1 in the sorted order, so t1.Rows[j] is the
                // employee's j-th item by GRPID.
                t1.ImportRow(r);
            }
            // There are two sets of three running totals, each holding the field-10 amount, the
            // field-11 amount and their sum. The plain set collects non-ESOP rows and ESOP rows
            // granted on or after 2003-01-01. The "g" set collects ESOP rows granted before that
            // date.
            decimal totalSO = 0, totalN = 0, totalG = 0, totalSOg = 0, totalNg = 0, totalGg = 0;
            
            // Exactly fifteen item blocks are always written. With fewer rows, blank filler rows
            // make up the rest; rows past the fifteenth are neither written nor added to any
            // total.
            for (int j = 0; j < 15; j++)        // hardcoded 15 line items
            {
                decimal a = 0;
                decimal d = 0;
                decimal e2 = 0;

                if (t1.Rows.Count > j)
                {
                    itemrow = t1.Rows[j];
                }
                else
                {
                    // A clone of t1's schema with one new row serves as a filler item: empty text,
                    // DBNull dates and zero amounts, so every field below comes out blank or zero.
                    // Its SHARE_TYPE of "" sends it to the non-ESOP branch, where it adds zero to
                    // the plain totals.
                    DataTable t2 = t1.Clone();
                    t2.Rows.Add();
                    itemrow = t2.Rows[0];
                    t2.Rows[0]["RCB_NO_DESC"] = "";
                    t2.Rows[0]["COMPY_NAME_DESC"] = "";
                    t2.Rows[0]["SHARE_TYPE"] = "";
                    t2.Rows[0]["DATE_SOG"] = DBNull.Value;
                    t2.Rows[0]["DATE_ESO"] = DBNull.Value;
                    t2.Rows[0]["PRICE_SO"] = 0;
                    t2.Rows[0]["MKT_VAL_SOG"] = 0;
                    t2.Rows[0]["MKT_VAL_ESO"] = 0;
                    t2.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    t2.Rows[0]["CSOP"] = 0;
                    t2.Rows[0]["GROSS_NQTE"] = 0;
                    t2.Rows[0]["GROSS_SOG"] = 0;
                }
                // The item-number field at the current s..e range is always written with an empty
                // value.
                sb.Append(adt.SpaceFill(s, e, ""));      // set item no position
                // RCB number, company name and share type are written only when NUM_SHARE_ACQ is
                // non-zero. A row with zero shares acquired gets blank text in these three fields
                // even if the columns hold values. Dates and amounts are not subject to this
                // check.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)   // msg stated that RCB no mandatory, so, need to check is item must be blank it user input nothing
                { sb.Append(adt.SpaceFill(getstartB(s,1), getendB(e,1), itemrow["RCB_NO_DESC"].ToString().Trim())); }
                else
                { sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), "")); }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                { sb.Append(adt.SpaceFill(getstartB(s,2), getendB(e,2), itemrow["COMPY_NAME_DESC"].ToString().Trim())); }
                else
                { sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), "")); }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                { sb.Append(adt.SpaceFill(getstartB(s,3), getendB(e,3), itemrow["SHARE_TYPE"].ToString().Trim())); }
                else
                { sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), "")); }

                // DBNull.ToString() returns an empty string, so a null DATE_SOG (including every
                // filler row) takes the blank branch and never reaches GetDateTimeString. The two
                // date fields take their positions from getstart/getend, while the other fields
                // use getstartB/getendB.
                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    sb.Append(adt.SpaceFill(getstart(s,4), getend(e,4), "")); // set date validation if data empty set empty space
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));     // set date position
                }

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                {
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), "")); // set date validation if data empty set empty space
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));        // set date position
                }

                // a is the CSOP amount and d the GROSS_NQTE amount, each passed through
                // CommonAdapter.Truncate with 2, and e2 is their sum. For example, a = 100.50 and
                // d = 20.25 give e2 = 120.75. These computed values, not the raw columns, feed
                // fields 10 to 12 and the totals.
                a = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                d = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                e2 = a + d;                       
                // The four fields from PRICE_SO to NUM_SHARE_ACQ take the raw column text with 5
                // passed to ZeroFill, while the three computed amounts pass 2. Fields 11 and 12
                // pass an extra true argument before IsNegative.
                sb.Append(adt.ZeroFill(getstartB(s,6), getendB(e,6), itemrow["PRICE_SO"].ToString(), 5, true,IsNegative));                    
                sb.Append(adt.ZeroFill(getstartB(s,7), getendB(e,7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));                       
                sb.Append(adt.ZeroFill(getstartB(s,8), getendB(e,8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));                      
                sb.Append(adt.ZeroFill(getstartB(s,9), getendB(e,9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));                     
                sb.Append(adt.ZeroFill(getstartB(s,10), getendB(e,10), a.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,11), getendB(e,11), d.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,12), getendB(e,12), e2.ToString(), 2, true, true, IsNegative));
                // After field 12 the cursor moves one past its end and e is reset to s, so the
                // next block's item-number field starts there. This is what lays the fifteen
                // blocks end to end.
                s = getendB(e, 12) +1 ;
                e = s;
                // For ESOP rows DATE_SOG must hold a value Convert.ToDateTime accepts, since a
                // DBNull date throws an InvalidCastException here. Because the comparison is >=, a
                // grant dated 2003-01-01 goes to the plain totals, while one dated 2002-12-31 goes
                // to the "g" totals.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        totalSO = totalSO + a;   //for section C & D need to add up the total claimed amount
                        totalN = totalN + d;
                        totalG = totalG + e2;
                    }
                    else
                    {
                        totalSOg = totalSOg + a;  //for ESOP granted before 1/1/2003, not considered as section C & D 
                        totalNg = totalNg + d;
                        totalGg = totalGg + e2;
                    }
                }
                else
                {
                    // Any share type other than exactly "ESOP" after trimming (the comparison is
                    // case-sensitive) counts toward the plain totals, whatever its grant date.
                    totalSO = totalSO + a;   //for section C & D need to add up the total claimed amount
                    totalN = totalN + d;
                    totalG = totalG + e2;
                }
                
            }

            //when looping done, calculate the total claimed amount 
            sb.Append(adt.ZeroFill(s, getendTotalB(e,0), totalSO.ToString(), 2, true, IsNegative));
            // Together with the call just before, the six totals follow the last block in the
            // order SO, SOg, N, Ng, G, Gg. The first starts at the cursor s and the rest are
            // placed by getstartTotalB/getendTotalB with indices 1 to 5.
            sb.Append(adt.ZeroFill(getstartTotalB(s,1), getendTotalB(e,1), totalSOg.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,2), getendTotalB(e,2), totalN.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,3), getendTotalB(e,3), totalNg.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,4), getendTotalB(e,4), totalG.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,5), getendTotalB(e,5), totalGg.ToString(), 2, true, IsNegative));

            // The section totals are added into class fields, item50 to item55, and sum1 to sum4
            // also receive the N, Ng, G and Gg totals. Each call adds to these fields, so they
            // build up across the employees processed.
            item50 = item50 + totalSO;
            item51 = item51 + totalSOg;
            item52 = item52 + totalN;
            sum1 = sum1 + totalN;
            item53 = item53 + totalNg;
            sum2 = sum2 + totalNg;
            item54 = item54 + totalG;
            sum3 = sum3 + totalG;
            item55 = item55 + totalGg;
            sum4 = sum4 + totalGg;
            // The cursor ends one past the sixth total, with e equal to s, ready for the caller's
            // next field.
            s = getendTotalB(e, 5) + 1;
            e = s;
        }

        /// <summary>
        /// Writes section D with the same layout and cursor handling as SectionC, built from
        /// dt_DERIS with the field-10 amount taken from the ERIS column. Its totals go into
        /// ERISitem19 to ERISitem24. sum1 to sum4 receive the same four totals as in section C, so
        /// those four hold both sections combined.
        /// </summary>
        protected void SectionD(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb,bool IsNegative,string companyname, ref int s, ref int e)
        {

            DataTable t = new DataTable();

            // dt_DERIS is read by name from DbConn.dbDataSet and narrowed to this employee,
            // ordered by GRPID, just as section C does with dt_CCSOP.
            DataTable tsub = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable t1 = tsub.Copy();
            DataRow[] dr = tsub.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");  //get data from DERIS sub
            t1.Clear();
            foreach (DataRow r in dr)
            {
                t1.ImportRow(r);
            }

            decimal totalSO = 0, totalN = 0, totalG = 0, totalSOg = 0, totalNg = 0, totalGg = 0;

            // Fifteen blocks are written here too, regardless of how many rows the employee has;
            // rows past the fifteenth are left out.
            for (int j = 0; j < 15; j++)
            {
                decimal a;
                decimal d;
                decimal e1;

                if (t1.Rows.Count > j)
                {
                    itemrow = t1.Rows[j];
                }
                else
                {
                    // This filler row sets ERIS where section C sets CSOP. dt_DERIS must have
                    // every column assigned here, because setting a missing column throws an
                    // ArgumentException.
                    DataTable t2 = t1.Clone();
                    t2.Rows.Add();
                    itemrow = t2.Rows[0];
                    t2.Rows[0]["RCB_NO_DESC"] = "";
                    t2.Rows[0]["COMPY_NAME_DESC"] = "";
                    t2.Rows[0]["SHARE_TYPE"] = "";
                    t2.Rows[0]["DATE_SOG"] = DBNull.Value;
                    t2.Rows[0]["DATE_ESO"] = DBNull.Value;
                    t2.Rows[0]["PRICE_SO"] = 0;
                    t2.Rows[0]["MKT_VAL_SOG"] = 0;
                    t2.Rows[0]["MKT_VAL_ESO"] = 0;
                    t2.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    t2.Rows[0]["ERIS"] = 0;
                    t2.Rows[0]["GROSS_NQTE"] = 0;
                    t2.Rows[0]["GROSS_SOG"] = 0;
                }
                sb.Append(adt.SpaceFill(s, e, ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                { sb.Append(adt.SpaceFill(getstartB(s,1), getendB(e,1), itemrow["RCB_NO_DESC"].ToString().Trim())); }
                else
                { sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), "")); }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                { sb.Append(adt.SpaceFill(getstartB(s,2), getendB(e,2), itemrow["COMPY_NAME_DESC"].ToString().Trim())); }
                else
                { sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), "")); }

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                { sb.Append(adt.SpaceFill(getstartB(s,3), getendB(e,3), itemrow["SHARE_TYPE"].ToString().Trim())); }
                else
                { sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), "")); }

                if (string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                {
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), "")); // set date validation if data empty set empty space
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s,4), getend(e,4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString()))); 
                }

                if (string.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                {
                    sb.Append(adt.SpaceFill(getstart(s,5), getend(e,5), "")); // set date validation if data empty set empty space
                }
                else
                {
                    sb.Append(adt.SpaceFill(getstart(s,5), getend(e,5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));
                }
                a = 0;
                d = 0;
                e1 = 0;
                // a is the ERIS amount and d the GROSS_NQTE amount, each passed through
                // CommonAdapter.Truncate with 2, and e1 = a + d. The zero assignments just above
                // are replaced here.
                a = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                d = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                e1 = a + d;
                sb.Append(adt.ZeroFill(getstartB(s,6), getendB(e,6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,7), getendB(e,7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,8), getendB(e,8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,9), getendB(e,9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,10), getendB(e,10), a.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,11), getendB(e,11), d.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s,12), getendB(e,12), e1.ToString(), 2, true, true, IsNegative));
                s = getendB(e, 12) + 1;
                e = s;

                // Same split as section C: ESOP rows granted before 2003-01-01 feed the "g"
                // totals, and all other rows, filler rows included, feed the plain totals.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        totalSO = totalSO + a;
                        totalN = totalN + d;
                        totalG = totalG + e1;
                    }
                    else
                    {
                        totalSOg = totalSOg + a;
                        totalNg = totalNg + d;
                        totalGg = totalGg + e1;
                    }
                }
                else
                {
                    totalSO = totalSO + a;
                    totalN = totalN + d;
                    totalG = totalG + e1;
                }
                
            }

            sb.Append(adt.ZeroFill(s, getendTotalB(e,0), totalSO.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,1), getendTotalB(e,1), totalSOg.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,2), getendTotalB(e,2), totalN.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,3), getendTotalB(e,3), totalNg.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,4), getendTotalB(e,4), totalG.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s,5), getendTotalB(e,5), totalGg.ToString(), 2, true, IsNegative));

            // Order matches section C: SO, SOg, N, Ng, G, Gg go into ERISitem19 to ERISitem24
            // respectively.
            ERISitem19 = ERISitem19 + totalSO;
            ERISitem20 = ERISitem20 + totalSOg;
            ERISitem21 = ERISitem21 + totalN;
            sum1 = sum1 + totalN;
            ERISitem22 = ERISitem22 + totalNg;
            sum2 = sum2 + totalNg;
            ERISitem23 = ERISitem23 + totalG;
            sum3 = sum3 + totalG;
            ERISitem24 = ERISitem24 + totalGg;
            sum4 = sum4 + totalGg;
            s = getendTotalB(e,5)+1;
            e = s;
        }

        /// <summary>
        /// Returns the string that CommonAdapter.GetGrossSalaryPayCode places in strSQL, using the
        /// class's shared DbConn and item. On failure it shows DbConn.ErrMsg, calls CloseDB and
        /// still returns strSQL, so the returned string alone does not signal the failure. The
        /// getters that follow repeat this pattern, each with its own adapter method.
        /// </summary>
        protected string GetGrossPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetGrossSalaryPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Same pattern as GetGrossPayCode, with the string coming from the adapter's
        /// GetBonusPayCode.
        /// </summary>
        protected string GetBonusPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetBonusPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Same pattern, with the string coming from GetDirectorPayCode.
        /// </summary>
        protected string GetDirectorPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetDirectorPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetCommissionPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetCommisionPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Same pattern, with the string coming from GetPensionPayCode.
        /// </summary>
        protected string GetPensionPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetPensionPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetTransportPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetTransportPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetEntertainmentPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetEntertainmentPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Same pattern, with the string coming from GetOtherAllowPayCode.
        /// </summary>
        protected string GetOtherAllowPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetOtherAllowPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetGratuityPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetGratuityPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Same pattern, with the adapter method named GetCompensionPayCode.
        /// </summary>
        protected string GetCompensationPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetCompensionPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetNoticePayPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetNoticePayPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetExGratiaPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetExGratiaPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        protected string GetOtherLumpSumPayCode()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetOtherLumpSumPayCode(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Besides the returned string, the adapter fills fieldstr. It is stored in item.sBfield
        /// only when the call succeeds; on failure item.sBfield keeps its previous value.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;
            string fieldstr = string.Empty;

            if (!adt.GetBenefitInKind(ref DbConn, true, item, ref strSQL, ref fieldstr))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            item.sBfield = fieldstr;

            return strSQL;
        }

        protected string GetOtherFundContribution()
        {

            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetOtherFundContribution(ref DbConn, true, item, ref strSQL))
            {

                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Follows the getter pattern but reports failure through base.MsgBoxPayroll with
        /// MessageIcon.Error instead of MsgBox.ErrPrompt.
        /// </summary>
        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter adt = new CommonAdapter();
            string strSQL = string.Empty;

            if (!adt.GetLifeInsurancePremiumsDeductionFromSalaried(ref DbConn, true, item, ref strSQL))
            {
                base.MsgBoxPayroll(Page, MessageIcon.Error, DbConn.ErrMsg, false, null);
                CloseDB();
                return strSQL;
            }
            return strSQL;

        }

        /// <summary>
        /// Validates invalid employee whose commencement (hired) date greater than msgs ## year
        /// </summary>
        /// <returns>Bool</returns>
        public bool CheckInvalidEmpNo()
        {
            CommonAdapter adt = new CommonAdapter();
            StringBuilder strMsg = new StringBuilder();

            DataTable dt = new DataTable();
            // When the adapter call fails, the error is shown with MsgPrompt and false is returned
            // without calling CloseDB, unlike the pay-code getters.
            if (!adt.IsFutureHiredDateHavePayrollThisYear(ref DbConn, true, item, ref dt, true))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return false;
            }
            else
            {
                // kick of when return datatable have value
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    // A non-empty result makes the method build a plain-text report of fixed
                    // header lines, column titles and one line per returned row, then send it as
                    // InvalidEmployee.txt. False is returned here as well, so the caller cannot
                    // tell this case from an adapter failure by the return value.
                    strMsg.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    strMsg.Append("\r\n");
                    strMsg.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strMsg.Append("\r\n");
                    strMsg.Append("\r\n");
                    strMsg.Append("     Employee No        \t\tName                                                  Hired Date");
                    strMsg.Append("\r\n");
                    strMsg.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strMsg.Append("\r\n");

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each line joins EMP_NO, EMP_NAME and HIRED_DATE with fixed runs of
                        // spaces, with the date in the server's current-culture short format.
                        // HIRED_DATE must convert with Convert.ToDateTime.
                        strMsg.Append("     " + dt.Rows[i]["EMP_NO"].ToString().Trim() + "                              " + dt.Rows[i]["EMP_NAME"].ToString().Trim() + "                              " + Convert.ToDateTime(dt.Rows[i]["HIRED_DATE"]).ToShortDateString());
                        strMsg.Append("\r\n");
                    }
                    // GenerateTextFile takes over the response, so this download is what the
                    // browser receives for the request.
                    GenerateTextFile(strMsg.ToString(), "InvalidEmployee.txt");
                    return false;
                }

                // Reached only when the adapter succeeded and returned a null table or one with no
                // rows.
                return true;
            }
        }

        /// <summary>
        /// Sends message to the browser as a downloadable UTF-8 text file named fileName, replacing
        /// anything already buffered in the response.
        /// </summary>
        protected void GenerateTextFile(string message, string fileName)
        {
            MemoryStream stream = new MemoryStream();
            // A StreamWriter created without an encoding writes UTF-8 without a byte-order mark.
            StreamWriter writer = new StreamWriter(stream);
            byte[] bytes = null;

            // Encoding file
            writer.Write(message);
            // Flush pushes the writer's buffered text into the MemoryStream before its bytes are
            // read. Close also closes the MemoryStream, but ToArray still works on a closed
            // MemoryStream.
            writer.Flush();
            writer.Close();

            bytes = stream.ToArray();
            
            stream.Flush();
            stream.Close();

            // Clearing content and headers discards page output already buffered, so the download
            // holds only these bytes.
            Page.Response.Buffer = true;
            Page.Response.Clear();
            Page.Response.ClearContent();
            Page.Response.ClearHeaders();
            Page.Response.ContentType = "text/plain";
            Page.Response.Charset = "UTF-8";
            Page.Response.ContentEncoding = Encoding.UTF8;
            Page.Response.AddHeader("content-disposition", "attachment; filename=" + fileName);
            // Content-Length is the byte count of the encoded text, which can differ from
            // message.Length when non-ASCII characters are present.
            Page.Response.AddHeader("Content-Length", bytes.Length.ToString());
            Page.Response.BinaryWrite(bytes);
            
             // unblock browser
            Page.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue.Value));

            // Flush sends the headers and body. SuppressContent then stops later page rendering
            // from being appended to the file, and CompleteRequest skips the remaining pipeline
            // stages without the ThreadAbortException that Response.End raises.
            Page.Response.Flush();
            Page.Response.SuppressContent = true;
            System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();  
        }

        /// <summary>
        /// Rounds Value to dDecimalPlace places and returns it scaled up to a whole number. For
        /// example, "12.3456" with 2 rounds to 12.35, times 100 gives 1235. Math.Round on a decimal
        /// rounds midpoints to even, so "2.345" with 2 becomes 2.34 and the method returns 234.
        /// </summary>
        public decimal Rounding(string Value, int dDecimalPlace)
        {
            decimal tempValue = 0;

            // The multiplier is 10 raised to the number of places for 0 and for 2 to 5. Any other
            // dDecimalPlace leaves it at "0", which makes the result 0.
            string RoundValue = "0";
            if (dDecimalPlace == 0)
            {
                RoundValue = "1";
            }
            else if (dDecimalPlace == 2)
            {
                RoundValue = "100";
            }
            else if (dDecimalPlace == 3)
            {
                RoundValue = "1000";
            }
            else if (dDecimalPlace == 4)
            {
                RoundValue = "10000";
            }
            else if (dDecimalPlace == 5)
            {
                RoundValue = "100000";
            }

            // A null or empty Value yields 0. Otherwise decimal.Parse reads the text with the
            // current culture and throws a FormatException for text it cannot parse.
            if (!string.IsNullOrEmpty(Value))
            {
                tempValue = Math.Round(decimal.Parse(Value), dDecimalPlace);
            }
            else
            {
                tempValue = 0;
            }

            // After rounding to dDecimalPlace places and multiplying by the matching power of ten,
            // no fraction remains, so Truncate only strips trailing decimal scale. The value
            // passes through a string before being converted back to decimal.
            Value = Math.Truncate((tempValue) * Convert.ToInt32(RoundValue)).ToString();
            return Convert.ToDecimal(Value);
        }

    }
}
