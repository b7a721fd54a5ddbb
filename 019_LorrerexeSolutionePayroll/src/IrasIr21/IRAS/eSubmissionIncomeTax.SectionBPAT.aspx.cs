/*
 * Builds the per-employee share-option lines of a fixed-column text submission from the rows of
 * the shared "dt_BEESOP" table, appending them to caller-supplied StringBuilders. Each qualifying
 * row becomes one block of tagged lines (LIN, RFF, NAD, MOA, DTM, QTY), and each block's amounts
 * are added into one of two groups of running totals. The two groups are written as trailing MOA
 * lines after the rows. They are also added into the class-level MOA7xx fields, which therefore
 * keep growing across calls. The seven-argument overload does the same work but sends the first
 * fifteen rows to one builder and any rest to a second builder, each with its own trailer.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Writes every share row of the employee in mainrow into sb, then the six totals lines.
        /// The incoming itemrow value is overwritten before use, and IsNegative and companyname do
        /// not affect the output. The MOA317–MOA355 fields are reset at the start, so after the
        /// call they hold only this employee's totals.
        /// </summary>
        protected void SectionBPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname)
        {
            var dt = new DataTable();
            // The table is looked up by name in the shared DbConn data set, so it must be loaded
            // before this method runs. Each SpaceFill call below gets a start and end column, and
            // the ranges on a line follow one another, as in 1–5, 6–8, 9–11.
            DataTable eSOP = DbConn.dbDataSet.Tables["dt_BEESOP"];
            // Copy followed by Clear leaves an empty table with the same columns as the source, so
            // ImportRow can add the selected rows without schema mismatches.
            DataTable dt_emp = eSOP.Copy();
            // The filter keeps only this employee's rows and orders them by GRPID. That order
            // fixes both the LIN sequence numbers and the order of the blocks in the output.
            DataRow[] result = eSOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dt_emp.Clear();
            foreach (DataRow row in result)
            {
                dt_emp.ImportRow(row);
            }
            // These are fields of the page, not locals, and they are zeroed here so that totals
            // from a previous employee do not leak into this one.
            MOA317 = 0;
            MOA318 = 0;
            MOA319 = 0;
            MOA353 = 0;
            MOA354 = 0;
            MOA355 = 0;
            // Each pass handles one row. The three amounts are declared inside the loop, so a
            // skipped row adds nothing to the totals.
            for (int i = 0; i < dt_emp.Rows.Count; i++)
            {
                decimal AAmt = 0, BALAmt = 0, ABALAmt = 0;
                if (dt_emp.Rows.Count > i)
                {
                    itemrow = dt_emp.Rows[i];
                }
                else
                {
                    return;
                }
                // Rows whose NUM_SHARE_ACQ text is empty or exactly "0" produce no lines and no
                // totals. A value such as "0.0" is not equal to "0" and is still written.
                if (!(itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty) && (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0"))
                {
                    // The LIN number is the row's position plus one, not a count of written
                    // blocks. If the second of three rows is skipped, the blocks written are
                    // numbered 1 and 3.
                    sb.Append(adt.SpaceFill(1, 5, "LIN"));
                    sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                    sb.Append(adt.SpaceFill(9, 11, " "));
                    sb.Append(adt.SpaceFill(12, 14, "LN3"));
                    sb.Append("\r\n");

                    // The three RFF lines carry two fixed values and the row's share type.
                    // SHARE_TYPE is trimmed here and tested again further down to pick which
                    // totals group the row joins.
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

                    sb.Append(adt.SpaceFill(1, 5, "NAD"));
                    sb.Append(adt.SpaceFill(6, 8, "R2"));
                    // NAD puts RCB_NO_DESC in columns 9–20 and COMPY_NAME_DESC in columns 50–69,
                    // with blank filler in the ranges between and after them.
                    sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                    sb.Append(adt.SpaceFill(21, 49, " "));
                    sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                    sb.Append(adt.SpaceFill(70, 78, " "));
                    sb.Append(adt.SpaceFill(79, 84, " "));
                    sb.Append(adt.SpaceFill(85, 104, " "));
                    sb.Append("\r\n");

                    //get data

                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    // The three per-row price lines pass the raw column text to ZeroFill with 5 as
                    // the decimal argument. Their values are not used in any of the totals.
                    sb.Append(adt.SpaceFill(6, 8, "311"));
                    //Price of Shares granted (five decimal places).
                    sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                    sb.Append("\r\n");
              
                    //mkt_val_sog
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "312"));
                    //Market Price of shares at date of grant 
                    sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                    sb.Append("\r\n");
                    //mkt_val_eso
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "313"));
                    //Market Price of shares at date of exercise
                    sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                    sb.Append("\r\n");
                    //Exercises cost (two decimal places)   
                    AAmt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                    BALAmt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                    // The third amount is the sum of the two. For example, EESOP 1234.5 and
                    // GROSS_NQTE 100 give 1234.5 and 100, so the 314, 315 and 316 lines show
                    // 1234.50, 100.00 and 1334.50.
                    ABALAmt = AAmt + BALAmt;

                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "314"));
                    // The "f2" format always gives exactly two decimals before ZeroFill lays the
                    // text out in columns 9–21.
                    sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", AAmt), 2, false));
                    sb.Append("\r\n");
                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "315"));
                    sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", BALAmt), 2, false));
                    sb.Append("\r\n");

                    sb.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb.Append(adt.SpaceFill(6, 8, "316"));
                    sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ABALAmt), 2, false));
                    sb.Append("\r\n");

                    // Each DTM line converts a date column with GetDateTimeString into the eight
                    // columns 9–16. A fixed code then follows in columns 44–46 after blank filler.
                    sb.Append(adt.SpaceFill(1, 5, "DTM"));
                    sb.Append(adt.SpaceFill(6, 8, "410"));
                    //date of exercise
                    sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                    sb.Append(adt.SpaceFill(17, 43, " "));
                    sb.Append(adt.SpaceFill(44, 46, "102"));
                    sb.Append("\r\n");

                    sb.Append(adt.SpaceFill(1, 5, "DTM"));
                    sb.Append(adt.SpaceFill(6, 8, "401"));
                    //Date of grant of shares
                    sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                    sb.Append(adt.SpaceFill(17, 43, " "));
                    sb.Append(adt.SpaceFill(44, 46, "102"));
                    sb.Append("\r\n");

                    sb.Append(adt.SpaceFill(1, 5, "QTY"));
                    sb.Append(adt.SpaceFill(6, 8, "510"));
                    // Unlike the MOA lines, the QTY field runs to column 22 and is given 5
                    // decimals.
                    sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                    sb.Append("\r\n");

                    // A row goes into the 317–319 group only when its share type is exactly "ESOP"
                    // and its grant date is before the cutoff date in the code. Any other ESOP
                    // row, and every row of another type, goes into the 353–355 group.
                    if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                    {
                        // Convert.ToDateTime throws on DBNull or unparsable text, so an ESOP row
                        // lacking DATE_SOG stops the method after its lines have already been
                        // appended.
                        if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                        {
                            MOA317 += AAmt;
                            MOA318 += BALAmt;
                            MOA319 += ABALAmt;
                        }
                        else
                        {
                            MOA353 += AAmt;
                            MOA354 += BALAmt;
                            MOA355 += ABALAmt;
                        }
                    }
                    else
                    {
                        MOA353 += AAmt;
                        MOA354 += BALAmt;
                        MOA355 += ABALAmt;
                    }

                }
            }
            //sum price
            sb.Append(adt.SpaceFill(1, 5, "MOA"));
            // The six totals lines are written even when no row qualified, in which case each
            // shows 0.00. These fields end at column 20, one column shorter than the per-row
            // amounts.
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

            // The MOA7xx fields are never reset here, so each call adds this employee's two groups
            // onto whatever earlier calls left there. The 317–319 group feeds 712–714 and the
            // 353–355 group feeds 721–723.
            MOA712 += MOA317; MOA713 += MOA318; MOA714 += MOA319; MOA721 += MOA353; MOA722 += MOA354; MOA723 += MOA355;
        }

        /// <summary>
        /// Performs the same row-to-line conversion as the six-argument overload, but splits an
        /// employee's rows across two outputs. The first fifteen rows and their totals go to sb,
        /// and any further rows with their own totals go to sb1.
        /// </summary>
        protected void SectionBPAT(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, StringBuilder sb1, bool IsNegative, string companyname)
        {
            var dt = new DataTable();
            DataTable eSOP = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable dt_emp = eSOP.Copy();
            DataRow[] result = eSOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString() + "'", "GRPID ASC");
            dt_emp.Clear();
            // The counter y is the 1-based position of a row in the sorted result. dt_b is an
            // empty copy with the same columns, ready to receive the overflow rows.
            int y = 0;
            DataTable dt_b = eSOP.Copy();
            dt_b.Clear();
            // With fifteen rows or fewer, everything goes to dt_emp and dt_b stays empty, so sb1
            // receives nothing at all.
            if (result.Count() > 15)
            {
                foreach (DataRow row in result)
                {
                    y++;
                    // Positions 1 to 15 stay in the first table. With 18 rows, for example, rows
                    // 1–15 go to dt_emp and rows 16–18 go to dt_b.
                    if (y < 16)
                    {
                        dt_emp.ImportRow(row);
                    }
                    else
                    {
                        dt_b.ImportRow(row);
                    }
                }
            }
            else
            {
                foreach (DataRow row in result)
                {
                    dt_emp.ImportRow(row);
                }
            }
            
            #region 表A
            // The totals are reset before the first part, exactly as in the other overload, so
            // they start from zero for this employee.
            MOA317 = 0;
            MOA318 = 0;
            MOA319 = 0;
            MOA353 = 0;
            MOA354 = 0;
            MOA355 = 0;
            {
                for (int i = 0; i < dt_emp.Rows.Count; i++)
                {
                    decimal AAmt = 0, BALAmt = 0, ABALAmt = 0;
                    if (dt_emp.Rows.Count > i)
                    {
                        itemrow = dt_emp.Rows[i];
                    }
                    else
                    {
                        return;
                    }
                    // The same rule applies as before: an empty or exactly "0" share count writes
                    // nothing and adds nothing.
                    if (!(itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty) && (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0"))
                    {
                        sb.Append(adt.SpaceFill(1, 5, "LIN"));
                        // LIN numbering here covers positions 1 to 15 at most.
                        sb.Append(adt.SpaceFill(6, 8, (i + 1).ToString()));
                        sb.Append(adt.SpaceFill(9, 11, " "));
                        sb.Append(adt.SpaceFill(12, 14, "LN3"));
                        sb.Append("\r\n");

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

                        sb.Append(adt.SpaceFill(1, 5, "NAD"));
                        sb.Append(adt.SpaceFill(6, 8, "R2"));
                        sb.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(21, 49, " "));
                        sb.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(70, 78, " "));
                        sb.Append(adt.SpaceFill(79, 84, " "));
                        sb.Append(adt.SpaceFill(85, 104, " "));
                        sb.Append("\r\n");

                        //get data

                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "311"));
                        //Price of Shares granted (five decimal places).
                        sb.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                        sb.Append("\r\n");


                        //mkt_val_sog
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "312"));
                        //Market Price of shares at date of grant 
                        sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                        sb.Append("\r\n");
                        //mkt_val_eso
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "313"));
                        //Market Price of shares at date of exercise
                        sb.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                        sb.Append("\r\n");
                        //Exercises cost (two decimal places)   
                        AAmt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                        // The amounts are computed just as in the other overload, so the 314–316
                        // lines and the totals for a row match in both versions.
                        BALAmt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                        ABALAmt = AAmt + BALAmt;

                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "314"));
                        sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", AAmt), 2, false));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "315"));
                        sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", BALAmt), 2, false));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "MOA"));
                        sb.Append(adt.SpaceFill(6, 8, "316"));
                        sb.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ABALAmt), 2, false));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "410"));
                        //date of exercise
                        sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                        sb.Append(adt.SpaceFill(17, 43, " "));
                        sb.Append(adt.SpaceFill(44, 46, "102"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "401"));
                        //Date of grant of shares
                        sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                        sb.Append(adt.SpaceFill(17, 43, " "));
                        sb.Append(adt.SpaceFill(44, 46, "102"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "QTY"));
                        sb.Append(adt.SpaceFill(6, 8, "510"));
                        sb.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                        sb.Append("\r\n");

                        // The same classification applies: a pre-cutoff grant of type ESOP goes
                        // into 317–319, and everything else into 353–355.
                        if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                        {
                            if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                            {
                                MOA317 += AAmt;
                                MOA318 += BALAmt;
                                MOA319 += ABALAmt;
                            }
                            else
                            {
                                MOA353 += AAmt;
                                MOA354 += BALAmt;
                                MOA355 += ABALAmt;
                            }
                        }
                        else
                        {
                            MOA353 += AAmt;
                            MOA354 += BALAmt;
                            MOA355 += ABALAmt;
                        }

                    }
                }
                //sum price
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                // This trailer covers only the rows in dt_emp and is always written to sb, even
                // when none of those rows qualified.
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

                // The first part's totals are added to the running fields here, before the second
                // part resets MOA317–MOA355. Adding them after the reset would lose them.
                MOA712 += MOA317; MOA713 += MOA318; MOA714 += MOA319; MOA721 += MOA353; MOA722 += MOA354; MOA723 += MOA355;
                #endregion
                #region 表B
                // The second part, with its lines and its trailer, is produced only when more than
                // fifteen rows were found.
                if (dt_b.Rows.Count > 0)
                {
                    // Zeroing the totals again makes the sb1 trailer reflect only the overflow
                    // rows. As a result, after the call these fields hold the second part's
                    // totals, not the employee's full totals.
                    MOA317 = 0;
                    MOA318 = 0;
                    MOA319 = 0;
                    MOA353 = 0;
                    MOA354 = 0;
                    MOA355 = 0;
                    for (int i = 0; i < dt_b.Rows.Count; i++)
                    {
                        decimal AAmt = 0, BALAmt = 0, ABALAmt = 0;
                        if (dt_b.Rows.Count > i)
                        {
                            itemrow = dt_b.Rows[i];
                        }
                        else
                        {
                            return;
                        }
                        if (!(itemrow["NUM_SHARE_ACQ"].ToString().Trim() == string.Empty) && (itemrow["NUM_SHARE_ACQ"].ToString().Trim() != "0"))
                        {
                            // All lines of the second part go to sb1, so the caller decides where
                            // that second block of text ends up.
                            sb1.Append(adt.SpaceFill(1, 5, "LIN"));
                            // Numbering restarts at 1 because i indexes dt_b. Row 16 of the
                            // employee is therefore written as LIN 1 in sb1.
                            sb1.Append(adt.SpaceFill(6, 8, (i+1).ToString()));
                            sb1.Append(adt.SpaceFill(9, 11, " "));
                            sb1.Append(adt.SpaceFill(12, 14, "LN3"));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                            sb1.Append(adt.SpaceFill(6, 8, "AWS"));
                            sb1.Append(adt.SpaceFill(9, 13, "EESOP"));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                            sb1.Append(adt.SpaceFill(6, 8, "AWT"));
                            sb1.Append(adt.SpaceFill(9, 13, " "));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "RFF"));
                            sb1.Append(adt.SpaceFill(6, 8, "AWF"));
                            sb1.Append(adt.SpaceFill(9, 13, itemrow["SHARE_TYPE"].ToString().Trim()));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "NAD"));
                            sb1.Append(adt.SpaceFill(6, 8, "R2"));
                            sb1.Append(adt.SpaceFill(9, 20, itemrow["RCB_NO_DESC"].ToString().Trim()));
                            sb1.Append(adt.SpaceFill(21, 49, " "));
                            sb1.Append(adt.SpaceFill(50, 69, itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                            sb1.Append(adt.SpaceFill(70, 78, " "));
                            sb1.Append(adt.SpaceFill(79, 84, " "));
                            sb1.Append(adt.SpaceFill(85, 104, " "));
                            sb1.Append("\r\n");

                            //get data

                            sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                            sb1.Append(adt.SpaceFill(6, 8, "311"));
                            //Price of Shares granted (five decimal places).
                            sb1.Append(adt.ZeroFill(9, 21, itemrow["PRICE_SO"].ToString(), 5, false));
                            sb1.Append("\r\n");

                            //mkt_val_sog
                            sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                            sb1.Append(adt.SpaceFill(6, 8, "312"));
                            //Market Price of shares at date of grant 
                            sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_SOG"].ToString(), 5, false));
                            sb1.Append("\r\n");
                            //mkt_val_eso
                            sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                            sb1.Append(adt.SpaceFill(6, 8, "313"));
                            //Market Price of shares at date of exercise
                            sb1.Append(adt.ZeroFill(9, 21, itemrow["MKT_VAL_ESO"].ToString(), 5, false));
                            sb1.Append("\r\n");
                            //Exercises cost (two decimal places)   
                            AAmt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                            BALAmt = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                            ABALAmt = AAmt + BALAmt;

                            sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                            sb1.Append(adt.SpaceFill(6, 8, "314"));
                            sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", AAmt), 2, false));
                            sb1.Append("\r\n");
                            sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                            sb1.Append(adt.SpaceFill(6, 8, "315"));
                            sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", BALAmt), 2, false));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                            sb1.Append(adt.SpaceFill(6, 8, "316"));
                            sb1.Append(adt.ZeroFill(9, 21, string.Format("{0:f2}", ABALAmt), 2, false));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                            sb1.Append(adt.SpaceFill(6, 8, "410"));
                            //date of exercise
                            sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_ESO"].ToString().Trim())));
                            sb1.Append(adt.SpaceFill(17, 43, " "));
                            sb1.Append(adt.SpaceFill(44, 46, "102"));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "DTM"));
                            sb1.Append(adt.SpaceFill(6, 8, "401"));
                            //Date of grant of shares
                            sb1.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(itemrow["DATE_SOG"].ToString().Trim())));
                            sb1.Append(adt.SpaceFill(17, 43, " "));
                            sb1.Append(adt.SpaceFill(44, 46, "102"));
                            sb1.Append("\r\n");

                            sb1.Append(adt.SpaceFill(1, 5, "QTY"));
                            sb1.Append(adt.SpaceFill(6, 8, "510"));
                            sb1.Append(adt.ZeroFill(9, 22, itemrow["NUM_SHARE_ACQ"].ToString(), 5, false));
                            sb1.Append("\r\n");

                            if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                            {
                                // Date conversion here has the same failure behavior as in the
                                // first part: a DBNull grant date on an ESOP row throws.
                                if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                                {
                                    MOA317 += AAmt;
                                    MOA318 += BALAmt;
                                    MOA319 += ABALAmt;
                                }
                                else
                                {
                                    MOA353 += AAmt;
                                    MOA354 += BALAmt;
                                    MOA355 += ABALAmt;
                                }
                            }
                            else
                            {
                                MOA353 += AAmt;
                                MOA354 += BALAmt;
                                MOA355 += ABALAmt;
                            }

                        }
                    }
                    //sum price
                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    // The second trailer uses the same column layout as the first but sums only
                    // the rows placed in dt_b.
                    sb1.Append(adt.SpaceFill(6, 8, "317"));
                    sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA317), 2, false));
                    sb1.Append("\r\n");
                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "318"));
                    sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA318), 2, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "319"));
                    sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA319), 2, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "353"));
                    sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA353), 2, false));
                    sb1.Append("\r\n");
                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "354"));
                    sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA354), 2, false));
                    sb1.Append("\r\n");

                    sb1.Append(adt.SpaceFill(1, 5, "MOA"));
                    sb1.Append(adt.SpaceFill(6, 8, "355"));
                    sb1.Append(adt.ZeroFill(9, 20, string.Format("{0:f2}", MOA355), 2, false));
                    sb1.Append("\r\n");

                    // Adding the second part's totals here means that the MOA7xx fields end up
                    // holding both parts together. For example, with 1,000.00 in the first part
                    // and 200.00 in the second, MOA721 grows by 1,200.00 in total.
                    MOA712 += MOA317; MOA713 += MOA318; MOA714 += MOA319; MOA721 += MOA353; MOA722 += MOA354; MOA723 += MOA355;
                }
                #endregion
            }
        }
    }
}
