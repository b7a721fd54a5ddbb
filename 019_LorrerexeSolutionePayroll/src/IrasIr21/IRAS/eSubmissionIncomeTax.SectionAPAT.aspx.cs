/*
 * Writes an employee's share-plan records into the fixed-column text held in the StringBuilder,
 * then totals the gains for the employee. Rows are pulled from the shared "dt_AESOP" table of
 * DbConn.dbDataSet. Each row with a non-zero share count becomes a block of LIN, RFF, NAD, MOA,
 * DTM and QTY lines. Each row's two gross amounts are added to one of two pairs of running totals,
 * and those totals are written as four MOA lines after the rows. The totals are then also added to
 * the page-level MOA710, MOA711, MOA719 and MOA720 fields, which build up across calls.
 */
using System;
using System.Data;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{

    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Handles only the slice of the employee's sorted rows from rowStartIndex up to, but not
        /// including, rowEndIndex, so a caller can split many rows into several blocks. For
        /// example, start 0 and end 3 take the first three rows by GRPID. Both indexes must lie
        /// within the matched rows, or the import loop throws IndexOutOfRangeException. The itemrow
        /// argument is overwritten before any use.
        /// </summary>
        protected void SectionAPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, int rowStartIndex, int rowEndIndex, bool IsNegative, string companyname)
        {
            DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"];
            // Copy followed by Clear gives an empty table with the same columns, so rows from the
            // source can be brought in with ImportRow.
            DataTable dtaesop2 = dtAESOP.Copy();
            // Doubling single quotes keeps the EMP_NO literal valid in the filter expression, so
            // O'Neil is sent as O''Neil. The rows are ordered by GRPID ascending, and that order
            // fixes which rows a given index range picks.
            DataRow[] rowss = dtAESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtaesop2.Clear();
            for (int j = rowStartIndex; j < rowEndIndex; j++)
            {
                dtaesop2.ImportRow(rowss[j]);
            }

            // These four totals are reset on every call, so they only ever cover the rows of this
            // call.
            MOA304 = 0m;
            MOA305 = 0m;
            MOA351 = 0m;
            MOA352 = 0m;
            for (int i = 0; i < dtaesop2.Rows.Count; i++)
            {
                decimal GROSS_NQTE = 0.00m;
                decimal GROSS_SOG = 0.00m;
                if (dtaesop2.Rows.Count > i)
                {
                    itemrow = dtaesop2.Rows[i];
                }
                else
                {
                    return;
                }
                // Blank or literal "0" share counts produce no output and no totals. The test
                // compares text, so a value such as "0.00" is not skipped.
                if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty
                     || itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    continue;
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                // The line number is the row's position in the imported table plus one, taken
                // before skipped rows are dropped. A skipped second row gives numbers 1 and 3.
                // Because i restarts at zero for each slice, numbering also restarts in each
                // slice.
                sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN2"));
                sb.Append("\r\n");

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
                // The share type written here is the same value that decides, below, which pair of
                // totals the row's amounts go to.
                sb.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "R1"));
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 104, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "300"));
                // Raw column text is passed to ZeroFill with 5, while the gross amounts further
                // down are first formatted to two decimals and passed with 2.
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "301"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");

                // Both gross amounts go through CommonAdapter.Truncate with 2 places and are
                // converted to decimal, so the value printed and the value added to the totals are
                // the same. The conversions throw if the column is DBNull or not numeric.
                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                GROSS_SOG = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "302"));
                // The f2 format always gives two decimals, so 1234.5 is written as "1234.50"
                // before zero filling.
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", GROSS_NQTE), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "303"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", GROSS_SOG), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "350"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "400"));
                // Both date lines pass the trimmed column text through adt.GetDateTimeString and
                // end with the fixed "102" code at the end of the line.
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
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");

                // Only an ESOP row whose DATE_SOG is set and falls before the fixed cutoff date
                // goes to MOA304 and MOA305. Any other ESOP row, including one with an empty
                // DATE_SOG, goes to MOA351 and MOA352, as does every row of another share type.
                // For example, an ESOP row with gains of 100.00 and 20.00 dated before the cutoff
                // adds 100.00 to MOA304 and 20.00 to MOA305.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (!String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString().Trim()))
                    {
                        // Convert.ToDateTime parses the stored value, and the literal is parsed
                        // under the current culture. A DATE_SOG that is not empty but cannot be
                        // read as a date throws here.
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            MOA304 += GROSS_NQTE;
                            MOA305 += GROSS_SOG;
                        }
                        else
                        {
                            MOA351 += GROSS_NQTE;
                            MOA352 += GROSS_SOG;
                        }
                    }
                    else
                    {
                        MOA351 += GROSS_NQTE;
                        MOA352 += GROSS_SOG;
                    }
                }
                else
                {
                    MOA351 += GROSS_NQTE;
                    MOA352 += GROSS_SOG;
                }
            }

            // The four totals are written once per call after all rows, even when every row was
            // skipped; in that case each is written as 0.00. These lines use columns 9 to 20, one
            // column shorter than the per-row MOA lines.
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

            // MOA304 is added to MOA710 only when it is zero or more, while the other three totals
            // are always added. These page-level fields are not reset here, so each call adds to
            // the sums left by earlier calls.
            if (MOA304 >= 0)
                MOA710 += MOA304;
            MOA711 += MOA305;
            MOA719 += MOA351;
            MOA720 += MOA352;
        }

        /// <summary>
        /// Works the same way as the ranged overload but takes every matching row for the employee,
        /// so row numbering runs across the whole sorted set.
        /// </summary>
        protected void SectionAPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname)
        {
            DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"];
            DataTable dtaesop2 = dtAESOP.Copy();
            // The employee number is escaped in the same way as above, and the GRPID sort fixes
            // the output order and the LIN numbers.
            DataRow[] rowss = dtAESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtaesop2.Clear();
            foreach (DataRow dr in rowss)
            {
                dtaesop2.ImportRow(dr);
            }
            // Reset per call for the same reason as in the ranged overload, before any row is
            // added.
            MOA304 = 0m;
            MOA305 = 0m;
            MOA351 = 0m;
            MOA352 = 0m;
            for (int i = 0; i < dtaesop2.Rows.Count; i++)
            {
                decimal GROSS_NQTE = 0.00m;
                decimal GROSS_SOG = 0.00m;
                if (dtaesop2.Rows.Count > i)
                {
                    itemrow = dtaesop2.Rows[i];
                }
                else
                {
                    return;
                }
                // Rows with a blank or literal "0" share count are dropped here as well, which
                // leaves gaps in the LIN numbering.
                if (itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty
                     || itemrow["NUM_SHARE_ACQ"].ToString().Trim() == "0")
                    continue;
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                sb.Append(adt.SpaceFill(9, 11, " "));
                sb.Append(adt.SpaceFill(12, 14, "LN2"));
                sb.Append("\r\n");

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

                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "R1"));
                sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(21, 49, " "));
                sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                sb.Append(adt.SpaceFill(70, 104, " "));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "300"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "301"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                sb.Append("\r\n");

                // Truncated amounts serve both the printed MOA 302 and 303 lines and the totals
                // below, so the two always agree.
                GROSS_NQTE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                GROSS_SOG = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "302"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", GROSS_NQTE), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "303"));
                sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", GROSS_SOG), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "350"));
                sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "400"));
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
                sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                sb.Append("\r\n");

                // Uses the same split rule as the ranged overload: ESOP rows dated before the
                // cutoff feed MOA304 and MOA305, and all other rows feed MOA351 and MOA352.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (!String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString().Trim()))
                    {
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            MOA304 += GROSS_NQTE;
                            MOA305 += GROSS_SOG;
                        }
                        else
                        {
                            MOA351 += GROSS_NQTE;
                            MOA352 += GROSS_SOG;
                        }
                    }
                    else
                    {
                        MOA351 += GROSS_NQTE;
                        MOA352 += GROSS_SOG;
                    }
                }
                else
                {
                    MOA351 += GROSS_NQTE;
                    MOA352 += GROSS_SOG;
                }
            }

            // Totals are written after the loop whether or not any row produced output.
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

            // Adds to the page-level sums with the same non-negative check on MOA304, so callers
            // mixing both overloads share one set of running totals.
            if (MOA304 >= 0)
                MOA710 += MOA304;
            MOA711 += MOA305;
            MOA719 += MOA351;
            MOA720 += MOA352;
        }
    }
}
