/*
 * Builds the fixed-column header and trailer lines of an A8B text submission into a StringBuilder,
 * and counts how many 15-row pages an employee's rows in a named section table fill. The header
 * writer reads a table of company details, the dt_DERIS table held in DbConn.dbDataSet and the
 * page's ddlBatchIndi drop-down. The trailer writer takes a line count and a CrimsonA8BTrailerInfo
 * of amounts. Both append only when the submission type, upper-cased, equals EINCOMEPAT; for any
 * other type they leave the builder unchanged.
 */
#region "using libraries"

using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OracleClient;

using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Core;

#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {

        #region method

        /// <summary>
        /// Appends the header segments for each row of dtHeader. Each output line is a three-letter
        /// tag in columns 1-5 followed by fields whose SpaceFill column ranges follow on from one
        /// another (1-5, 6-156, 157-162 on the first line), and each line ends with CRLF.
        /// </summary>
        private void WriteHeaderForA8B(ref System.Text.StringBuilder sb, DataTable dtHeader,string submissionType)
        {
            IRAS_eSubmission objSub = new IRAS_eSubmission();
            System.Data.DataTable tbl = new DataTable();
            // The comparison upper-cases the argument, so "eIncomePat" matches too; any other
            // value, or an empty one, writes nothing.
            if (submissionType.ToUpper() == "EINCOMEPAT")
            {
                // One full header block is written per row, so two header rows give two repeated
                // blocks and an empty table gives none.
                foreach (DataRow row in dtHeader.Rows)
                {
                    sb.Append(objSub.SpaceFill(1, 5, "UNB"));
                    sb.Append(objSub.SpaceFill(6, 156, ""));
                    sb.Append(objSub.SpaceFill(157, 162, "IRA8B"));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "UNH"));
                    sb.Append(objSub.SpaceFill(6, 19, ""));
                    sb.Append(objSub.SpaceFill(20, 25, "IRESOP"));
                    sb.Append(objSub.SpaceFill(26, 28, "011"));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "BGM"));
                    sb.Append(objSub.SpaceFill(6, 8, "938"));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(objSub.SpaceFill(6, 8, "AWH"));
                    sb.Append(objSub.SpaceFill(9, 10, "0"));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(objSub.SpaceFill(6, 8, "AWI"));
                    // Row values are trimmed before being placed, so surrounding spaces in the
                    // data do not use up the two columns 9-10.
                    sb.Append(objSub.SpaceFill(9, 10, row["COMPANY_TYPE"].ToString().Trim()));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(objSub.SpaceFill(6, 8, "AWJ"));
                    sb.Append(objSub.SpaceFill(9, 10, "13"));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(objSub.SpaceFill(6, 8, "AWK"));
                    sb.Append(objSub.SpaceFill(9, 10, row["PAYER_ID"].ToString().Trim()));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                    sb.Append(objSub.SpaceFill(6, 8, "AWL"));
                    // This field comes straight from the page control's current selection rather
                    // than from the header row.
                    sb.Append(objSub.SpaceFill(9, 10, ddlBatchIndi.SelectedValue));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "DTM"));
                    sb.Append(objSub.SpaceFill(6, 8, "441"));
                    // The YEAR value is trimmed and placed in the eight columns 9-16, followed by
                    // the fixed code in 17-19.
                    sb.Append(objSub.SpaceFill(9, 16, row["YEAR"].ToString().Trim()));
                    sb.Append(objSub.SpaceFill(17, 19, "602"));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "DTM"));
                    sb.Append(objSub.SpaceFill(6, 8, "416"));
                    // Today's date, taken as a short date string and passed through
                    // GetDateTimeString, fills columns 9-16.
                    sb.Append(objSub.SpaceFill(9, 16, objSub.GetDateTimeString(DateTime.Now.ToShortDateString())));
                    sb.Append(objSub.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                    // The dt_DERIS table must already be loaded into the shared DbConn.dbDataSet;
                    // if it is absent or empty, s keeps its default.
                    tbl = DbConn.dbDataSet.Tables["dt_DERIS"];
                    // Defaults to a single space, so the DTM 417 line still has its date field
                    // when no shares were acquired.
                    string s = " ";
                    if (tbl != null && tbl.Rows.Count > 0)
                    {
                        for(int i = 0; i <  tbl.Rows.Count; i++)
                        {
                            // Stops at the first row with a positive NUM_SHARE_ACQ; for example
                            // with values 0, 0, 5 the third row sets today's date and the loop
                            // ends. Convert.ToInt32 throws on a DBNull or non-numeric value, so
                            // every row checked must hold a number.
                            if (Convert.ToInt32(tbl.Rows[i]["NUM_SHARE_ACQ"]) > 0)
                            {
                                s = objSub.GetDateTimeString(DateTime.Now.ToShortDateString());
                                break;
                            }
                        }
                        
                    }
                    sb.Append(objSub.SpaceFill(1, 5, "DTM"));
                    sb.Append(objSub.SpaceFill(6, 8, "417"));
                    sb.Append(objSub.SpaceFill(9, 16, s));
                    sb.Append(objSub.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");

                    // The NAD line carries the registration number, company name and email address
                    // at fixed columns, with blank fills between them out to column 419.
                    sb.Append(objSub.SpaceFill(1, 5, "NAD"));
                    sb.Append(objSub.SpaceFill(6, 8, "SE"));
                    sb.Append(objSub.SpaceFill(9, 20, row["REGISTRATIONNUMBER"].ToString().Trim()));
                    sb.Append(objSub.SpaceFill(21, 259, ""));
                    sb.Append(objSub.SpaceFill(260, 319, row["COMPANYNAME"].ToString().Trim()));
                    sb.Append(objSub.SpaceFill(320, 329, ""));
                    sb.Append(objSub.SpaceFill(330, 379, row["EMAIL_ADDR"].ToString().Trim()));
                    sb.Append(objSub.SpaceFill(380, 389, ""));
                    sb.Append(objSub.SpaceFill(390, 419, ""));
                    sb.Append("\r\n");
                    sb.Append(objSub.SpaceFill(1, 5, "COM"));
                    // The phone number is trimmed and given columns 6-25 on its own COM line.
                    sb.Append(objSub.SpaceFill(6, 25, row["PHONENUMBER"].ToString().Trim()));
                    sb.Append("\r\n");
                }
            }
        }

        /// <summary>
        /// Appends the trailer: two RFF lines, one of which carries iLin, then one MOA line for
        /// each code from 710 to 732, and finally an RES line. Unlike the other lines, the RES line
        /// is not followed by CRLF.
        /// </summary>
        private void WriteTrailerForA8B(ref System.Text.StringBuilder sb, int iLin, CrimsonA8BTrailerInfo trailerInfo, string submissionType)
        {
            IRAS_eSubmission objSub = new IRAS_eSubmission();
            if (submissionType.ToUpper() == "EINCOMEPAT")
               {
               
                sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                sb.Append(objSub.SpaceFill(6, 8, "AWW"));
                sb.Append(objSub.SpaceFill(9, 14, "2"));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "RFF"));
                sb.Append(objSub.SpaceFill(6, 8, "AWX"));

                // iLin is written in decimal as given, into columns 9-14.
                sb.Append(objSub.SpaceFill(9, 14, iLin.ToString()));
            
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "710"));
                // Each amount is formatted with two decimals in the current culture before
                // ZeroFill places it in columns 9-24; for example 1234.5 becomes "1234.50". The
                // same pattern repeats for every MOA code below, each reading the trailer property
                // with the matching number.
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA710), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "711"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA711), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "712"));
                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}",trailerInfo.MOA712) , 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "713"));
                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA713), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "714"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA714), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "715"));
                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA715), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "716"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA716), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "717"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA717), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "718"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA718), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "719"));
                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA719), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "720"));
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA720), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "721"));
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA721), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "722"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA722), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "723"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA723), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "724"));
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA724), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "725"));
                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA725), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "726"));
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA726), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "727"));
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA727), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "728"));
                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA728), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "729"));
                sb.Append(objSub.ZeroFill(9, 24,String.Format("{0:f2}", trailerInfo.MOA729), 2, false));
                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "730"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA730), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "731"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA731), 2, false));

                sb.Append("\r\n");
                sb.Append(objSub.SpaceFill(1, 5, "MOA"));
                sb.Append(objSub.SpaceFill(6, 8, "732"));

                sb.Append(objSub.ZeroFill(9, 24, String.Format("{0:f2}", trailerInfo.MOA732), 2, false));
                sb.Append("\r\n");
                // The last segment written; whatever follows in the builder starts on the same
                // line unless the caller adds a line break.
                sb.Append(objSub.SpaceFill(1, 5, "RES"));
                sb.Append(objSub.SpaceFill(6, 7, "ZZ"));
            }
        }

        /// <summary>
        /// Returns the number of 15-row pages needed for one employee's rows in the named DataSet
        /// table, and reports the employee's row count through maxRecord. It never returns less
        /// than 1.
        /// </summary>
        private int GetNumberOfFileBySection(string sectionTableName, string empNo, out int maxRecord)
        {
            System.Data.DataTable tbl = new DataTable();
            // A missing table name yields null here, which falls through to the one-page result
            // with maxRecord left at 0.
            tbl = DbConn.dbDataSet.Tables[sectionTableName];
            int iPageCounter = 1;
            maxRecord = 0;
            if (tbl != null && tbl.Rows.Count > 0)
            {
                // Single quotes in empNo are doubled so the filter expression stays valid, e.g.
                // A'1 becomes 'A''1'; a null empNo is treated as an empty string. The GRPID sort
                // does not affect the count, only the order of the returned rows.
                DataRow[] sortedRows = tbl.Select("EMP_NO = '" + (empNo ?? string.Empty).Replace("'", "''") + "'", "GRPID ASC");
                if (sortedRows != null && sortedRows.Length > 0)
                {
                    maxRecord = sortedRows.Length;
                    // Integer division gives the number of full pages, and any remainder adds one
                    // more: 31 rows give 31 / 15 = 2 and 31 % 15 = 1, so 3 pages; exactly 30 rows
                    // give 2.
                    iPageCounter = sortedRows.Length / 15;
                    if (sortedRows.Length % 15 > 0)
                    {
                        iPageCounter = iPageCounter + 1;
                    }
                }
                else
                {
                    // No rows for this employee still counts as one page, with maxRecord left at
                    // 0.
                    iPageCounter = 1;
                }
            }
            else
            {
                iPageCounter = 1;
            }

            return iPageCounter;
        }

        #endregion
    }
}
