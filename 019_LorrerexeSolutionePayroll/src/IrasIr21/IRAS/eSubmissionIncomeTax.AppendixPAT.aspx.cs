/*
 * Checks the employer header and each employee row for an Appendix 8A accommodation and benefits
 * submission, then writes them as fixed-width text, one segment per line. GetAppendixPAT2015 loads
 * the header rows through the report adapter. It logs every failed rule through ErrorLog and
 * returns false when any rule fails. Otherwise it moves rows whose REC_ID is P into a second
 * table. For each non-empty table it writes the header segments, calls GenerateAppendix to append
 * one block per employee plus a closing RES segment, and queues the text and a file name in the
 * page's sbList and fileNameLsit, with row counts stored in session.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS.Reports;
using Lorrerex.eSolution.ePayroll.Adapters;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;


namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Validating and generate PAT2015
        /// </summary>
        /// <returns></returns>
        private bool GetAppendixPAT2015(CommonClass item)
        {
            // The eSubmission adapter supplies the field formatters and ID checks used below; the
            // report adapter is used here only to fill the header table.
            IRAS_eSubmission adt = new IRAS_eSubmission();
            IRAS_REPORT Rptadt = new IRAS_REPORT();
            DataTable dtHeader = new DataTable();
            string sAddRemarks = string.Empty;
            StringBuilder sb = new StringBuilder();
            // isError collects failures across every rule and every row, so one run logs all
            // problems instead of stopping at the first.
            bool isError = false;

            // bResult is a page field rather than a local. The header query receives the shared
            // connection by reference. On failure its error message is shown and the connection is
            // closed before returning.
            bResult = Rptadt.GeteSubmissionHeader(ref this.DbConn, false, item, ref dtHeader);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            #region VALIDATE HEADER

            // Every header row is checked against every rule. A failed rule logs a message with
            // its segment reference and sets isError, but the remaining checks still run.
            foreach (DataRow row in dtHeader.Rows)
            {

                //Source (5) Data type : ALPHA
                if (row["COMPANY_TYPE"].ToString().Trim() != "1" && row["COMPANY_TYPE"].ToString().Trim() != "4" && row["COMPANY_TYPE"].ToString().Trim() != "5"
                   && row["COMPANY_TYPE"].ToString().Trim() != "6" && row["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "RFF-4(2)");
                    isError = true;
                }

                // Only an upper bound is applied: with the clock in 2025, a year of 2026 passes
                // and 2027 is logged. Because of Convert.ToInt16, a non-numeric YEAR throws
                // instead of being logged.
                short iYear = Convert.ToInt16(row["YEAR"]);
                if (iYear > (DateTime.Now.Year + 1))
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "DTM-5(3)");
                    isError = true;
                }

                // The payer ID type must be one of six single-character codes after trimming; any
                // other value, including blank, is logged.
                if (row["PAYER_ID"].ToString().Trim() != "7" && row["PAYER_ID"].ToString().Trim() != "8" && row["PAYER_ID"].ToString().Trim() != "A"
                    && row["PAYER_ID"].ToString().Trim() != "I" && row["PAYER_ID"].ToString().Trim() != "G" && row["PAYER_ID"].ToString().Trim() != "U")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "RFF-4(3)");
                    isError = true;
                }

                // The registration number is tested only for being blank after trimming.
                if (row["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "RFF-4(3)");
                    isError = true;
                }

                // The untrimmed first character is tested, so a name with leading spaces fails
                // even when its trimmed form is not blank. The trimmed-blank test runs first, so
                // an empty name never reaches Substring.
                if (row["COMPANYNAME"].ToString().Trim() == "" || row["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "NAD-6");
                    isError = true;
                }
            }
            #endregion End of HEADER Validation
            // Header errors end the method here, so employee rows are validated only once the
            // header passes.
            if (isError)
            {
                return false;
            }
            #region VALIDATE DATA
            // Employee rows are read from the connection's data set under the name dt_APPENDIX8A
            // rather than queried in this method. The split below edits this same table in place.
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
            // Each employee row goes through all checks below. The employee number is passed to
            // ErrorLog so each message points at its row.
            foreach (DataRow Mainrow in dtMain.Rows)
            {
                //Malaysian ID No. , Passport , Work Permit No  (1)  Data Type : CHAR ID Type : M(Nric),6(Passport),REST(4) 
                if (Mainrow["NEW_IC"].ToString().Trim() == "" && Mainrow["EMP_PASS_AC_NO"].ToString().Trim() == "" && Mainrow["PASSPORT_NO"].ToString().Trim() == string.Empty)
                {
                    // A row needs at least one of NRIC, work permit or passport number; a row with
                    // all three blank is logged.
                    ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", Mainrow["EMP_NO"].ToString(), "10-NAD");
                    isError = true;

                }

                // Without an NRIC, the row is checked as a passport or work permit holder. With an
                // NRIC, only the NRIC format is checked and the other two numbers are not
                // examined.
                if (Mainrow["NEW_IC"].ToString().Trim() == "")
                {
                    // The passport rule is applied only when both a passport number and an
                    // occupation are present, so a passport row with a blank occupation is not
                    // checked here.
                    bool bError = false;
                    //Passport only for non resident director and seamen
                    if ((Mainrow["PASSPORT_NO"].ToString().Trim() != "")
                        && (Mainrow["OCCUPATION"].ToString().Trim() != string.Empty))
                    {
                        // bError ends true only when the occupation contains neither DIRECTOR nor
                        // SEAMAN. A director clears it at the first test; otherwise the second
                        // test decides. For example, occupation Ship Seaman sets it at the first
                        // test and clears it at the second.
                        if (!Mainrow["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")) { bError = true; }
                        if (bError) { bError = false; if (!Mainrow["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")) { bError = true; } }

                        if (bError)
                        {
                            ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", Mainrow["EMP_NO"].ToString(), "9-RFF");
                            isError = true;
                        }

                    }
                    // The work permit format is checked only when a permit number is given;
                    // ValidateWp decides what counts as valid.
                    if (Mainrow["EMP_PASS_AC_NO"].ToString().Trim() != "" && !adt.ValidateWp(Mainrow["EMP_PASS_AC_NO"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", Mainrow["EMP_NO"].ToString(), "9-RFF");
                        isError = true;
                    }
                }
                else
                {
                    if (!adt.ValidateNRIC(Mainrow["NEW_IC"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", Mainrow["EMP_NO"].ToString(), "9-RFF");
                        isError = true;
                    }
                }

                // The test is for non-zero, so a negative rent or furniture rent also requires an
                // address and a start date.
                if ((Convert.ToDouble(Mainrow["AV_RENT_EMPLOYER"]) != 0) || (Convert.ToDouble(Mainrow["FURNITURE_RENT"]) != 0))
                {
                    if (Mainrow["ADDR1"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", Mainrow["EMP_NO"].ToString(), "11-MOA-500");
                        isError = true;
                    }
                    // When either rent is non-zero, the start date must be present and not earlier
                    // than 1900-01-01.
                    if ((Mainrow["OCCP_FROM"].ToString().Trim() == string.Empty)
                        ||
                        (Convert.ToDateTime(Mainrow["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01"))
                       )
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", Mainrow["EMP_NO"].ToString(), "13-DTM");
                        isError = true;
                    }
                }

                //NEG not allowed if BatchIndicator is O (Original)
                if ((item.sBatchIndicator == "O") && (Convert.ToDouble(Mainrow["AV_RENT_EMPLOYER"]) < 0))
                {
                    // Only AV_RENT_EMPLOYER is tested for a negative value, and only when the
                    // batch indicator passed in the item is O.
                    ErrorLog(ErrorModule.APPENDIX8A, "If record indicator is O, no negative figure is allowed.", Mainrow["EMP_NO"].ToString(), "11-MOA-500");
                    isError = true;
                }

                //Validate Occupation Period: Year should match to source file
                if (!string.IsNullOrEmpty(Mainrow["OCCP_FROM"].ToString()))
                {
                    // The occupation start year must equal item.sYear exactly. With a 2024 basis
                    // year, a start of 2023-12-15 is logged even if the period runs into 2024.
                    DateTime OccFromDate = Convert.ToDateTime(Mainrow["OCCP_FROM"]);
                    if (OccFromDate.Year != Convert.ToInt16(item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", Mainrow["EMP_NO"].ToString(), "13-DTM");
                        isError = true;
                    }
                }

                if (!string.IsNullOrEmpty(Mainrow["OCCP_TO"].ToString()))
                {
                    // The end date is held to the same year, so a period cannot span two years.
                    // Blank dates skip these checks.
                    DateTime OccToDate = Convert.ToDateTime(Mainrow["OCCP_TO"]);
                    if (OccToDate.Year != Convert.ToInt16(item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", Mainrow["EMP_NO"].ToString(), "13-DTM");
                        isError = true;
                    }
                }

                if ((!string.IsNullOrEmpty(Mainrow["OCCP_FROM"].ToString())) && (!string.IsNullOrEmpty(Mainrow["OCCP_TO"].ToString())))
                {
                    // Order is checked only when both dates are present. Equal dates pass, so a
                    // one-day period is accepted.
                    if (Convert.ToDateTime(Mainrow["OCCP_FROM"]) > Convert.ToDateTime(Mainrow["OCCP_TO"]))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", Mainrow["EMP_NO"].ToString(), "13-DTM");
                        isError = true;
                    }
                }
                if (!string.IsNullOrEmpty(Mainrow["NO_OF_DAY"].ToString()))
                {
                    // Up to 366 days is accepted, which allows a leap year; no lower bound is
                    // checked.
                    if (Convert.ToInt16(Mainrow["NO_OF_DAY"]) > 366)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", Mainrow["EMP_NO"].ToString(), "12-QTY");
                        isError = true;
                    }
                }




            }
            #endregion End of DATA Validation
            // Any row error stops the method before files are built, so a partly valid batch
            // produces no output.
            if (isError)
            {
                return false;
            }
            #region Split Original & Additional Data
            // The clone copies dtMain's columns but no rows, so dtOriginal has a usable schema and
            // a zero row count when no P rows exist.
            DataTable dtOriginal = dtMain.Clone();
            dtOriginal.TableName = "dt_APPENDIX8A_P";

            // Rows whose trimmed REC_ID is P go to the additional file. The query is deferred, so
            // Count and CopyToDataTable each evaluate it against dtMain before any row is deleted.
            EnumerableRowCollection<DataRow> edtPtable = dtMain.AsEnumerable().Where(row => row.Field<string>("REC_ID").Trim() == "P");
            if (edtPtable != null)
            {
                // CopyToDataTable replaces the empty clone with a new table holding copies of the
                // P rows, so later changes to dtMain do not reach them.
                if (edtPtable.Count() > 0)
                    dtOriginal = edtPtable.CopyToDataTable();
            }
            if (dtOriginal.Rows.Count > 0)
            {
                // Walking backwards keeps the remaining indexes valid if Delete removes a row at
                // once. AcceptChanges then commits the deletions, so Rows.Count and enumeration
                // skip those rows.
                for (int i1 = (dtMain.Rows.Count - 1); i1 >= 0; i1--)
                {
                    DataRow dr1 = dtMain.Rows[i1];
                    if (dr1["REC_ID"].ToString().Trim() == "P")
                        dr1.Delete();
                }
                dtMain.AcceptChanges();
            }
            #endregion
            try
            {
                #region Generate Main File
                // The main file is written only when rows other than P remain; if every row is P,
                // only the additional file is produced.
                if (dtMain.Rows.Count > 0)
                {
                    sb = new StringBuilder();
                    // Header segments are written once per header row. Each SpaceFill call gets a
                    // start column, an end column and a value, and the ranges on a line follow on
                    // from each other, such as 1-5 for the tag and 6-8 for its qualifier.
                    foreach (DataRow row in dtHeader.Rows)
                    {

                        sb.Append(adt.SpaceFill(1, 5, "UNB"));
                        sb.Append(adt.SpaceFill(6, 156, ""));
                        sb.Append(adt.SpaceFill(157, 162, "IRA8A"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "UNH"));
                        sb.Append(adt.SpaceFill(6, 19, ""));
                        sb.Append(adt.SpaceFill(20, 25, "IRVBIK"));
                        sb.Append(adt.SpaceFill(26, 28, "011"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "BGM"));
                        sb.Append(adt.SpaceFill(6, 8, "938"));
                        sb.Append("\r\n");


                        //Batch Transaction Indicator
                        //O, C
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        // AWJ carries a constant 0 in the header, while each employee block in
                        // GenerateAppendix writes 1 under the same qualifier.
                        sb.Append(adt.SpaceFill(6, 8, "AWJ"));
                        sb.Append(adt.SpaceFill(9, 10, "0"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWK"));
                        // The header checks have already limited the company type to five codes.
                        sb.Append(adt.SpaceFill(9, 9, row["COMPANY_TYPE"].ToString().Trim()));
                        sb.Append("\r\n");

                        //ID, UEN, WPN, FIN
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWM"));
                        sb.Append(adt.SpaceFill(9, 9, row["PAYER_ID"].ToString().Trim()));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWZ"));
                        // The main file takes its batch indicator from the page's drop-down list;
                        // the additional file below always writes O here.
                        sb.Append(adt.SpaceFill(9, 9, ddlBatchIndi.SelectedValue));
                        sb.Append("\r\n");

                        // Basic year
                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "441"));
                        // The year from the header row fills columns 9-16 and is followed by the
                        // 602 qualifier.
                        sb.Append(adt.SpaceFill(9, 16, row["YEAR"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(17, 19, "602"));
                        sb.Append("\r\n");

                        // Current date
                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "416"));
                        // The file date comes from the server clock at generation time. It passes
                        // through the short date string of the current culture before
                        // GetDateTimeString formats it.
                        sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                        sb.Append(adt.SpaceFill(17, 19, "102"));
                        sb.Append("\r\n");

                        //Company Reg No.
                        sb.Append(adt.SpaceFill(1, 5, "NAD"));
                        sb.Append(adt.SpaceFill(6, 8, "SE"));

                        // The registration number takes columns 9-20, and columns 21-259 are
                        // space-filled before the company name.
                        sb.Append(adt.SpaceFill(9, 20, row["REGISTRATIONNUMBER"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(21, 259, ""));

                        //Company Name
                        sb.Append(adt.SpaceFill(260, 319, row["COMPANYNAME"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(320, 329, ""));

                        //Email Address
                        sb.Append(adt.SpaceFill(330, 379, row["EMAIL_ADDR"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(380, 389, ""));

                        //Business Person code
                        sb.Append(adt.SpaceFill(390, 419, ""));
                        sb.Append("\r\n");

                        //Phonenumber
                        sb.Append(adt.SpaceFill(1, 5, "COM"));
                        // The phone number takes columns 6-25 of its own COM line.
                        sb.Append(adt.SpaceFill(6, 25, row["PHONENUMBER"].ToString().Trim()));
                        sb.Append("\r\n");
                    }

                    // GenerateAppendix appends the employee blocks and the RES trailer to the same
                    // builder, so the header must be written first.
                    GenerateAppendix(dtMain, sb, adt);
                    if (dtMain != null && dtMain.Rows.Count > 0)
                    {
                        // The text and its file name are added as a pair, which keeps sbList and
                        // fileNameLsit index-aligned.
                        sbList.Add(sb);
                        fileNameLsit.Add(txtAppendix8A.Text);
                    }
                    // The count stored in session excludes P rows, since those were deleted from
                    // dtMain above.
                    Session["total_a8a"] = dtMain.Rows.Count.ToString();
                }
                #endregion
                #region Additional File
                // The additional file repeats the header layout line for line; only the AWZ value
                // differs.
                if (dtOriginal.Rows.Count > 0)
                {
                    sb = new StringBuilder();
                    foreach (DataRow row in dtHeader.Rows)
                    {

                        sb.Append(adt.SpaceFill(1, 5, "UNB"));
                        sb.Append(adt.SpaceFill(6, 156, ""));
                        sb.Append(adt.SpaceFill(157, 162, "IRA8A"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "UNH"));
                        sb.Append(adt.SpaceFill(6, 19, ""));
                        sb.Append(adt.SpaceFill(20, 25, "IRVBIK"));
                        sb.Append(adt.SpaceFill(26, 28, "011"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "BGM"));
                        sb.Append(adt.SpaceFill(6, 8, "938"));
                        sb.Append("\r\n");


                        //Batch Transaction Indicator
                        //O, C
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWJ"));
                        sb.Append(adt.SpaceFill(9, 10, "0"));
                        sb.Append("\r\n");

                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWK"));
                        sb.Append(adt.SpaceFill(9, 9, row["COMPANY_TYPE"].ToString().Trim()));
                        sb.Append("\r\n");

                        //ID, UEN, WPN, FIN
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWM"));
                        sb.Append(adt.SpaceFill(9, 9, row["PAYER_ID"].ToString().Trim()));
                        sb.Append("\r\n");
                        sb.Append(adt.SpaceFill(1, 5, "RFF"));
                        sb.Append(adt.SpaceFill(6, 8, "AWZ"));
                        // The additional file always declares batch indicator O, whatever the
                        // drop-down holds.
                        sb.Append(adt.SpaceFill(9, 9, "O"));
                        sb.Append("\r\n");

                        // Basic year
                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "441"));
                        sb.Append(adt.SpaceFill(9, 16, row["YEAR"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(17, 19, "602"));
                        sb.Append("\r\n");

                        // Current date
                        sb.Append(adt.SpaceFill(1, 5, "DTM"));
                        sb.Append(adt.SpaceFill(6, 8, "416"));
                        sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                        sb.Append(adt.SpaceFill(17, 19, "102"));
                        sb.Append("\r\n");

                        //Company Reg No.
                        sb.Append(adt.SpaceFill(1, 5, "NAD"));
                        sb.Append(adt.SpaceFill(6, 8, "SE"));

                        sb.Append(adt.SpaceFill(9, 20, row["REGISTRATIONNUMBER"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(21, 259, ""));

                        //Company Name
                        sb.Append(adt.SpaceFill(260, 319, row["COMPANYNAME"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(320, 329, ""));

                        //Email Address
                        sb.Append(adt.SpaceFill(330, 379, row["EMAIL_ADDR"].ToString().Trim()));
                        sb.Append(adt.SpaceFill(380, 389, ""));

                        //Business Person code
                        sb.Append(adt.SpaceFill(390, 419, ""));
                        sb.Append("\r\n");

                        //Phonenumber
                        sb.Append(adt.SpaceFill(1, 5, "COM"));
                        sb.Append(adt.SpaceFill(6, 25, row["PHONENUMBER"].ToString().Trim()));
                        sb.Append("\r\n");
                    }

                    // LIN numbering restarts at 1 in this file, because GenerateAppendix numbers
                    // rows by their index in the table it receives.
                    GenerateAppendix(dtOriginal, sb, adt);
                    if (dtOriginal != null && dtOriginal.Rows.Count > 0)
                    {
                        sbList.Add(sb);
                        // The file name joins the company code field, a fixed label and the basis
                        // year. For a code of ABC and year 2024 it reads
                        // ABCCS_App8A_Additional_2024.txt.
                        fileNameLsit.Add(sCompnayCode + "CS_App8A_Additional_" + item.sYear + ".txt");
                    }
                    // total_a8a_p holds the number of P rows written to the additional file.
                    Session["total_a8a_p"] = dtOriginal.Rows.Count.ToString();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception while building either file goes to the caller. If the main file was
                // already queued, sbList and fileNameLsit keep it.
                throw ex;
            }
            // True means both validation passes succeeded and each non-empty table has been queued
            // as a file; an empty table adds nothing.
            return true;
        }

        /// <summary>
        /// Appends one block of segments per row of dt to sb, then a single RES ZZ trailer after
        /// the last row, even when dt is empty. Columns are read by name, so dt must carry the
        /// dt_APPENDIX8A layout. Amounts are written as stored, except three totals computed here.
        /// </summary>
        private void GenerateAppendix(DataTable dt, StringBuilder sb, IRAS_eSubmission adt)
        {
            foreach (DataRow Mainrow in dt.Rows)
            {
                // dAddAmt is reused for each computed total and reset before each one.
                double dAddAmt = 0.00;
                sb.Append(adt.SpaceFill(1, 5, "LIN"));
                // The LIN sequence is the row's zero-based index plus one, so the first row is 1;
                // IndexOf scans the table once for each row.
                sb.Append(adt.SpaceFill(6, 9, (dt.Rows.IndexOf(Mainrow) + 1).ToString()));
                sb.Append("\r\n");
                // The furniture indicator is read once because it controls both the AWF value and
                // how the 503 total is formed.
                string furnitureinfor = Mainrow["FURNITURE_INDICATOR"].ToString().Trim();
                //# Tax Filing Type
                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWJ"));
                // Each employee block writes 1 under AWJ.
                sb.Append(adt.SpaceFill(9, 11, "1"));
                sb.Append("\r\n");

                //# NRIC, WORK PERMIT, FIN, PASSPORT
                if (Mainrow["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    // The ID type is chosen in order. An NRIC takes its code from GetIDType.
                    // Without an NRIC, a passport counts only when no work permit is given and
                    // writes 6; otherwise a work permit writes 4. With all three blank no AWM line
                    // is written, a case the validation already rejects.
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWM"));
                    sb.Append(adt.SpaceFill(9, 11, adt.GetIDType(Mainrow["NEW_IC"].ToString().Trim())));
                    sb.Append("\r\n");
                }
                else if (Mainrow["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && Mainrow["PASSPORT_NO"].ToString().Trim() != string.Empty)
                {
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWM"));
                    sb.Append(adt.SpaceFill(9, 11, "6"));
                    sb.Append("\r\n");
                }
                else if (Mainrow["EMP_PASS_AC_NO"].ToString().Trim() != string.Empty)
                {
                    sb.Append(adt.SpaceFill(1, 5, "RFF"));
                    sb.Append(adt.SpaceFill(6, 8, "AWM"));
                    sb.Append(adt.SpaceFill(9, 11, "4"));
                    sb.Append("\r\n");
                }

                //# Furniture Indicator
                sb.Append(adt.SpaceFill(1, 5, "RFF"));
                sb.Append(adt.SpaceFill(6, 8, "AWF"));
                // An indicator of N is written as blank; any other value is copied unchanged.
                sb.Append(adt.SpaceFill(9, 11, furnitureinfor == "N" ? "" : furnitureinfor));
                sb.Append("\r\n");

                //# NRIC, WORK PERMIT, FIN, PASSPORT
                sb.Append(adt.SpaceFill(1, 5, "NAD"));
                sb.Append(adt.SpaceFill(6, 8, "PE"));

                // The ID number follows the same precedence as the AWM type above, so the type and
                // the number always come from the same field.
                if (Mainrow["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    sb.Append(adt.SpaceFill(9, 20, Mainrow["NEW_IC"].ToString().Trim()));
                }
                else if (Mainrow["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && Mainrow["PASSPORT_NO"].ToString().Trim() != string.Empty)
                {
                    sb.Append(adt.SpaceFill(9, 20, Mainrow["PASSPORT_NO"].ToString().Trim()));
                }
                else if (Mainrow["EMP_PASS_AC_NO"].ToString().Trim() != string.Empty)
                {
                    sb.Append(adt.SpaceFill(9, 20, Mainrow["EMP_PASS_AC_NO"].ToString().Trim()));
                }

                // After the ID, three address lines take 30 columns each with 5-column space fills
                // between them, and the employee name starts at column 225.
                sb.Append(adt.SpaceFill(21, 49, ""));
                sb.Append(adt.SpaceFill(50, 79, Mainrow["ADDR1"].ToString().Trim()));
                sb.Append(adt.SpaceFill(80, 84, " "));
                sb.Append(adt.SpaceFill(85, 114, Mainrow["ADDR2"].ToString().Trim()));
                sb.Append(adt.SpaceFill(115, 119, " "));
                sb.Append(adt.SpaceFill(120, 149, Mainrow["ADDR3"].ToString().Trim()));
                sb.Append(adt.SpaceFill(150, 224, " "));

                //# Name of employee
                sb.Append(adt.SpaceFill(225, 304, Mainrow["EMP_NAME"].ToString().Trim()));
                sb.Append("\r\n");

                //# Annual Value of Rent Paid by Employer
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "500"));
                // Every amount segment puts its value in columns 9-19 and passes 2 and false as
                // the extra ZeroFill arguments. The stored column text is passed through, so its
                // format decides what ZeroFill receives.
                sb.Append(adt.ZeroFill(9, 19, Mainrow["AV_RENT_EMPLOYER"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //# Annual Value of Furniture Provided by Employer
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "501"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["FURNITURE_VALUE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //# Rent Paid by Employee and Rental of Furniture / Fittings to Landlord
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "502"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["FURNITURE_RENT"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //# Total Annual Value of Rent / Furniture / Fittings
                if (furnitureinfor == "N")
                {
                    // Total 503 depends on the indicator. With N it equals the landlord rent, for
                    // example 9000. Otherwise it is employer rent plus furniture value, so 12000
                    // and 3000 give 15000.
                    dAddAmt = Convert.ToDouble(Mainrow["FURNITURE_RENT"]);
                }
                else
                {
                    dAddAmt = Convert.ToDouble(Mainrow["AV_RENT_EMPLOYER"]) + Convert.ToDouble(Mainrow["FURNITURE_VALUE"]);
                }
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "503"));
                sb.Append(adt.ZeroFill(9, 19, dAddAmt.ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //# Rent Paid by employee (In addition to Annual Value of Rent/Furniture/Fittings)                
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "504"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //# Annual Value of Living Accommodation Provided (In addition to Annual Value of Rent / Furniture / Fittings)
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "505"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["RESIDENCE_VALUE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //# Gardener, Gas, electricity, Water
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "506"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["G"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Housekeeping service
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "507"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["H"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Actual Domestic help
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "508"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["I"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Cost of maintenance
                dAddAmt = 0.00;
                // Total 509 sums G, H and I, the three amounts written just above; for example,
                // 1200, 2400 and 600 give 4200.
                dAddAmt = Convert.ToDouble(Mainrow["G"]) + Convert.ToDouble(Mainrow["H"]) + Convert.ToDouble(Mainrow["I"]);
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "509"));
                sb.Append(adt.ZeroFill(9, 19, dAddAmt.ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Cost of accommodation
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "510"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Reimbursement for Hotel
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "511"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["HOTEL_AMT"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Hotel Accommodation
                dAddAmt = 0.00;
                // Total 512 subtracts HOTEL_AMT from HOTEL_ACCOMMODATION, so 8000 and 3000 give
                // 5000. A larger HOTEL_AMT gives a negative value.
                dAddAmt = Convert.ToDouble(Mainrow["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(Mainrow["HOTEL_AMT"]);
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "512"));
                sb.Append(adt.ZeroFill(9, 19, dAddAmt.ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Cost of Providing home
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "513"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["COST_OF_HOME"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Interest Payment
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "514"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["INTEREST_PAYMENT"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Life insurance premium
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "515"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["LIFE_INSURANCE"].ToString(), 2, false));
                sb.Append("\r\n");

                //Free passage/Free leave/holidays
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "516"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["FREE_HOLIDAY"].ToString(), 2, false));
                sb.Append("\r\n");

                //Education Expense
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "517"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Non-monetary award
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "518"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["NON_MONETORY_AWARD"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Club Membership Fees
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "519"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["CLUD_FEE"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Asset Sold by Employee
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "520"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["ASSET_GAIN"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Cost of vehicle provided 
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "521"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["VEHICLE_COST"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Vehicle provided by the employer
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "522"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["CAR_BENEFIT1"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //Other benefits
                sb.Append(adt.SpaceFill(1, 5, "MOA"));
                sb.Append(adt.SpaceFill(6, 8, "523"));
                sb.Append(adt.ZeroFill(9, 19, Mainrow["AG"].ToString().Trim(), 2, false));
                sb.Append("\r\n");

                //-- 300
                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "300"));
                // Quantities use the ZeroFill overload without the 2 argument and fill columns
                // 9-11.
                sb.Append(adt.ZeroFill(9, 11, Mainrow["NO_OF_DAY"].ToString().Trim(), false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "QTY"));
                sb.Append(adt.SpaceFill(6, 8, "329"));
                sb.Append(adt.ZeroFill(9, 11, Mainrow["NO_OF_EMP_SHARE"].ToString().Trim(), false));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "600"));
                // GetDateTimeString formats the occupation dates from the raw column text. Blank
                // dates pass validation, so this call can receive an empty string.
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(Mainrow["OCCP_FROM"].ToString())));
                sb.Append(adt.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(adt.SpaceFill(1, 5, "DTM"));
                sb.Append(adt.SpaceFill(6, 8, "601"));
                sb.Append(adt.SpaceFill(9, 16, adt.GetDateTimeString(Mainrow["OCCP_TO"].ToString())));
                sb.Append(adt.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");
            }

            // The RES ZZ trailer is written once per file, after the loop, and ends the text built
            // for that file.
            sb.Append(adt.SpaceFill(1, 5, "RES"));
            sb.Append(adt.SpaceFill(6, 7, "ZZ"));
            sb.Append("\r\n");
        }
    }
}
