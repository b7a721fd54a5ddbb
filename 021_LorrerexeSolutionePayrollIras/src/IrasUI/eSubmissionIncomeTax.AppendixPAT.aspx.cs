/*
 * Validates the employer header and the per-employee accommodation-benefit rows for an IRAS
 * Appendix 8A submission, then builds fixed-width text files from them. GetAppendixPAT2015 first
 * checks header fields and employee rows, logging each problem through ErrorLog and stopping after
 * either stage if any check failed. It then moves rows whose REC_ID is "P" out of the main table
 * into a separate table, so up to two files are produced: the main file and an additional file
 * with a fixed "O" indicator. For each file it writes the header segments and then calls
 * GenerateAppendix for the employee records and the closing trailer. Each finished StringBuilder
 * is added to sbList, and its file name is added to fileNameLsit at the same position, so the two
 * lists stay paired by index.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.Pdf;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region "User Defined Function"

        #region FILL APPENDIX 8A- New

        /// <summary>
        /// Returns false when the header query fails or any validation fails, and true otherwise,
        /// including when neither table has rows and no file is queued. Files are produced only as
        /// side effects on sbList, fileNameLsit and Session.
        /// </summary>
        private bool GetAppendixPAT2015(CommonClass item)
        {
            #region Declare variable

            // The batch indicator comes from the dropdown, and "J" is written as "A" in the main
            // file's AWZ segment. For example, selecting J gives an AWZ value of A. Any other
            // selection is written unchanged. The additional file ignores this value and always
            // writes "O".
            string BatchIndi = ddlBatchIndi.SelectedValue;
            if (BatchIndi == "J")
            {
                BatchIndi = "A";
            }

            IRAS_eSubmission eSubmissionObj = new IRAS_eSubmission();
            IRAS_REPORT iras = new IRAS_REPORT();

            DataTable dt = new DataTable();
            string sFileName = string.Empty;
            StringBuilder sb = new StringBuilder();
            

            // Set by every failed check and never cleared, so one bad field in any row stops the
            // whole run at the next checkpoint instead of failing on the first error.
            bool valflag = false;
            #endregion

            #region Get Header

            // Fills dt with the employer header rows. On failure the error is shown, the
            // connection is closed, and the method ends before any validation runs.
            bResult = iras.GeteSubmissionHeader(ref DbConn, false, item, ref dt);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }


            // Every header row is checked and every failure is logged, so the user sees all header
            // errors at once rather than only the first.
            foreach (DataRow dr in dt.Rows)
            {
                // The trimmed COMPANY_TYPE must be one of 1, 4, 5, 6 or 9. Any other value,
                // including blank, is logged.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5"
                    && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "RFF-4(2)");
                    valflag = true;
                }
                // Only the upper bound is enforced here. A header year more than one year after
                // the current clock year is rejected, while earlier years pass this check.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1 )
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "DTM-5(3)");
                    valflag = true;
                }


                // Because && binds tighter than ||, this reads as "not any of the six allowed
                // codes, or blank". A blank value is already outside the six codes, so the second
                // part only repeats that case.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8"
                    && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U"
                    || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "RFF-4(3)");
                    valflag = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "RFF-4(3)");
                    valflag = true;
                }
                // The trimmed-empty test runs first, so Substring(0, 1) is only reached when the
                // untrimmed value has at least one character. The untrimmed first character is
                // what detects a leading space.
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "NAD-6");
                    valflag = true;
                }
            }

            #endregion

            #region Get Detail

            // Header errors stop the run here, before any detail row is read.
            if (valflag)
                return false;

            // The detail rows are read by name from the connection's data set, so a table named
            // dt_APPENDIX8A must already be there. The DataTableCollection indexer returns null
            // for a missing name, and the loop below would then fail.
            DataTable dtAPPENDIX8A = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];


            foreach (DataRow dr in dtAPPENDIX8A.Rows)
            {
                // The row needs at least one of NRIC/FIN, work permit or passport. All three blank
                // is an error, and GenerateAppendix would then write no ID type segment.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == String.Empty)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "10-NAD");
                    valflag = true;
                }


                // The ID checks follow the same order GenerateAppendix uses when it writes the ID:
                // NRIC first, then work permit, then passport only when there is no work permit.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    bool flag = false;
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool isValidate = eSubmissionObj.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!isValidate)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "9-RFF");
                            valflag = true;
                        }
                    }
                    else if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // A passport-only row is accepted only for director or seaman occupations,
                        // and only when an occupation is filled in. A blank occupation skips the
                        // check.
                        if (dr["OCCUPATION"].ToString().Trim() != String.Empty)
                        {
                            // Worked cases: "NON-RESIDENT DIRECTOR" contains DIRECTOR, so flag
                            // stays false and nothing is logged. "SEAMAN" sets flag, which the
                            // next test then clears. "ENGINEER" contains neither word, so flag
                            // survives both tests and the error is logged.
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                flag = false;
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    flag = true;
                                }
                            }
                            if (flag)
                            {
                                // This check logs under the IR8A module, not APPENDIX8A like the
                                // others, so its message is grouped under that module in the error
                                // log.
                                ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "9-RFF");
                                valflag = true;
                            }
                        }

                    }
                }
                else
                {
                    // NRIC/FIN format is checked by ValidateWp's counterpart ValidateNRIC. Work
                    // permit and passport values are not examined when NEW_IC is present.
                    bool isValidNRicFIN = eSubmissionObj.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!isValidNRicFIN)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "9-RFF");
                        valflag = true;
                    }

                }
                if (Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) != 0 || !(Convert.ToDouble(dr["FURNITURE_RENT"]) == 0) )
                {
                    if (dr["ADDR1"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "11-MOA-500");
                        valflag = true;
                    }
                    // The blank test short-circuits, so Convert.ToDateTime is never called on an
                    // empty value. A date earlier than 1900-01-01 is treated the same as blank.
                    if (dr["OCCP_FROM"].ToString().Trim() == string.Empty  || Convert.ToDateTime(dr["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01"))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "13-DTM");
                        valflag = true;
                    }
                }
                // The no-negative rule is checked only against AV_RENT_EMPLOYER, and only when the
                // batch indicator on item is "O".
                if (item.sBatchIndicator == "O" && Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) < 0)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "If record indicator is O, no negative figure is allowed.", dr["EMP_NO"].ToString(), "11-MOA-500");
                    valflag = true;
                }
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()))
                {
                    // Both occupation dates must fall in item.sYear, not in the header row's YEAR
                    // column. For example, with sYear "2015", an OCCP_FROM in December of the year
                    // before is rejected.
                    if (!(Convert.ToDateTime(dr["OCCP_FROM"]).Year == Convert.ToInt16(item.sYear)))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "13-DTM");
                        valflag = true;
                    }
                }
                if (!string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {
                    if (!(Convert.ToDateTime(dr["OCCP_TO"]).Year == Convert.ToInt16(item.sYear)))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "13-DTM");
                        valflag = true;
                    }
                }
                // Equal from and to dates pass. Only a start date after the end date is logged.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {
                    if (Convert.ToDateTime(dr["OCCP_FROM"]) > Convert.ToDateTime(dr["OCCP_TO"]))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "13-DTM");
                        valflag = true;
                    }
                }
                // A blank day count is skipped. Only values above 366 are rejected, so zero or
                // negative counts pass this check.
                if (!string.IsNullOrEmpty(dr["NO_OF_DAY"].ToString()))
                {
                    if (Convert.ToInt16(dr["NO_OF_DAY"]) >  366)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", dr["EMP_NO"].ToString(), "12-QTY");
                        valflag = true;
                    }
                }
            }


            // Detail errors stop the run here, so no file is queued when any row is invalid.
            if (valflag)
                return false;

            // Clone copies only the schema, so without "P" rows this stays an empty table and the
            // additional file is skipped.
            DataTable dtAPPENDIX8A_P = dtAPPENDIX8A.Clone();
            dtAPPENDIX8A_P.TableName = "dt_APPENDIX8A_P";
            var query =
                 from row in dtAPPENDIX8A.AsEnumerable()
                 where row.Field<string>("REC_ID").Trim() == "P"
                 select row;

            // The query object is never null. The Count check matters because CopyToDataTable
            // throws on an empty sequence. When it runs, it replaces the empty clone with a new
            // table holding copies of the "P" rows.
            if (query != null && query.Count() > 0)
            {
                dtAPPENDIX8A_P = query.CopyToDataTable();
            }
            if (dtAPPENDIX8A_P.Rows.Count > 0)
            {
                // Walks backwards so that deleting a row, which can remove newly added rows from
                // the collection at once, does not shift the indexes still to be visited. It also
                // avoids reading REC_ID from a row already marked deleted.
                for (int i = dtAPPENDIX8A.Rows.Count - 1; i >= 0; i--)
                {
                    DataRow dr = dtAPPENDIX8A.Rows[i];
                    if (dr["REC_ID"].ToString().Trim() == "P")
                        dr.Delete();
                }
                // AcceptChanges physically removes the rows marked deleted. Without it, those rows
                // would stay in Rows, and reading their fields in GenerateAppendix would throw.
                dtAPPENDIX8A.AcceptChanges();
            }


            #endregion

            try
            {
                #region Generate Appendix 8A- file


                // The main file is built only when rows remain after the "P" rows are taken out.
                if (dtAPPENDIX8A.Rows.Count > 0)
                {
                    sb = new StringBuilder();

                    // The header segments are written once per header row in dt, so two header
                    // rows would repeat the whole block before the employee records.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each segment line is built from SpaceFill calls with adjacent column
                        // ranges, and each ends with CRLF. Widening one field means shifting the
                        // ranges of every later field on that line.
                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "UNB"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 156, ""));
                        sb.Append(eSubmissionObj.SpaceFill(157, 162, "IRA8A"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "UNH"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 19, ""));
                        sb.Append(eSubmissionObj.SpaceFill(20, 25, "IRVBIK"));
                        sb.Append(eSubmissionObj.SpaceFill(26, 28, "011"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "BGM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "938"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "AWJ"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 10, "0"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "AWM"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "AWZ"));
                        // The main file writes the dropdown indicator here, after the J-to-A
                        // mapping.
                        sb.Append(eSubmissionObj.SpaceFill(9, 9, BatchIndi));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "DTM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "441"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 16, dr["YEAR"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(17, 19, "602"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "DTM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "416"));
                        // The file date is today's date, taken from the short date string and
                        // reformatted by GetDateTimeString, not a date from the data.
                        sb.Append(eSubmissionObj.SpaceFill(9, 16, eSubmissionObj.GetDateTimeString(DateTime.Now.ToShortDateString())));
                        sb.Append(eSubmissionObj.SpaceFill(17, 19, "102"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "NAD"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "SE"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 20, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(21, 259, ""));
                        sb.Append(eSubmissionObj.SpaceFill(260, 319, dr["COMPANYNAME"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(320, 329, ""));
                        sb.Append(eSubmissionObj.SpaceFill(330, 379, dr["EMAIL_ADDR"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(380, 389, ""));
                        sb.Append(eSubmissionObj.SpaceFill(390, 419, ""));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "COM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 25, dr["PHONENUMBER"].ToString().Trim()));
                        sb.Append("\r\n");
                    }

                    #region Get Record

                    // Appends one record block per employee row, then a single RES trailer, to the
                    // same builder that holds the header.
                    GenerateAppendix(dtAPPENDIX8A, sb, eSubmissionObj);

                    // This is always true once the outer Rows.Count check has passed. The builder
                    // and the file name from the text box are added together so sbList and
                    // fileNameLsit keep matching positions.
                    if (dtAPPENDIX8A != null && dtAPPENDIX8A.Rows.Count > 0)
                    {
                        sbList.Add(sb);
                        fileNameLsit.Add(txtAppendix8A.Text);
                    }

                    #endregion
                    // The count of main-file records is stored in session as a string, separately
                    // from the additional-file count stored later.
                    this.Session["total_a8a"] = dtAPPENDIX8A.Rows.Count.ToString();

                }
                if (dtAPPENDIX8A_P.Rows.Count > 0)
                {
                    sb = new StringBuilder();
                    foreach (DataRow dr in dt.Rows)
                    {
                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "UNB"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 156, ""));
                        sb.Append(eSubmissionObj.SpaceFill(157, 162, "IRA8A"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "UNH"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 19, ""));
                        sb.Append(eSubmissionObj.SpaceFill(20, 25, "IRVBIK"));
                        sb.Append(eSubmissionObj.SpaceFill(26, 28, "011"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "BGM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "938"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "AWJ"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 10, "0"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "AWM"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "AWZ"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 9, "O"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "DTM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "441"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 16, dr["YEAR"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(17, 19, "602"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "DTM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "416"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 16, eSubmissionObj.GetDateTimeString(DateTime.Now.ToShortDateString())));
                        sb.Append(eSubmissionObj.SpaceFill(17, 19, "102"));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "NAD"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 8, "SE"));
                        sb.Append(eSubmissionObj.SpaceFill(9, 20, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(21, 259, ""));
                        sb.Append(eSubmissionObj.SpaceFill(260, 319, dr["COMPANYNAME"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(320, 329, ""));
                        sb.Append(eSubmissionObj.SpaceFill(330, 379, dr["EMAIL_ADDR"].ToString().Trim()));
                        sb.Append(eSubmissionObj.SpaceFill(380, 389, ""));
                        sb.Append(eSubmissionObj.SpaceFill(390, 419, ""));
                        sb.Append("\r\n");

                        sb.Append(eSubmissionObj.SpaceFill(1, 5, "COM"));
                        sb.Append(eSubmissionObj.SpaceFill(6, 25, dr["PHONENUMBER"].ToString().Trim()));
                        sb.Append("\r\n");
                    }

                    #region Get Record

                    GenerateAppendix(dtAPPENDIX8A_P, sb, eSubmissionObj);

                    if (dtAPPENDIX8A_P != null && dtAPPENDIX8A_P.Rows.Count > 0)
                    {
                        sbList.Add(sb);
                        // The additional file's name is built from the company code and the year,
                        // for example a prefix + "CS_App8A_Additional_" + "2015" + ".txt", instead
                        // of coming from a text box.
                        fileNameLsit.Add(sCompnayCode + "CS_App8A_Additional_" + item.sYear + ".txt");
                    }

                    #endregion
                    this.Session["total_a8a_p"] = dtAPPENDIX8A_P.Rows.Count.ToString();
                }

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }

        private void GenerateAppendix(DataTable dt, StringBuilder sb, IRAS_eSubmission adt)
        {
            foreach (DataRow dr in dt.Rows)
            {
                // Reused for three computed amounts in turn (503, 509 and 512), each assigned
                // fresh before it is written.
                double SumTotalMOA = 0;
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                // The record number is the row's 1-based position in dt, for example 1, 2, 3.
                // Removing the "P" rows first keeps the main file numbered without gaps.
                sb.Append(adt.SpaceFill(6, 9, ((dt.Rows.IndexOf(dr) + 1).ToString())));
                sb.Append("\r\n");

                string sFurnitureIndi = dr["FURNITURE_INDICATOR"].ToString().Trim();

                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWJ"));
                sb.Append(adt.SpaceFill(9, 11, "1"));
                sb.Append("\r\n");

                // NRIC/FIN rows get an ID type from GetIDType. Otherwise, a passport with no work
                // permit gives "6", and any work permit gives "4", even when a passport is also
                // present.
                if (dr["NEW_IC"].ToString().Trim() != String.Empty)
                {
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWM"));
                    sb.Append(adt.SpaceFill(9, 11, adt.GetIDType(dr["NEW_IC"].ToString().Trim()))); 
                    sb.Append("\r\n");
                }
                else
                {
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() == String.Empty && dr["PASSPORT_NO"].ToString().Trim() != String.Empty)
                    {
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWM"));
                        sb.Append(adt.SpaceFill(9, 11, "6"));
                        sb.Append("\r\n");
                    }
                    else if (dr["EMP_PASS_AC_NO"].ToString().Trim() != String.Empty)
                    {
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWM"));
                        sb.Append(adt.SpaceFill(9, 11, "4"));
                        sb.Append("\r\n");
                    }
                }

                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "PE"));
                // The ID number written follows the same precedence as the ID type above, so the
                // type and number on a record always come from the same column.
                if (dr["NEW_IC"].ToString().Trim() != String.Empty)
                {
                    sb.Append(adt.SpaceFill(9, 20, dr["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() == String.Empty && dr["PASSPORT_NO"].ToString().Trim() != String.Empty)
                    {
                        sb.Append(adt.SpaceFill(9, 20, dr["PASSPORT_NO"].ToString().Trim()));
                    }
                    else if (dr["EMP_PASS_AC_NO"].ToString().Trim() != String.Empty)
                    {
                        sb.Append(adt.SpaceFill(9, 20, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }
                sb.Append(adt.SpaceFill(21, 49, ""));
                sb.Append(adt.SpaceFill(50, 79, dr["ADDR1"].ToString().Trim()));
                sb.Append(adt.SpaceFill(80, 84, " "));
                sb.Append(adt.SpaceFill(85, 114, dr["ADDR2"].ToString().Trim()));
                sb.Append(adt.SpaceFill(115, 119, " "));
                sb.Append(adt.SpaceFill(120, 149, dr["ADDR3"].ToString().Trim()));
                sb.Append(adt.SpaceFill(150, 224, " "));
                sb.Append(adt.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "500"));
                // Each amount goes through ZeroFill over columns 9–19 with the same trailing
                // arguments, so every MOA line has the same fixed width.
                sb.Append(adt.ZeroFill(9, 19, dr["AV_RENT_EMPLOYER"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "501"));
                sb.Append(adt.ZeroFill(9, 19, dr["FURNITURE_VALUE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "502"));
                sb.Append(adt.ZeroFill(9, 19, dr["FURNITURE_RENT"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                // Amount 503 depends on the furniture indicator. With "N" it is FURNITURE_RENT
                // alone, for example 9000. Any other value, blank included, adds AV_RENT_EMPLOYER
                // and FURNITURE_VALUE, for example 12000 + 600 = 12600.
                if (sFurnitureIndi == "N")
                {
                    SumTotalMOA = Convert.ToDouble(dr["FURNITURE_RENT"]);
                }
                else
                {
                    SumTotalMOA = Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) + Convert.ToDouble(dr["FURNITURE_VALUE"]);
                }

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "503"));
                sb.Append(adt.ZeroFill(9, 19, SumTotalMOA.ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "504"));
                sb.Append(adt.ZeroFill(9, 19, dr["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "505"));
                sb.Append(adt.ZeroFill(9, 19, dr["RESIDENCE_VALUE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "506"));
                sb.Append(adt.ZeroFill(9, 19, dr["G"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "507"));
                sb.Append(adt.ZeroFill(9, 19, dr["H"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "508"));
                sb.Append(adt.ZeroFill(9, 19, dr["I"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                // Amount 509 is the sum of columns G, H and I, for example 100 + 200 + 50 = 350.
                SumTotalMOA = 0;
                SumTotalMOA = Convert.ToDouble(dr["G"]) + Convert.ToDouble(dr["H"]) + Convert.ToDouble(dr["I"]);

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "509"));
                sb.Append(adt.ZeroFill(9, 19, SumTotalMOA.ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "510"));
                sb.Append(adt.ZeroFill(9, 19, dr["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "511"));
                sb.Append(adt.ZeroFill(9, 19, dr["HOTEL_AMT"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                // Amount 512 is HOTEL_ACCOMMODATION minus HOTEL_AMT, for example 5000 − 1500 =
                // 3500. It is negative when HOTEL_AMT is larger, and that value is passed to
                // ZeroFill unchanged.
                SumTotalMOA = Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]);

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "512"));
                sb.Append(adt.ZeroFill(9, 19, SumTotalMOA.ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "513"));
                sb.Append(adt.ZeroFill(9, 19, dr["COST_OF_HOME"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "514"));
                sb.Append(adt.ZeroFill(9, 19, dr["INTEREST_PAYMENT"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "515"));
                // Unlike the neighbouring amounts, this value and FREE_HOLIDAY are passed to
                // ZeroFill without Trim.
                sb.Append(adt.ZeroFill(9, 19, dr["LIFE_INSURANCE"].ToString(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "516"));
                sb.Append(adt.ZeroFill(9, 19, dr["FREE_HOLIDAY"].ToString(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "517"));
                sb.Append(adt.ZeroFill(9, 19, dr["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "518"));
                sb.Append(adt.ZeroFill(9, 19, dr["NON_MONETORY_AWARD"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "519"));
                sb.Append(adt.ZeroFill(9, 19, dr["CLUD_FEE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "520"));
                sb.Append(adt.ZeroFill(9, 19, dr["ASSET_GAIN"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "521"));
                sb.Append(adt.ZeroFill(9, 19, dr["VEHICLE_COST"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "522"));
                sb.Append(adt.ZeroFill(9, 19, dr["CAR_BENEFIT1"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "523"));
                sb.Append(adt.ZeroFill(9, 19, dr["AG"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "300"));
                // The quantity lines use the ZeroFill overload without a decimal-places argument
                // and occupy only columns 9–11.
                sb.Append(adt.ZeroFill(9, 11, dr["NO_OF_DAY"].ToString().Trim(), false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "329"));
                sb.Append(adt.ZeroFill(9, 11, dr["NO_OF_EMP_SHARE"].ToString().Trim(), false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "600"));
                // The occupation dates are passed as the raw column strings to GetDateTimeString.
                // The caller's checks have already ensured that, when present, they fall in the
                // submission year and are in order.
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(dr["OCCP_FROM"].ToString())));
                sb.Append(adt.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "601"));
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(dr["OCCP_TO"].ToString())));
                sb.Append(adt.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");
            }

            // The trailer closes the file after the last record and is written once per call, so
            // each file ends with exactly one RES line.
            sb.Append(adt.SpaceFill(1, 5, "RES"));
            sb.Append(adt.SpaceFill(6, 7, "ZZ"));
            sb.Append("\r\n");
        }
        #endregion

        #endregion
    }
}
