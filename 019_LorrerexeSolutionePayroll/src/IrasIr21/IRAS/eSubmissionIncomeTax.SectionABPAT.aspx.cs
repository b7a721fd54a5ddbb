/*
 * Writes the share-option lines of an employee's income-tax e-submission text as fixed-width
 * records, each ended by CRLF, using rows from the shared DbConn.dbDataSet tables dt_AESOP and
 * dt_BEESOP that match the employee number in mainrow. SectionAPAT covers the first option table
 * and splits the employee's rows into two buffers: the first fifteen go to sb and any further rows
 * go to sb1. SectionBPAT covers the second table and writes only the row range the caller passes
 * in. Both methods sum the truncated gross amounts per row into section totals held in page
 * fields, write those totals after the rows, and then add them into the 7xx grand-total fields.
 * The methods reset their own section fields on every call but never reset the grand totals, so
 * those keep growing across calls and pages.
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
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.Solution.Controls.AjaxControlToolkit;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter.eSubmission;
using Lorrerex.eSolution.ePayroll.Core.Print;
using Lorrerex.eSolution.ePayroll.Client;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
	public partial class eSubmissionIncomeTax : EPayrollBasePage
	{
        /// <summary>
        /// Writes one employee's dt_AESOP rows and totals; itemrow is reassigned to each row before
        /// it is read, and sb1 gets content only when the employee has more than fifteen rows.
        /// </summary>
        protected void SectionAPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname)
        {

            DataTable dt = new DataTable();
            DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"];
            // Copy followed by Clear leaves dt with dt_AESOP's columns and no rows, so ImportRow
            // can take the chosen rows without any schema mismatch.
            dt = dtAESOP.Copy();
            // Doubling single quotes keeps the employee number inside the Select filter's string
            // literal (A'1 becomes A''1); sorting by GRPID fixes which rows land on each page.
            DataRow[] s = dtAESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dt.Clear();
            int g = 0;

            // dtF takes the overflow rows for the second buffer and has the same columns as dt.
            DataTable dtF = dtAESOP.Copy();
            dtF.Clear();
            // The split happens only above fifteen rows: with 15 rows all go to dt; with 20, g
            // counts 1 to 20, rows 1 to 15 go to dt and rows 16 to 20 go to dtF.
            if (s.Count() > 15)
            {
                foreach (DataRow row in s)
                {
                    g++;
                    if (g < 16)
                    {
                        dt.ImportRow(row);
                    }
                    else
                    {
                        dtF.ImportRow(row);
                    }
                }

            }
            else
            {
                foreach (DataRow row in s)
                {
                    dt.ImportRow(row);
                }

            }
            // Section fields are zeroed so these totals cover only this employee's first page; the
            // 7xx fields below are left alone.
            MOA304 = 0;
            MOA305 = 0;
            MOA351 = 0;
            MOA352 = 0;

            // The Rows.Count check inside the loop is always true, so each row of dt is visited
            // once.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows.Count > i)
                    itemrow = dt.Rows[i];
                else
                    return;
                // Rows with a blank quantity or the exact text "0" write nothing and add nothing;
                // a value such as "0.00" does not match and is still written.
                if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty || itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    continue;

                // The line number is the row's position in dt, not a count of written rows, so a
                // skipped third row leaves 3 unused and the next written row is 4.
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN2"));
                sb.Append("\r\n");

                // Three RFF lines follow each LIN: a fixed ESOP tag, a blank reference, and the
                // row's own share type.
                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWQ"));
                sb.Append(adt.SpaceFill(9, 13, "ESOP"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWR"));
                sb.Append(adt.SpaceFill(9, 13, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWA"));
                sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                sb.Append("\r\n");


                // The NAD line places the RCB number in columns 9 to 20 and the company name in 50
                // to 69, padding the gaps with blanks so the record stays 104 columns wide.
                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "R1"));
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 104, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "300"));
                // The raw price and market values are passed as column text with 5 as the fourth
                // argument, while the computed amounts below are pre-formatted to two places and
                // passed with 2.
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "301"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");

                decimal MOA = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                decimal MOA1 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "302"));
                // The f2 format always gives two decimals, so a value such as 1500 is passed as
                // 1500.00.
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "303"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA1), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "350"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "400"));
                // The date text from GetDateTimeString goes into the 8 columns from 9 to 16, with
                // the fixed qualifier 102 in columns 44 to 46.
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "401"));
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "500"));
                // The quantity field is one column wider than the money fields, ending at 22
                // instead of 21.
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");



                // Only ESOP rows with a non-empty DATE_SOG before 2003-01-01 go into 304/305; ESOP
                // rows with an empty date and every other share type go into 351/352.
                // Convert.ToDateTime parses the date text and throws if it cannot be read.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    //如果是2003年一月一号前，才算
                    if (!string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString().Trim()) && Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        MOA304 = MOA304 + MOA;
                        MOA305 = MOA305 + MOA1;
                    }
                    else
                    {
                        MOA351 = MOA351 + MOA;
                        MOA352 = MOA352 + MOA1;
                    }
                }
                else
                {
                    MOA351 = MOA351 + MOA;
                    MOA352 = MOA352 + MOA1;
                }


            }

            // The four section totals are written after all rows, even when every row was skipped,
            // in which case each is written as 0.00; they end at column 20, one column short of
            // the per-row amounts.
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "304"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA304), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "305"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA305), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "351"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA351), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "352"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA352), 2, false));
            sb.Append("\r\n");

            // MOA710 takes the 304 total only when it is zero or more, while 711, 719 and 720 take
            // their totals whatever the sign; for example, a 304 total of -10.00 leaves MOA710
            // unchanged.
            if (MOA304 >= 0)
            {
                MOA710 = MOA710 + MOA304;
            }
            MOA711 = MOA711 + MOA305;
            MOA719 = MOA719 + MOA351;
            MOA720 = MOA720 + MOA352;



            //ESOP第二页
            if (dtF.Rows.Count > 0)
            {
                // The page-one totals were already added to the 7xx fields above, so zeroing here
                // lets page two write its own totals while the grand totals receive both pages.
                MOA304 = 0;
                MOA305 = 0;
                MOA351 = 0;
                MOA352 = 0;
                // Page two repeats the page-one row layout and skip rule but writes to sb1 instead
                // of sb.
                for (int d = 0; d < dtF.Rows.Count; d++)
                {
                    if (dtF.Rows.Count > d)
                        itemrow = dtF.Rows[d];
                    else
                        return;
                    if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty || itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                        continue;

                    sb1.Append(adt.SpaceFill(1, 5, "LIN"));
                    sb1.Append(adt.SpaceFill(6, 8, (d + 1).ToString()));
                    sb1.Append(adt.SpaceFill(9, 11, " "));
                    sb1.Append(adt.SpaceFill(12, 14, "LN2"));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb1.Append(adt.SpaceFill(6, 8, "AWQ"));
                    sb1.Append(adt.SpaceFill(9, 13, "ESOP"));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb1.Append(adt.SpaceFill(6, 8, "AWR"));
                    sb1.Append(adt.SpaceFill(9, 13, " "));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb1.Append(adt.SpaceFill(6, 8, "AWA"));
                    sb1.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                    sb1.Append("\r\n");


                    sb1.Append(adt.SpaceFill(1, 5, "NAD"));
                    sb1.Append(adt.SpaceFill(6, 8, "R1"));
                    sb1.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                    sb1.Append(adt.SpaceFill(21, 49, " "));
                    sb1.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    sb1.Append(adt.SpaceFill(70, 104, " "));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "300"));
                    sb1.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "301"));
                    sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                    sb1.Append("\r\n");

                    // Same conversion as page one; these two values feed codes 302 and 303 and the
                    // page-two bucket sums.
                    decimal MOA_200 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    decimal MOA_201 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "302"));
                    sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA_200), 2, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "303"));
                    sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA_201), 2, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "350"));
                    sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                    sb1.Append(adt.SpaceFill(6, 8, "400"));
                    sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                    sb1.Append(adt.SpaceFill(17, 43, " "));
                    sb1.Append(adt.SpaceFill(44, 46, "102"));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                    sb1.Append(adt.SpaceFill(6, 8, "401"));
                    sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                    sb1.Append(adt.SpaceFill(17, 43, " "));
                    sb1.Append(adt.SpaceFill(44, 46, "102"));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "QTY"));
                    sb1.Append(adt.SpaceFill(6, 8, "500"));
                    sb1.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                    sb1.Append("\r\n");

                    // Same 2003 cut-off as page one, applied to the overflow rows.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        if (!string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString().Trim()) && Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            MOA304 = MOA304 + MOA_200;
                            MOA305 = MOA305 + MOA_201;
                        }
                        else
                        {
                            MOA351 = MOA351 + MOA_200;
                            MOA352 = MOA352 + MOA_201;
                        }
                    }
                    else
                    {
                        MOA351 = MOA351 + MOA_200;
                        MOA352 = MOA352 + MOA_201;
                    }

                }
                // Page-two totals go to sb1 only; when the employee has fifteen rows or fewer this
                // block is not reached and sb1 receives nothing from this method.
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "304"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA304), 2, false));
                sb1.Append("\r\n");

                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "305"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA305), 2, false));
                sb1.Append("\r\n");

                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "351"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA351), 2, false));
                sb1.Append("\r\n");

                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "352"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA352), 2, false));
                sb1.Append("\r\n");

                // The same sign guard as page one applies to MOA710; the other three grand totals
                // again accumulate without a check.
                if (MOA304 >= 0)
                {
                    MOA710 = MOA710 + MOA304;
                }
                MOA711 = MOA711 + MOA305;
                MOA719 = MOA719 + MOA351;
                MOA720 = MOA720 + MOA352;
            }

        }

        /// <summary>
        /// Writes one page of an employee's dt_BEESOP rows and totals to sb. The caller chooses the
        /// page through a half-open range over the employee's GRPID-ordered rows, so paging is left
        /// to the caller rather than fixed at fifteen.
        /// </summary>
        protected void SectionBPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname)
        {


            DataTable dt = new DataTable();
            DataTable dtBEESOP = DbConn.dbDataSet.Tables["dt_BEESOP"];
            dt = dtBEESOP.Copy();
            // Same quote-doubling filter and GRPID ordering as the first section, so row indexes
            // mean the same thing on every call.
            DataRow[] s = dtBEESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dt.Clear();
            // rowStartIndex is included and rowEndIndex is excluded, so 15 and 30 take the
            // sixteenth to thirtieth rows; an end past the selected count throws
            // IndexOutOfRangeException, and an empty range still writes the six totals as zero.
            for (int i = rowStartIndex; i < rowEndIndex; i++)
            {
                dt.ImportRow(s[i]);
            }

            // All six section totals are zeroed per call, so each page reports only its own rows;
            // the 7xx fields keep accumulating.
            MOA317 = 0;
            MOA318 = 0;
            MOA319 = 0;
            MOA353 = 0;
            MOA354 = 0;
            MOA355 = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                if (dt.Rows.Count > i)
                    itemrow = dt.Rows[i];
                else
                    return;
                if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty || itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    continue;

                // Line numbers restart at 1 on each call and follow position in dt, so skipped
                // rows leave gaps just as in the first section.
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN3"));
                sb.Append("\r\n");

                // The RFF qualifiers here are AWS, AWT and AWF, and the fixed tag is EESOP rather
                // than ESOP.
                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWS"));
                sb.Append(adt.SpaceFill(9, 13, "EESOP"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWT"));
                sb.Append(adt.SpaceFill(9, 13, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWF"));
                sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                sb.Append("\r\n");


                // The NAD line uses qualifier R2 and splits the blank tail into three ranges (70
                // to 78, 79 to 84 and 85 to 104), which still ends at column 104.
                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "R2"));
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 78, " "));
                sb.Append(adt.SpaceFill(79, 84, " "));
                sb.Append(adt.SpaceFill(85, 104, " "));
                sb.Append("\r\n");

                // The field order differs from the first section: code 312 takes MKT_VAL_SOG and
                // code 313 takes MKT_VAL_ESO.
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "311"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "312"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "313"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");

                // MOA_U comes from the EESOP column and MOA_S from GROSS_NQTE, each after Truncate
                // with 2 places, and MOA_SU adds the already reduced values; for example, 100.25
                // and 50.10 give 150.35 for code 316. A DBNull in either column throws here.
                decimal MOA_U = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                decimal MOA_S = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                decimal MOA_SU = MOA_U + MOA_S;
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "314"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA_U), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "315"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA_S), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "316"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", MOA_SU), 2, false));
                sb.Append("\r\n");

                // The exercise date uses code 410 here, while the grant date keeps code 401 as in
                // the first section.
                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "410"));
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "401"));
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");

                // The quantity uses code 510 and the same 9-to-22 width as the first section's
                // quantity.
                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "510"));
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");

                // Same 2003 rule as the first section, but each row feeds three totals: before the
                // cut-off 317, 318 and 319, otherwise 353, 354 and 355.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (!string.IsNullOrEmpty(itemrow["DATE_SOG"].ToString().Trim()) && Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        MOA317 = MOA317 + MOA_U;
                        MOA318 = MOA318 + MOA_S;
                        MOA319 = MOA319 + MOA_SU;
                    }
                    else
                    {
                        MOA353 = MOA353 + MOA_U;
                        MOA354 = MOA354 + MOA_S;
                        MOA355 = MOA355 + MOA_SU;
                    }
                }
                else
                {
                    MOA353 = MOA353 + MOA_U;
                    MOA354 = MOA354 + MOA_S;
                    MOA355 = MOA355 + MOA_SU;
                }
            }

            // The six totals are written in a fixed order, the three pre-2003 totals first and
            // then the three others, each ending at column 20.
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "317"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA317), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "318"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA318), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "319"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA319), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "353"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA353), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "354"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA354), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "355"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA355), 2, false));
            sb.Append("\r\n");

            // All six section totals are added to their grand-total fields without the sign check
            // that the first section applies to MOA710.
            MOA712 = MOA712 + MOA317;
            MOA713 = MOA713 + MOA318;
            MOA714 = MOA714 + MOA319;
            MOA721 = MOA721 + MOA353;
            MOA722 = MOA722 + MOA354;
            MOA723 = MOA723 + MOA355;
        }
    }

}
