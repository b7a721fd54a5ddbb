/*
 * Builds the DPAT part of an employee's fixed-width tax submission text from the rows of the
 * shared `dt_DERIS` table. Each non-empty share row becomes a block of segments appended to the
 * caller's StringBuilder, and qualifying rows are summed into the page fields MOA346-MOA348. Those
 * sums are written as three closing MOA segments and then added into MOA730-MOA732. The two
 * overloads differ only in whether a slice or all of the employee's rows is used. Both overwrite
 * MOA346-MOA348 but only add to MOA730-MOA732, so the caller decides when those running totals
 * start from zero.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : ePayroll.Core.EPayrollBasePage
    {
        #region DPAT Methods

        /// <summary>
        /// Writes DPAT blocks for only the employee rows at positions rowStartIndex up to, but not
        /// including, rowEndIndex, after the rows are sorted by GRPID. For example, 0 and 3 take
        /// the first three rows. An end index past the number of matching rows throws
        /// IndexOutOfRangeException when the import reaches it.
        /// </summary>
        protected void SectionDPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, System.Text.StringBuilder sb, int rowStartIndex, int rowEndIndex, Boolean IsNegative, string companyname)
        {

            DataTable resultsUnchanged = new DataTable();

            // The source table comes from the shared DbConn dataset, so the caller must load
            // `dt_DERIS` before this runs.
            resultsUnchanged = DbConn.dbDataSet.Tables["dt_DERIS"];

            // Copy followed by Clear leaves results with the same columns and no rows, so
            // ImportRow below can accept rows from the source table without changing it.
            DataTable results = resultsUnchanged.Copy();

            DataRow[] foundRows3;

            // Single quotes in EMP_NO are doubled so the filter stays valid; an employee number
            // O'Neil becomes the filter value 'O''Neil'. The GRPID sort fixes the order that the
            // slice indexes refer to.
            foundRows3 = resultsUnchanged.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");

            results.Clear();



            for (int idx = rowStartIndex; idx < rowEndIndex; idx++)
            {
                results.ImportRow(foundRows3[idx]);

            }

            // These section totals are page fields, reset here so each call reports only its own
            // rows.
            MOA346 = 0;
            MOA347 = 0;
            MOA348 = 0;


            // The LIN item number is irow + 1 within the imported rows, so it restarts at 1 for
            // each slice. Skipped rows leave gaps: if row 1 is skipped, the output has LIN 1 and
            // LIN 3.
            for (int irow = 0; irow < results.Rows.Count; irow++)
            {

                decimal TMP_MOA346 = 0m;

                decimal TMP_MOA347 = 0m;

                decimal TMP_MOA348 = 0m;

                if (results.Rows.Count > irow)
                {
                    itemrow = results.Rows[irow];
                }
                else
                {
                    return;
                }



                // A row is skipped only when NUM_SHARE_ACQ is blank or exactly the text "0"; a
                // value whose text is "0.00" does not match and is still written.
                if ((itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty)
                    || (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    )
                    continue;

                // Each segment is a tag in columns 1-5 and a qualifier in 6-8, followed by data
                // columns and a CRLF, so every SpaceFill range must keep its exact start and end.
                sb.Append(adt.SpaceFill(1, 5, "LIN"));  //LIN
                sb.Append(adt.SpaceFill(6, 8, (irow + 1).ToString()));            //Item Number
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN4")); //Record Type
                sb.Append("\r\n");                                                   //End of Row
                sb.Append(adt.SpaceFill(1, 5, "RFF"));  //RFF
                sb.Append(adt.SpaceFill(6, 8, "AWY"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 13, "NSOP")); //Reference No.
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "RFF"));  //RFF
                sb.Append(adt.SpaceFill(6, 8, "AWZ"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 13, " ")); //Reference No.
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "RFF"));  //RFF
                sb.Append(adt.SpaceFill(6, 8, "AWB"));  //Qualifier
                // The same trimmed SHARE_TYPE text is tested against "ESOP" at the end of the loop
                // to decide whether this row counts toward the section totals.
                sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim())); //Reference No.
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "NAD"));  //NAD
                sb.Append(adt.SpaceFill(6, 8, "R3"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 78, " "));
                sb.Append(adt.SpaceFill(79, 84, " "));
                sb.Append(adt.SpaceFill(85, 104, " "));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "340"));  //Qualifier
                // MOA 340-342 pass the raw column text to ZeroFill with 5 as the fourth argument,
                // while the computed amounts below pass 2 after f2 formatting.
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "341"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "342"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");



                TMP_MOA346 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));               
                TMP_MOA347 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                // The third amount is the sum of the two processed values, e.g. 1200.50 + 300.25 =
                // 1500.75, written as MOA 345.
                TMP_MOA348 = TMP_MOA346 + TMP_MOA347;


                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "343"));  //Qualifier
                // The {0:f2} format always gives two decimals, so 1500.7 becomes "1500.70". The
                // decimal separator follows the current culture.
                sb.Append(adt.ZeroFill(9, 21, String.Format("{0:f2}", TMP_MOA346), 2, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "344"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, String.Format("{0:f2}", TMP_MOA347), 2, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "345"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, String.Format("{0:f2}", TMP_MOA348), 2, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "DTM"));  //DTM
                sb.Append(adt.SpaceFill(6, 8, "430"));  //Qualifier
                // Both dates go through GetDateTimeString into columns 9-16, and the constant
                // "102" sits in columns 44-46 after a blank gap.
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "DTM"));  //DTM
                sb.Append(adt.SpaceFill(6, 8, "431"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "QTY"));  //QTY
                sb.Append(adt.SpaceFill(6, 8, "530"));  //Qualifier
                // The QTY field spans columns 9-22, one column wider than the MOA amount fields.
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");

                // ESOP rows count toward the totals only if DATE_SOG is on or after 1 January
                // 2003. One granted on 30 June 2002 still has its block written but adds nothing.
                // Other share types always count. A DBNull DATE_SOG on an ESOP row throws in
                // Convert.ToDateTime.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        MOA346 += TMP_MOA346;
                        MOA347 += TMP_MOA347;
                        MOA348 += TMP_MOA348;
                    }
                }
                else
                {
                    MOA346 += TMP_MOA346;
                    MOA347 += TMP_MOA347;
                    MOA348 += TMP_MOA348;
                }
            }
            // The three total segments are written once after the loop, even when every row was
            // skipped, in which case they read 0.00. Their amount field is columns 9-20, narrower
            // than the per-row 9-21. The totals are then added into MOA730-MOA732, which are never
            // reset here.
            sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
            sb.Append(adt.SpaceFill(6, 8, "346"));  //Qualifier
            sb.Append(adt.ZeroFill(9, 20, String.Format("{0:f2}", MOA346), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
            sb.Append(adt.SpaceFill(6, 8, "347"));  //Qualifier
            sb.Append(adt.ZeroFill(9, 20, String.Format("{0:f2}", MOA347), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
            sb.Append(adt.SpaceFill(6, 8, "348"));  //Qualifier
            sb.Append(adt.ZeroFill(9, 20, String.Format("{0:f2}", MOA348), 2, false));
            sb.Append("\r\n");


            //3 Column Total working-assume one row per DERIS

            MOA730 += MOA346;
            MOA731 += MOA347;
            MOA732 += MOA348;




        }

        /// <summary>
        /// Same output and totals as the slice overload, but for every row of the employee rather
        /// than an index range.
        /// </summary>
        protected void SectionDPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, System.Text.StringBuilder sb, Boolean IsNegative, string companyname)
        {
            DataTable resultsUnchanged = new DataTable();

            resultsUnchanged = DbConn.dbDataSet.Tables["dt_DERIS"];

            // As in the other overload, the copy supplies the schema, and the Clear below empties
            // it before the matching rows are imported.
            DataTable results = resultsUnchanged.Copy();
            DataRow[] foundRows3;

            foundRows3 = resultsUnchanged.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");

            results.Clear();

            // Every matching row is imported in GRPID order, so the LIN item numbers run across
            // the employee's whole set of rows.
            foreach (DataRow dr in foundRows3)
            {
                results.ImportRow(dr);

            }

            // Overwrites the section totals that any earlier DPAT call left in these fields.
            MOA346 = 0;
            MOA347 = 0;
            MOA348 = 0;


            for (var irow = 0; irow < results.Rows.Count; irow++)
            {


                decimal TMP_MOA346 = 0m;

                decimal TMP_MOA347 = 0m;

                decimal TMP_MOA348 = 0m;

                if (results.Rows.Count > irow)
                {
                    itemrow = results.Rows[irow];
                }
                else
                {
                    return;
                }

                // The same blank-or-"0" text test skips a row without writing anything for it.
                if ((itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty)
                    || (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    )
                    continue;

                // The segment layout here must stay column-for-column identical to the slice
                // overload so both paths produce the same record shape.
                sb.Append(adt.SpaceFill(1, 5, "LIN"));  //LIN
                sb.Append(adt.SpaceFill(6, 8, (irow + 1).ToString()));            //Item Number
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN4")); //Record Type
                sb.Append("\r\n");                                                   //End of Row
                sb.Append(adt.SpaceFill(1, 5, "RFF"));  //RFF
                sb.Append(adt.SpaceFill(6, 8, "AWY"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 13, "NSOP")); //Reference No.
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "RFF"));  //RFF
                sb.Append(adt.SpaceFill(6, 8, "AWZ"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 13, " ")); //Reference No.
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "RFF"));  //RFF
                sb.Append(adt.SpaceFill(6, 8, "AWB"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim())); //Reference No.
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "NAD"));  //NAD
                sb.Append(adt.SpaceFill(6, 8, "R3"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 78, " "));
                sb.Append(adt.SpaceFill(79, 84, " "));
                sb.Append(adt.SpaceFill(85, 104, " "));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "340"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "341"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "342"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");



                // A DBNull ERIS or GROSS_NQTE throws InvalidCastException here, stopping the
                // output partway through this row's block.
                TMP_MOA346 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["ERIS"]), 2));                
                TMP_MOA347 = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                TMP_MOA348 = TMP_MOA346 + TMP_MOA347;


                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "343"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, String.Format("{0:f2}", TMP_MOA346), 2, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "344"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, String.Format("{0:f2}", TMP_MOA347), 2, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
                sb.Append(adt.SpaceFill(6, 8, "345"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 21, String.Format("{0:f2}", TMP_MOA348), 2, false));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "DTM"));  //DTM
                sb.Append(adt.SpaceFill(6, 8, "430"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "DTM"));  //DTM
                sb.Append(adt.SpaceFill(6, 8, "431"));  //Qualifier
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                sb.Append(adt.SpaceFill(17, 43, " "));
                sb.Append(adt.SpaceFill(44, 46, "102"));
                sb.Append("\r\n");
                sb.Append(adt.SpaceFill(1, 5, "QTY"));  //QTY
                sb.Append(adt.SpaceFill(6, 8, "530"));  //Qualifier
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");

                // Same 2003 cut-off for ESOP rows as the other overload; rows that fail it are
                // still written, just not summed.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) >= Convert.ToDateTime("2003-01-01"))
                    {
                        MOA346 += TMP_MOA346;
                        MOA347 += TMP_MOA347;
                        MOA348 += TMP_MOA348;
                    }
                }
                else
                {
                    MOA346 += TMP_MOA346;
                    MOA347 += TMP_MOA347;
                    MOA348 += TMP_MOA348;
                }
            }
            // Totals are written even when no rows qualified; afterwards they are added into the
            // running MOA730-MOA732 fields.
            sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
            sb.Append(adt.SpaceFill(6, 8, "346"));  //Qualifier
            sb.Append(adt.ZeroFill(9, 20, String.Format("{0:f2}", MOA346), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
            sb.Append(adt.SpaceFill(6, 8, "347"));  //Qualifier
            sb.Append(adt.ZeroFill(9, 20, String.Format("{0:f2}", MOA347), 2, false));
            sb.Append("\r\n");
            sb.Append(adt.SpaceFill(1, 5, "MOA"));  //MOA
            sb.Append(adt.SpaceFill(6, 8, "348"));  //Qualifier
            sb.Append(adt.ZeroFill(9, 20, String.Format("{0:f2}", MOA348), 2, false));
            sb.Append("\r\n");


            //3 Column Total working-assume one row per DERIS

            MOA730 += MOA346;
            MOA731 += MOA347;
            MOA732 += MOA348;

        }



        #endregion

    }
}
