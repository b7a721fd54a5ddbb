/*
 * Writes one employee's share-option lines and their sums into two fixed-position text buffers for
 * an income-tax submission section. The employee's rows in dt_CCSOP are sorted by GRPID and split:
 * the first fifteen go to sb and any beyond that go to sb1, and each group is closed by its own
 * block of MOA totals. Each row's amounts are sorted into class-field buckets by share type and
 * grant date. The buckets are then combined with MOA fields this method reads but never assigns,
 * and added into the 7xx fields. The per-group MOA fields are reset before use, while the 7xx
 * fields are only added to here, so successive calls accumulate into them.
 */
#region

using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DataAccess;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using EpayrollServiceLibrary;
using System.Linq;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data.OracleClient;
using Renci.SshNet;
using Newtonsoft.Json;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    #region "Class"

    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region "eSubmit IR21 functions"

        /// <summary>
        /// Output is only appended, so anything already in sb and sb1 stays in front of these
        /// lines. itemrow serves as a scratch variable for the loops; it is passed by value, so
        /// reassigning it does not change the caller's variable.
        /// </summary>
        protected void SectionCPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname)
        {
            #region CSOP

            DataTable detailCCSOP = new DataTable();

            // Copy followed by the Clear below leaves an empty table with dt_CCSOP's columns, so
            // ImportRow can copy matching rows into it without changing the shared
            // DbConn.dbDataSet table.
            DataTable dtCCSOP = DbConn.dbDataSet.Tables["dt_CCSOP"];
            DataTable dtCCSOPClone = dtCCSOP.Copy();
            DataRow[] drCCSOP;

            // Select keeps only this employee's rows, with the EMP_NO text placed between single
            // quotes, and sorts them by GRPID ascending. That order decides which rows fall within
            // the first fifteen.
            drCCSOP = dtCCSOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");

            dtCCSOPClone.Clear();
            // isover15 counts rows in sorted order: rows 1 to 15 go to the first table and rows 16
            // onward go to the second.
            int isover15 = 0;
            DataTable dtCCSOPSecondClone = dtCCSOP.Copy();
            dtCCSOPSecondClone.Clear();

            // Example: 18 matching rows put rows 1 to 15 in dtCCSOPClone and rows 16, 17 and 18 in
            // dtCCSOPSecondClone. With 15 or fewer rows, the else branch imports them all, the
            // second table stays empty, and the overflow block at the end is skipped.
            if (drCCSOP.Count() > 15)
            {
                foreach (DataRow drNew in drCCSOP)
                {
                    isover15++;
                    if (isover15 < 16)
                    {
                        dtCCSOPClone.ImportRow(drNew);
                    }
                    else
                    {
                        dtCCSOPSecondClone.ImportRow(drNew);
                    }
                }
            }
            else
            {
                foreach (DataRow drNew in drCCSOP)
                {
                    dtCCSOPClone.ImportRow(drNew);
                }
            }
            // These class fields still hold the values from the previous call, so the buckets are
            // zeroed before summing. Fields 601 to 604 are reassigned below in any case.
            MOA337 = 0;
            MOA338 = 0;
            MOA339 = 0;
            MOA601 = 0;

            MOA356 = 0;
            MOA357 = 0;
            MOA358 = 0;
            MOA602 = 0;

            MOA603 = 0;
            MOA604 = 0;
            for (int x = 0; x < dtCCSOPClone.Rows.Count; x++)
            {
                decimal cSOPValue = 0;
                decimal nqteValue = 0;
                decimal totalNqteValue = 0;
                if (dtCCSOPClone.Rows.Count > x)
                {
                    itemrow = dtCCSOPClone.Rows[x];
                }
                else
                {
                    break;
                }

                // A row whose share count is blank or exactly "0" writes no lines and adds nothing
                // to the sums, but it still uses up an index. So LIN numbers can skip: if row 2 of
                // 3 is left out, the lines are numbered 1 and 3. A count stored as text such as
                // "0.00" does not match this test.
                if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != string.Empty && itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0")
                {
                    // Each segment is built from SpaceFill(start, end, value) calls over
                    // consecutive column ranges and ends with CRLF. The blank-filled calls keep
                    // later fields at their set columns.
                    sb.Append(adt.SpaceFill(1, 5, "LIN"));
                    // LIN carries the 1-based position within this group, not a count across both
                    // groups.
                    sb.Append(adt.SpaceFill(6, 8, (x + 1).ToString()));
                    sb.Append(adt.SpaceFill(9, 11, " "));
                    sb.Append(adt.SpaceFill(12, 14, "LN4"));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWU"));
                    sb.Append(adt.SpaceFill(9, 13, "CSOP"));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWV"));
                    sb.Append(adt.SpaceFill(9, 13, " "));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWG"));
                    sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "NAD"));
                    sb.Append(adt.SpaceFill(6, 8, "R3"));
                    // NAD puts RCB_NO_DESC in columns 9 to 20 and COMPY_NAME_DESC in columns 50 to
                    // 69, with blank-filled ranges around them out to column 104.
                    sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                    sb.Append(adt.SpaceFill(21, 49, " "));
                    sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    sb.Append(adt.SpaceFill(70, 78, " "));
                    sb.Append(adt.SpaceFill(79, 84, " "));
                    sb.Append(adt.SpaceFill(85, 104, " "));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "331"));
                    // The three per-share values go in as raw column text with 5 as ZeroFill's
                    // fourth argument. The money amounts below are first formatted with {0:f2} and
                    // pass 2 instead.
                    sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "332"));
                    sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "333"));
                    sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                    sb.Append("\r\n");

                    cSOPValue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                    nqteValue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    totalNqteValue = cSOPValue + nqteValue;
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "334"));
                    sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", cSOPValue), 2, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "335"));
                    sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", nqteValue), 2, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "336"));
                    sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", totalNqteValue), 2, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "DTM"));
                    sb.Append(adt.SpaceFill(6, 8, "420"));
                    // Each date goes through adt.GetDateTimeString into the eight columns 9 to 16,
                    // with the qualifier 102 at columns 44 to 46.
                    sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                    sb.Append(adt.SpaceFill(17, 43, " "));
                    sb.Append(adt.SpaceFill(44, 46, "102"));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "DTM"));
                    sb.Append(adt.SpaceFill(6, 8, "421"));
                    sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                    sb.Append(adt.SpaceFill(17, 43, " "));
                    sb.Append(adt.SpaceFill(44, 46, "102"));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "QTY"));
                    sb.Append(adt.SpaceFill(6, 8, "520"));
                    // The share quantity field spans columns 9 to 22, one column wider than the
                    // MOA amount fields.
                    sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                    sb.Append("\r\n");


                    // An ESOP row granted on or after 1 January 2003 adds to 337, 338 and 339. An
                    // earlier ESOP row, or a row of any other share type, adds to 356, 357 and
                    // 358. Example: an ESOP row with CSOP 100.00 and GROSS_NQTE 50.00, granted in
                    // 2005, adds 100.00, 50.00 and 150.00 to 337, 338 and 339. The share-type test
                    // is an exact, case-sensitive match after trimming.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        // DATE_SOG is converted only for ESOP rows, so a DBNull grant date throws
                        // only on this branch.
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                        {
                            MOA337 = MOA337 + cSOPValue;
                            MOA338 = MOA338 + nqteValue;
                            MOA339 = MOA339 + totalNqteValue;
                        }
                        else
                        {
                            MOA356 = MOA356 + cSOPValue;
                            MOA357 = MOA357 + nqteValue;
                            MOA358 = MOA358 + totalNqteValue;
                        }
                    }
                    else
                    {
                        MOA356 = MOA356 + cSOPValue;
                        MOA357 = MOA357 + nqteValue;
                        MOA358 = MOA358 + totalNqteValue;
                    }

                }
            }



            DataTable detailDERIS = new DataTable();

            // The same employee's DERIS rows are gathered the same way, but all of them go into
            // one table with no fifteen-row split.
            DataTable dtDERIS = DbConn.dbDataSet.Tables["dt_DERIS"];
            DataTable dtDERISClone = dtDERIS.Copy();
            DataRow[] drDERIS;

            drDERIS = dtDERIS.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");

            dtDERISClone.Clear();

            foreach (DataRow drNew in drDERIS)
            {
                dtDERISClone.ImportRow(drNew);
            }

            for (int y = 0; y < dtDERISClone.Rows.Count; y++)
            {


                if (dtDERISClone.Rows.Count > y)
                {
                    itemrow = dtDERISClone.Rows[y];
                }
                else
                {
                    break;
                }
                // The DERIS sums add onto whatever MOA348, MOA347 and MOA346 hold on entry. The
                // reset after use below is what lets the next call start them from zero.
                MOA348 = MOA348 + Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                MOA347 = MOA347 + Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                MOA346 = MOA346 + Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
            }

            // The 7xx fields are running totals: this method only adds to them, so they collect
            // values across every call. MOA318 is read here as it stands.
            MOA715 = MOA715 + MOA318; //MOA318
            MOA716 = MOA716 + MOA338; //MOA338
            MOA717 = MOA717 + MOA339; //MOA339

            // MOA601 combines MOA305 and MOA319, which this method never assigns, with this
            // group's 339 sum. So 601, and 718 through it, depend on values set before the call.
            MOA601 = MOA305 + MOA319 + MOA339;
            MOA718 = MOA718 + MOA601;

            MOA724 = MOA724 + MOA356;
            MOA725 = MOA725 + MOA357;
            MOA726 = MOA726 + MOA358; //MOA358

            // Only this first group adds the DERIS sums into 602 and 604. Example: with 352 and
            // 355 at 0, 358 at 150.00 and DERIS GROSS_SOG summing to 20.00, MOA602 comes to
            // 170.00.
            MOA602 = MOA352 + MOA355 + MOA358 + MOA348; //MOA348
            MOA603 = MOA304 + MOA318 + MOA338; //MOA338
            MOA604 = MOA351 + MOA354 + MOA357 + MOA347; //MOA347

            // Cleared once 602 and 604 have taken them, so the next call's DERIS sums start from
            // zero.
            MOA348 = 0;
            MOA347 = 0;
            MOA346 = 0;

            // The group totals follow the last LIN group in sb and use columns 9 to 20, one column
            // narrower than the per-row amounts at 9 to 21.
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "337"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA337), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "338"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA338), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "339"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA339), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "601"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA601), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "356"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA356), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "357"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA357), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "358"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA358), 2, false));
            sb.Append("\r\n");

            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "602"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA602), 2, false));
            sb.Append("\r\n");
            // 727, 728 and 729 take each total right after it is written.
            MOA727 = MOA727 + MOA602;
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "603"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA603), 2, false));
            sb.Append("\r\n");
            MOA728 = MOA728 + MOA603;
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            sb.Append(adt.SpaceFill(6, 8, "604"));
            sb.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA604), 2, false));
            sb.Append("\r\n");
            MOA729 = MOA729 + MOA604;

            // The overflow group runs only when more than fifteen rows matched. The buckets are
            // reset again so that sb1's totals cover rows sixteen onward alone. The 7xx running
            // totals receive this group's values on top of the first group's.
            if (dtCCSOPSecondClone.Rows.Count > 0)
            {
                MOA337 = 0;
                MOA338 = 0;
                MOA339 = 0;
                MOA601 = 0;

                MOA356 = 0;
                MOA357 = 0;
                MOA358 = 0;
                MOA602 = 0;

                MOA603 = 0;
                MOA604 = 0;
                // Each row is handled exactly as in the first loop, but written to sb1.
                for (int x = 0; x < dtCCSOPSecondClone.Rows.Count; x++)
                {
                    decimal cSOPValue = 0;
                    decimal nqteValue = 0;
                    decimal totalNqteValue = 0;
                    if (dtCCSOPSecondClone.Rows.Count > x)
                    {
                        itemrow = dtCCSOPSecondClone.Rows[x];
                    }
                    else
                    {
                        break;
                    }

                    if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != string.Empty && itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0")
                    {
                        sb1.Append(adt.SpaceFill(1, 5, "LIN"));
                        // Numbering restarts at 1 in sb1, because x counts rows of the second
                        // table; the sixteenth row overall becomes LIN 1 here.
                        sb1.Append(adt.SpaceFill(6, 8, (x + 1).ToString()));
                        sb1.Append(adt.SpaceFill(9, 11, " "));
                        sb1.Append(adt.SpaceFill(12, 14, "LN4"));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb1.Append(adt.SpaceFill(6, 8, "AWU"));
                        sb1.Append(adt.SpaceFill(9, 13, "CSOP"));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb1.Append(adt.SpaceFill(6, 8, "AWV"));
                        sb1.Append(adt.SpaceFill(9, 13, " "));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb1.Append(adt.SpaceFill(6, 8, "AWG"));
                        sb1.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "NAD"));
                        sb1.Append(adt.SpaceFill(6, 8, "R3"));
                        sb1.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                        sb1.Append(adt.SpaceFill(21, 49, " "));
                        sb1.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                        sb1.Append(adt.SpaceFill(70, 78, " "));
                        sb1.Append(adt.SpaceFill(79, 84, " "));
                        sb1.Append(adt.SpaceFill(85, 104, " "));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "331"));
                        sb1.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "332"));
                        sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "333"));
                        sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                        sb1.Append("\r\n");

                        // The same truncation as the first group, so 336 here is again the sum of
                        // the written 334 and 335 values.
                        cSOPValue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["CSOP"]), 2));
                        nqteValue = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                        totalNqteValue = cSOPValue + nqteValue;
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "334"));
                        sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", cSOPValue), 2, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "335"));
                        sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", nqteValue), 2, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb1.Append(adt.SpaceFill(6, 8, "336"));
                        sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", totalNqteValue), 2, false));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb1.Append(adt.SpaceFill(6, 8, "420"));
                        sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                        sb1.Append(adt.SpaceFill(17, 43, " "));
                        sb1.Append(adt.SpaceFill(44, 46, "102"));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb1.Append(adt.SpaceFill(6, 8, "421"));
                        sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                        sb1.Append(adt.SpaceFill(17, 43, " "));
                        sb1.Append(adt.SpaceFill(44, 46, "102"));
                        sb1.Append("\r\n");
                        sb1.Append(adt.SpaceFill(1, 5, "QTY"));
                        sb1.Append(adt.SpaceFill(6, 8, "520"));
                        sb1.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                        sb1.Append("\r\n");


                        // The same split by share type and grant date as in the first group.
                        if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                        {
                            if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                            {
                                MOA337 = MOA337 + cSOPValue;
                                MOA338 = MOA338 + nqteValue;
                                MOA339 = MOA339 + totalNqteValue;
                            }
                            else
                            {
                                MOA356 = MOA356 + cSOPValue;
                                MOA357 = MOA357 + nqteValue;
                                MOA358 = MOA358 + totalNqteValue;
                            }
                        }
                        else
                        {
                            MOA356 = MOA356 + cSOPValue;
                            MOA357 = MOA357 + nqteValue;
                            MOA358 = MOA358 + totalNqteValue;
                        }

                    }
                }



                // The employee's DERIS rows are read and summed again here. The main block already
                // reports their sums, so this block's MOA 602 and 604 leave them out.
                DataTable detailDERIS1 = new DataTable();

                DataTable dtDERIS1 = DbConn.dbDataSet.Tables["dt_DERIS"];
                DataTable dtDERISClone1 = dtDERIS1.Copy();
                DataRow[] drDERIS1;

                drDERIS1 = dtDERIS1.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");

                dtDERISClone1.Clear();

                foreach (DataRow drNew in drDERIS1)
                {
                    dtDERISClone1.ImportRow(drNew);
                }
                for (int y = 0; y < dtDERISClone1.Rows.Count; y++)
                {


                    if (dtDERISClone1.Rows.Count > y)
                    {
                        itemrow = dtDERISClone1.Rows[y];
                    }
                    else
                    {
                        break;
                    }
                    // These sums start from zero because the first group cleared them, and they
                    // are cleared again below.
                    MOA348 = MOA348 + Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                    MOA347 = MOA347 + Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    MOA346 = MOA346 + Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));
                }

                // As in the first group, 601 and 603 draw on MOA305, MOA319, MOA304 and MOA318 as
                // they stand, so those values count in both groups' totals and are added to 715,
                // 718 and 728 a second time.
                MOA715 = MOA715 + MOA318; //MOA318
                MOA716 = MOA716 + MOA338; //MOA338
                MOA717 = MOA717 + MOA339; //MOA339

                MOA601 = MOA305 + MOA319 + MOA339;
                MOA718 = MOA718 + MOA601;

                MOA724 = MOA724 + MOA356;
                MOA725 = MOA725 + MOA357;
                MOA726 = MOA726 + MOA358; //MOA358

                // Without the DERIS sums, 602 here is 352 plus 355 plus this group's 358, and 604
                // is 351 plus 354 plus this group's 357.
                MOA602 = MOA352 + MOA355 + MOA358; //MOA358
                MOA603 = MOA304 + MOA318 + MOA338; //MOA338
                MOA604 = MOA351 + MOA354 + MOA357; //MOA357

                MOA348 = 0;
                MOA347 = 0;
                MOA346 = 0;

                // Written to sb1 in the same order and columns as the first group's totals.
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "337"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA337), 2, false));
                sb1.Append("\r\n");
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "338"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA338), 2, false));
                sb1.Append("\r\n");
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "339"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA339), 2, false));
                sb1.Append("\r\n");
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "601"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA601), 2, false));
                sb1.Append("\r\n");

                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "356"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA356), 2, false));
                sb1.Append("\r\n");
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "357"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA357), 2, false));
                sb1.Append("\r\n");
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "358"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA358), 2, false));
                sb1.Append("\r\n");

                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "602"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA602), 2, false));
                sb1.Append("\r\n");
                MOA727 = MOA727 + MOA602;
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "603"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA603), 2, false));
                sb1.Append("\r\n");
                MOA728 = MOA728 + MOA603;
                sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                sb1.Append(adt.SpaceFill(6, 8, "604"));
                sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA604), 2, false));
                sb1.Append("\r\n");
                // At the end, sb holds the first fifteen rows with their totals and sb1 holds the
                // rest with theirs. When there is no overflow, sb1 is left as it was.
                MOA729 = MOA729 + MOA604;
            }

            #endregion
        }

        #endregion
    }

    #endregion
}
