/*
 * Builds the fixed-position text for an IR8A supplementary submission that carries only bonus
 * amounts, after validating the data it is built from. GetIR8ASupplimentaryPAT loads employer
 * header rows through IRAS_REPORT.GeteSubmissionHeader, then reads the employee and income tables
 * already held in the class-level DbConn dataset. It checks the header rows first and then the
 * employee rows, logging each failed check through ErrorLog, and returns false before any text is
 * built if any check failed. It then drops employees whose income bonus is zero and writes a
 * header block, one block per remaining employee and a trailer with counts and totals into a
 * StringBuilder, which it queues in the page's sbList and fileNameLsit. The dataset tables,
 * iLinCount and Session are changed in place, so the tables must be loaded before the call.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region IR8A SUPPLEMENTARY

        /// <summary>
        /// Returns true when the text was built, even if no employee remained, and false when
        /// header loading or any validation failed. item supplies the year in sYear and is passed
        /// to the header query; the employee and income tables are expected under dt_IR8E_MAIN_Supp
        /// and dt_IR8E_INCOME_Supp in DbConn.dbDataSet before the call.
        /// </summary>
        private bool GetIR8ASupplimentaryPAT(CommonClass item)
        {
            // IRAS_REPORT is used only to load the header; IRAS_eSubmission supplies the field
            // formatting (SpaceFill, ZeroFill, GetDateTimeString, WordWrap) and the ID format
            // checks.
            var irasReport = new IRAS_REPORT();
            var eSubmission = new IRAS_eSubmission();

            string prevSet = string.Empty;
            // boE collects failures across all checks so that every bad field is logged before the
            // method gives up; it is tested once after the header loop and once after the employee
            // loop.
            var boE = false;
            var isNegative = item.IsNegative;
            var dtHeader = new DataTable();

            // On failure the error is shown, the connection closed and the method returns false.
            bResult = irasReport.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader); //fill header from e-submission report
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // Nothing is appended to sb until both validation passes succeed, so a false return
            // leaves it empty and unused.
            var sb = new StringBuilder();
            //==============IRASLOG1=================
            foreach (DataRow dr1 in dtHeader.Rows)
            {
                // COMPANY_TYPE must trim to one of 1, 4, 5, 6 or 9; any other value, including
                // blank, is logged against header field 2 under the HEADER key.
                if (dr1["COMPANY_TYPE"].ToString().Trim() != "1" && dr1["COMPANY_TYPE"].ToString().Trim() != "4" &&
                    dr1["COMPANY_TYPE"].ToString().Trim() != "5" && dr1["COMPANY_TYPE"].ToString().Trim() != "6" &&
                    dr1["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other",
                        "HEADER", "2");
                    boE = true;
                }

                // Only an upper bound is enforced: with the clock in year Y, a YEAR of Y+1 passes
                // and Y+2 is logged. Convert.ToInt16 throws if YEAR is blank or not a number,
                // which ends the method with an exception rather than a logged error.
                if (Convert.ToInt16(dr1["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    boE = true;
                }

                // Because && binds tighter than ||, this reads as (not one of 7, 8, A, I, G, U) or
                // blank; a blank value already fails the first part, so the test amounts to
                // requiring one of the six codes.
                if (dr1["PAYER_ID"].ToString().Trim() != "7" && dr1["PAYER_ID"].ToString().Trim() != "8" &&
                    dr1["PAYER_ID"].ToString().Trim() != "A" && dr1["PAYER_ID"].ToString().Trim() != "I" &&
                    dr1["PAYER_ID"].ToString().Trim() != "G" && dr1["PAYER_ID"].ToString().Trim() != "U" ||
                    dr1["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER",
                        "4");
                    boE = true;
                }

                // A value made only of spaces counts as blank because of Trim.
                if (dr1["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Company registration number cannot be blank and must not have preceding spaces(s)",
                        "HEADER", "5");
                    boE = true;
                }

                // The Trim test catches blank values; when it is false the raw string is
                // non-empty, so Substring(0, 1) is in range and rejects a value that begins with a
                // space, such as " Name".
                if (dr1["AUTHORISED_PERSON"].ToString().Trim() == "" ||
                    dr1["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    boE = true;
                }

                if (dr1["COMPANYNAME"].ToString().Trim() == "" ||
                    dr1["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER",
                        "8");
                    boE = true;
                }
            }

            // Header failures stop here, before any employee row is looked at, so employee errors
            // are only reported once the header is clean.
            if (boE)
                return false;

            //==============IR8A=================

            var mainTable = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            // Both tables are read by name from the shared dataset; mainTable is later reduced in
            // place by the zero-bonus removal, because excludeTBs is looked up by the same name
            // and is the same table object.
            var incomeTable = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];


            string strAddB = string.Empty;
            DataRow[] filteredRow = null;
            // Each employee row is checked in turn and all of its failures are logged; the third
            // ErrorLog argument is the employee number and the fourth a field reference.
            foreach (DataRow dr1 in mainTable.Rows)
            {
                filteredRow = incomeTable.Select("EMP_NO='" + dr1["EMP_NO"] + "'");
                // All three ID columns blank is one error; when only some are blank, the checks
                // below choose which ID is validated, with NEW_IC taking precedence over the work
                // permit and the passport.
                if (dr1["NEW_IC"].ToString().Trim() == "" && dr1["EMP_PASS_AC_NO"].ToString().Trim() == "" &&
                    dr1["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank",
                        dr1["EMP_NO"].ToString(), "2,3");
                    boE = true;
                }

                if (dr1["NEW_IC"].ToString().Trim() == "")
                {
                    var boN = false;
                    // With no NRIC, a work permit number is checked by ValidateWp; a passport
                    // number is only accepted as the ID when the occupation names a director or a
                    // seaman.
                    if (dr1["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        var boIC = eSubmission.ValidateWp(dr1["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!boIC)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]",
                                dr1["EMP_NO"].ToString(), "3");
                            boE = true;
                        }
                    }
                    else if (dr1["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // boN ends true only when the upper-cased occupation contains neither
                        // DIRECTOR nor SEAMAN: "MANAGER" is logged, while "SEAMAN (DECK)" and
                        // "NON-RESIDENT DIRECTOR" pass. A blank occupation skips the check
                        // entirely.
                        if (dr1["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!dr1["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                                boN = true;
                            if (boN)
                            {
                                boN = false;
                                if (!dr1["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                    boN = true;
                            }

                            if (boN)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.",
                                    dr1["EMP_NO"].ToString(), "2 and 3");
                                boE = true;
                            }
                        }
                    }
                }
                else
                {
                    // When an NRIC is present it is the only ID validated; work permit and
                    // passport values on the same row are not checked.
                    var boIC = eSubmission.ValidateNRIC(dr1["NEW_IC"].ToString().Trim());
                    if (!boIC)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G",
                            dr1["EMP_NO"].ToString(), "3");
                        boE = true;
                    }
                }

                if (dr1["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)",
                        dr1["EMP_NO"].ToString(), "4");
                    boE = true;
                }

                if (dr1["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr1["EMP_NO"].ToString(),
                        "");
                    boE = true;
                }

                // boPostal marks a five-character POSTAL value, which is then treated the same way
                // as the two placeholder postal codes below.
                bool boPostal = false;
                if (dr1["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (dr1["POSTAL"].ToString().Trim().Length == 5)
                        boPostal = true;
                }

                // A POSTAL of 000000, 999999 or five characters turns the row into an overseas
                // address: ADDRESSTYPE becomes 2 with the fixed country code 304 and POSTAL is
                // cleared. These writes go into the dataset row, so the type-2 checks below and
                // the output later see the rewritten values, and the country-code check then
                // passes.
                if (dr1["POSTAL"].ToString().Trim() == "000000" || dr1["POSTAL"].ToString().Trim() == "999999" || boPostal)
                {
                    dr1["ADDRESSTYPE"] = "2";
                    dr1["IRAS_COUNTRY_CODE"] = "304";
                    strAddB = "F";
                    dr1["POSTAL"] = "";
                }

                // strAddB here only mirrors the address type during validation; the output loop
                // derives it again from ADDRESSTYPE for each employee.
                if (dr1["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    strAddB = "N";
                }

                // A local address (type 1) needs a postal code, block and street, and level and
                // unit must be given together.
                if (dr1["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    strAddB = "L";

                    // These checks read POSTAL_CODE, a column separate from the POSTAL value that
                    // is written into the employee's NAD line.
                    if (dr1["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.",
                            dr1["EMP_NO"].ToString(), "6e");
                        boE = true;
                    }
                    else
                    {
                        // The length is taken after Trim, so surrounding spaces do not count
                        // toward the six characters.
                        if (dr1["POSTAL_CODE"].ToString().Trim().Length != 6)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.",
                                dr1["EMP_NO"].ToString(), "6e");
                            boE = true;
                        }
                        else
                        {
                            // Reached only for a six-character code; the two placeholder values
                            // are rejected for local addresses.
                            if (dr1["POSTAL_CODE"].ToString().Trim() == "000000" ||
                                dr1["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.",
                                    dr1["EMP_NO"].ToString(), "6e");
                                boE = true;
                            }
                        }
                    }

                    if (dr1["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank",
                            dr1["EMP_NO"].ToString(), "6a");
                        boE = true;
                    }

                    if (dr1["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank",
                            dr1["EMP_NO"].ToString(), "6b");
                        boE = true;
                    }

                    // Together with the next check this makes UNIT and LEVEL all-or-nothing: unit
                    // without level logs 6c, level without unit logs 6d, and both blank passes.
                    if (dr1["UNIT"].ToString().Trim() != string.Empty && dr1["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.",
                            dr1["EMP_NO"].ToString(), "6c");
                        boE = true;
                    }

                    if (dr1["LEVEL"].ToString().Trim() != string.Empty && dr1["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.",
                            dr1["EMP_NO"].ToString(), "6d");
                        boE = true;
                    }
                }

                // Type 6 uses the free-text address lines and is written as address letter C.
                if (dr1["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    strAddB = "C";
                    if (dr1["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr1["EMP_NO"].ToString(), "6G");
                        boE = true;
                        // A filled ADDRESS2 with an empty ADDRESS1 adds a second error to the
                        // first, so one row can log both 6G and 6H.
                        if (dr1["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.",
                                dr1["EMP_NO"].ToString(), "6H");
                            boE = true;
                        }
                    }

                    // An empty ADDRESS2 clears ADDRESS3 in the row, so a third line never follows
                    // an empty second one in the output.
                    if (dr1["ADDRESS2"].ToString().Trim() == "")
                    {
                        dr1["ADDRESS3"] = string.Empty;
                    }

                    // This test uses the untrimmed value, so a POSTAL made only of spaces is not
                    // reported by it.
                    if (dr1["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr1["EMP_NO"].ToString(),
                            "6i");
                        boE = true;
                    }

                    if (dr1["POSTAL"].ToString().Trim() == "000000" || dr1["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr1["EMP_NO"].ToString(),
                            "6i");
                        boE = true;
                    }
                }

                // An overseas address (type 2) needs a country code, and the comparison that
                // follows rejects only the value 301.
                if (dr1["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    strAddB = "F";
                    if (dr1["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.",
                            dr1["EMP_NO"].ToString(), "6J");
                        boE = true;
                    }
                    else
                    {
                        if (dr1["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr1["EMP_NO"].ToString(),
                                "6J");
                            boE = true;
                        }
                    }
                }

                // The error key joins the employee number and NATIONAL_CODE with a hyphen, so the
                // log shows which nationality has no IRAS_NAL_CODE.
                if (dr1["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A,
                        "National code cannot be blank. Please see the complete list from IRAS website.",
                        dr1["EMP_NO"].ToString().Trim() + "-" + dr1["NATIONAL_CODE"].ToString().Trim(), "7");
                    boE = true;
                }

                // Only a blank GENDER is rejected here; the value written later to RFF AWP is not
                // otherwise checked.
                if (dr1["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr1["EMP_NO"].ToString(), "8");
                    boE = true;
                }

                if (dr1["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr1["EMP_NO"].ToString(), "9");
                    boE = true;
                }

                if (string.IsNullOrEmpty(dr1["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr1["EMP_NO"].ToString(), "11A");
                    boE = true;
                }

                if (string.IsNullOrEmpty(dr1["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr1["EMP_NO"].ToString(), "11B");
                    boE = true;
                }

                // The comparison runs only when both dates are present, so a blank date logs just
                // its own error. Equal dates pass; a value Convert.ToDateTime cannot parse throws
                // instead of being logged.
                if (!string.IsNullOrEmpty(dr1["FROMDATE"].ToString().Trim()) &&
                    !string.IsNullOrEmpty(dr1["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr1["FROMDATE"]) > Convert.ToDateTime(dr1["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .",
                            dr1["EMP_NO"].ToString(), "11B");
                        boE = true;
                    }
                }
            }

            // Any employee error stops the method here, after every row has been checked, so no
            // text has been written.
            if (boE)
                return false;

            //==============IR8AE=================
            var batchI = ddlBatchIndi.SelectedValue;
            if (batchI == "J") batchI = "A";
            // One header block is written per header row. The numbers passed to SpaceFill and
            // ZeroFill are start and end positions, and within a line each range starts right
            // after the previous one ends, so changing one range means shifting every range after
            // it in that line.
            foreach (DataRow dr in dtHeader.Rows)
            {
                sb.Append(eSubmission.SpaceFill(1, 5, "UNB"));
                sb.Append(eSubmission.SpaceFill(6, 156, ""));
                sb.Append(eSubmission.SpaceFill(157, 162, "IR8A"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "UNH"));
                sb.Append(eSubmission.SpaceFill(6, 19, ""));
                sb.Append(eSubmission.SpaceFill(20, 25, "IREERN"));
                sb.Append(eSubmission.SpaceFill(26, 28, "011"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "BGM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "938"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWJ"));
                sb.Append(eSubmission.SpaceFill(9, 10, "0"));
                sb.Append("\r\n");
                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWL"));
                sb.Append(eSubmission.SpaceFill(9, 10, "08"));
                sb.Append("\r\n");
                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWM"));
                sb.Append(eSubmission.SpaceFill(9, 10, dr["PAYER_ID"].ToString().Trim()));
                sb.Append("\r\n");
                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWZ"));
                sb.Append(eSubmission.SpaceFill(9, 10, batchI));
                sb.Append("\r\n");
                ////1st document date hire=====================================================
                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "441"));
                // The DTM 441 value is the header YEAR minus one: a YEAR of Y writes Y-1 in
                // positions 9 to 16.
                sb.Append(eSubmission.SpaceFill(9, 16, (Convert.ToInt16(dr["YEAR"]) - 1).ToString().Trim()));
                sb.Append(eSubmission.SpaceFill(17, 19, "602"));
                sb.Append("\r\n");
                ////2nd reporting date======================================================
                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "416"));
                // Today's date is turned into a short date string under the current culture before
                // GetDateTimeString formats it, so the text handed over depends on the server's
                // culture settings.
                sb.Append(eSubmission.SpaceFill(9, 16,
                    eSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                // The employer NAD line places the registration number, company name and e-mail
                // address in fixed ranges with blank filler between them; the last two blank
                // ranges end the line at position 419.
                sb.Append(eSubmission.SpaceFill(1, 5, "NAD"));
                sb.Append(eSubmission.SpaceFill(6, 8, "SE"));
                sb.Append(eSubmission.SpaceFill(9, 20, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(eSubmission.SpaceFill(21, 259, ""));
                sb.Append(eSubmission.SpaceFill(260, 319, dr["COMPANYNAME"].ToString().Trim()));
                sb.Append(eSubmission.SpaceFill(320, 329, ""));
                var email = dr["EMAIL_ADDR"].ToString().Trim();
                sb.Append(eSubmission.SpaceFill(330, 379, email));
                sb.Append(eSubmission.SpaceFill(380, 389, ""));
                sb.Append(eSubmission.SpaceFill(390, 419, ""));
                sb.Append(
                    "\r\n");
                // COM carries the trimmed employer phone number in positions 6 to 25.
                sb.Append(eSubmission.SpaceFill(1, 5, "COM"));
                sb.Append(eSubmission.SpaceFill(6, 25, dr["PHONENUMBER"].ToString().Trim()));
                sb.Append(
                    "\r\n");
            }

            ////Remove employee with bonus=0
            var excludeTBs = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            // Main rows to drop are gathered in drLT during the scan of incomeTable and removed
            // only after it, so the search and the removal stay separate steps.
            var drLT = new List<DataRow>();
            if (incomeTable != null && incomeTable.Rows.Count > 0)
            {
                foreach (DataRow drR in incomeTable.Rows)
                {
                    if (drR["BONUS"].ToString() == string.Empty) drR["BONUS"] = 0;
                    if (Convert.ToDouble(drR["BONUS"]) == 0)
                    {
                        // For example, an employee whose income row has bonus 0 has its main row
                        // collected here and, after the removal below, gets no block in the file.
                        var didF = excludeTBs.Select("EMP_NO='" + drR["EMP_NO"].ToString().Trim() + "'");
                        if (didF.Length > 0)
                        {
                            for (var i = 0; i < didF.Length; i++)
                            {
                                drLT.Add(didF[i]);
                            }
                        }
                    }
                }
            }

            // After this loop mainTable no longer holds an employee that had a zero-bonus income
            // row, and its row count is what Session receives at the end.
            if (drLT.Count > 0)
            {
                foreach (DataRow drT in drLT)
                {
                    excludeTBs.Rows.Remove(drT);
                }
            }

            // basic and bonus are running totals for the trailer MOA 353 and 355 lines; empCount
            // counts the employee blocks actually written.
            filteredRow = null;
            var basic = 0m;
            var bonus = 0m;
            var empCount = 0;


            // Each remaining employee with at least one income row gets one block; only the first
            // matching income row is used, and an employee without any is skipped with no block
            // and no count.
            foreach (DataRow dr1 in mainTable.Rows)

            {  
                // Extract the payslip record
                filteredRow = incomeTable.Select("EMP_NO='" + dr1["EMP_NO"] + "'");


                if(filteredRow  == null || filteredRow.Length == 0)
                {
                    continue;
                }

                // Itemized the income
                if (filteredRow[0]["BONUS"].ToString().Trim() == string.Empty) filteredRow[0]["BONUS"] = 0;
                var bonusResult = 0m;
                // bonusResult is the bonus rounded by RoundNumber with zero decimals; it feeds MOA
                // 128 and the basic total.
                bonusResult = CommonAdapter.RoundNumber(Convert.ToDecimal(filteredRow[0]["BONUS"]),0);

             
                ////Number of employees must tally with Pay Summary Report
                iLinCount++;
                // iLinCount is a class-level counter that this method increments but never resets,
                // so the LIN numbers continue from its value on entry, while empCount starts at
                // zero for this file.
                empCount++;

                // strAddB is derived again for the four handled values (1 gives L, 6 gives C, 2
                // gives F, blank gives N); rows rewritten to type 2 during validation come out as
                // F.
                if (dr1["ADDRESSTYPE"].ToString().Trim() == "1") strAddB = "L";
                if (dr1["ADDRESSTYPE"].ToString().Trim() == "6") strAddB = "C";
                if (dr1["ADDRESSTYPE"].ToString().Trim() == "2") strAddB = "F";
                if (dr1["ADDRESSTYPE"].ToString().Trim() == string.Empty) strAddB = "N";

                sb.Append(eSubmission.SpaceFill(1, 5, "LIN"));
                sb.Append(eSubmission.SpaceFill(6, 9, iLinCount.ToString()));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWJ"));
                sb.Append(eSubmission.SpaceFill(9, 11, "1"));
                sb.Append("\r\n");

                // The AWM reference depends on the ID: GetIDType decides it for an NRIC, a work
                // permit writes 4, and a passport-only employee gets no AWM line, so that block is
                // one line shorter.
                if (dr1["NEW_IC"].ToString().Trim() == string.Empty)
                {
                    if (dr1["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                        sb.Append(eSubmission.SpaceFill(6, 8, "AWM"));
                        sb.Append(eSubmission.SpaceFill(9, 11, "4"));
                        sb.Append("\r\n");
                    }
                }
                else
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "AWM"));
                    sb.Append(eSubmission.SpaceFill(9, 11, eSubmission.GetIDType(dr1["NEW_IC"].ToString().Trim())));
                    sb.Append("\r\n");
                }

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWO"));
                sb.Append(eSubmission.SpaceFill(9, 11, dr1["IRAS_NAL_CODE"].ToString()));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWP"));
                sb.Append(eSubmission.SpaceFill(9, 11, dr1["GENDER"].ToString()));
                sb.Append("\r\n");

                // The AWQ to AWU references are written with blank values for every employee.
                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWQ"));
                sb.Append(eSubmission.SpaceFill(9, 11, ""));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWR"));
                sb.Append(eSubmission.SpaceFill(9, 11, ""));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWS"));
                sb.Append(eSubmission.SpaceFill(9, 11, ""));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWT"));
                sb.Append(eSubmission.SpaceFill(9, 11, ""));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWU"));
                sb.Append(eSubmission.SpaceFill(9, 11, ""));
                sb.Append("\r\n");

                // empTypeC becomes Y only when a termination date exists, the hire date is earlier
                // than the fixed date in the comparison and the termination year equals
                // item.sYear; otherwise it stays N. This flag decides both the AWV value and how
                // the DTM 157 and 158 lines are filled further down.
                var empTypeC = "N";
                if (dr1["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    // HIRED_DATE is formatted as yyyy-MM-dd and parsed back before the comparison,
                    // which drops any time of day from it.
                    if (Convert.ToDateTime(dr1["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) <
                        Convert.ToDateTime("1969-01-01") &&
                        Convert.ToDateTime(dr1["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        empTypeC = "Y";
                }

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                ////Type of appointment
                sb.Append(eSubmission.SpaceFill(6, 8, "AWV"));
                sb.Append(eSubmission.SpaceFill(9, 11, empTypeC));
                sb.Append("\r\n");

                // AWB carries the address letter chosen from ADDRESSTYPE above.
                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWB"));
                sb.Append(eSubmission.SpaceFill(9, 11, strAddB));
                sb.Append("\r\n");


                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWC"));
                sb.Append(eSubmission.SpaceFill(9, 11, " "));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AWE"));
                sb.Append(eSubmission.SpaceFill(9, 11, dr1["BANK_ID"].ToString().Trim()));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "NAD"));
                sb.Append(eSubmission.SpaceFill(6, 8, "PE"));
                // The ID in positions 9 to 20 is the NRIC when present. Otherwise the passport is
                // written when there is no work permit number.
                if (dr1["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    sb.Append(eSubmission.SpaceFill(9, 20, dr1["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    if (dr1["EMP_PASS_AC_NO"].ToString().Trim() == "")
                        sb.Append(eSubmission.SpaceFill(9, 20, dr1["PASSPORT_NO"].ToString().Trim()));
                    else
                        sb.Append(eSubmission.SpaceFill(9, 20, dr1["EMP_PASS_AC_NO"].ToString().Trim()));
                }

                // After the ID the line has a blank range, the occupation in positions 50 to 79,
                // and another blank range up to 119, where the address and name block begins.
                sb.Append(eSubmission.SpaceFill(21, 49, " "));
                sb.Append(eSubmission.SpaceFill(50, 79, dr1["OCCUPATION"].ToString().Trim()));
                sb.Append(eSubmission.SpaceFill(80, 119, " "));

                // Local addresses use the structured block, street, level, unit and postal fields.
                // Foreign and C-type addresses use the free-text lines. Type "N" writes the name
                // with a blank address block.
                if (strAddB == "L")
                {
                    // For a local address the employee name sits at 225 to 304 and the block,
                    // street, level, unit and POSTAL values fill the ranges that follow, ending at
                    // position 592.
                    sb.Append(eSubmission.SpaceFill(120, 224, ""));
                    sb.Append(eSubmission.SpaceFill(225, 304, dr1["EMP_NAME"].ToString().Trim()));
                    sb.Append(eSubmission.SpaceFill(305, 402, ""));
                    sb.Append(eSubmission.SpaceFill(403, 412, dr1["BLOCKNO"].ToString().Trim()));
                    sb.Append(eSubmission.SpaceFill(413, 437, ""));
                    sb.Append(eSubmission.SpaceFill(438, 469, dr1["STREETNAME"].ToString().Trim()));
                    sb.Append(eSubmission.SpaceFill(470, 507, ""));
                    sb.Append(eSubmission.SpaceFill(508, 510, dr1["LEVEL"].ToString().Trim()));
                    sb.Append(eSubmission.SpaceFill(511, 542, ""));
                    sb.Append(eSubmission.SpaceFill(543, 547, dr1["UNIT"].ToString().Trim()));
                    sb.Append(eSubmission.SpaceFill(548, 586, ""));
                    sb.Append(eSubmission.SpaceFill(587, 592, dr1["POSTAL"].ToString().Trim()));
                }
                else if (strAddB == "C" || strAddB == "F")
                {
                    // ADDRESS3 is merged with ADDRESS_COUNTRY and written back to the row: blank
                    // gives the country alone, a case-insensitive match gives the country,
                    // anything else gives both joined by a comma, so "Area" and "Land" give
                    // "Area,Land".
                    if (dr1["ADDRESS3"].ToString().Trim() == string.Empty)
                        dr1["ADDRESS3"] = dr1["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (dr1["ADDRESS3"].ToString().Trim().ToUpper() ==
                             dr1["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        dr1["ADDRESS3"] = dr1["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        dr1["ADDRESS3"] = dr1["ADDRESS3"].ToString().Trim() + "," +
                                          dr1["ADDRESS_COUNTRY"].ToString().Trim();

                    // The three lines are joined with single spaces and wrapped at 30, the width
                    // of each address field (120-149, 155-184, 190-219); the wrapped text is then
                    // split on '$'.
                    var strAddBlock = dr1["ADDRESS1"].ToString().Trim() + " " + dr1["ADDRESS2"].ToString().Trim() +
                                      " " + dr1["ADDRESS3"].ToString().Trim();
                    var strVec = IRAS_eSubmission.WordWrap(strAddBlock, 30);
                    var arrAdd = strVec.Split('$');

                    // Only the first three pieces are written and any further piece is dropped;
                    // the first two are written as returned and only the third is trimmed.
                    if (arrAdd.Length >= 3)
                    {
                        sb.Append(eSubmission.SpaceFill(120, 149, arrAdd[0].ToString()));
                        sb.Append(eSubmission.SpaceFill(150, 154, ""));
                        sb.Append(eSubmission.SpaceFill(155, 184, arrAdd[1].ToString()));
                        sb.Append(eSubmission.SpaceFill(185, 189, ""));
                        sb.Append(eSubmission.SpaceFill(190, 219, arrAdd[2].ToString().Trim()));
                    }
                    else if (arrAdd.Length == 2)
                    {
                        sb.Append(eSubmission.SpaceFill(120, 149, arrAdd[0].ToString()));
                        sb.Append(eSubmission.SpaceFill(150, 154, ""));
                        sb.Append(eSubmission.SpaceFill(155, 184, arrAdd[1].ToString()));
                        sb.Append(eSubmission.SpaceFill(185, 219, ""));
                    }
                    else
                    {
                        // With a single piece the second and third address fields are left blank.
                        sb.Append(eSubmission.SpaceFill(120, 149, arrAdd[0].ToString()));
                        sb.Append(eSubmission.SpaceFill(150, 219, ""));
                    }

                    sb.Append(eSubmission.SpaceFill(220, 224, ""));
                    sb.Append(eSubmission.SpaceFill(225, 304, dr1["EMP_NAME"].ToString().Trim()));
                    // C and F addresses leave the structured local fields blank but still write
                    // POSTAL at 587 to 592, which is empty for rows rewritten during validation.
                    sb.Append(eSubmission.SpaceFill(305, 586, ""));
                    sb.Append(eSubmission.SpaceFill(587, 592, dr1["POSTAL"].ToString().Trim()));
                }
                else
                {
                    // Any other strAddB, such as N, writes only the name and blanks the rest up to
                    // position 592.
                    sb.Append(eSubmission.SpaceFill(120, 224, ""));
                    sb.Append(eSubmission.SpaceFill(225, 304, dr1["EMP_NAME"].ToString().Trim()));
                    sb.Append(eSubmission.SpaceFill(305, 592, ""));
                }

                // The country code at 593 to 595 is written only for an overseas (F) address.
                if (strAddB == "F")
                    sb.Append(eSubmission.SpaceFill(593, 595, dr1["IRAS_COUNTRY_CODE"].ToString().Trim()));
                else
                    sb.Append(eSubmission.SpaceFill(593, 595, ""));
                sb.Append("\r\n");

                ////ITEMIZED THE INCOME AMOUNT==================================
                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "128")); 
                // MOA 128 carries the rounded bonus converted with ToInt, so an income row with
                // bonus 1500 hands the digits 1500 to ZeroFill for positions 9 to 21.
                sb.Append(eSubmission.ZeroFill(9, 21, bonusResult.ToInt().ToString(), false));
                sb.Append("\r\n");

                ////ITEMIZED THE INCOME AMOUNT==================================
                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "367")); 
                // The MOA amounts from here to the end of the block are fixed values built from
                // zero, except MOA 369, which carries the bonus.
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1).ToString(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "368"));  
                sb.Append(eSubmission.ZeroFill(9, 21, "0", false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "67")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "776")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "369")); 
                // MOA 369 rounds the income row's bonus again with zero decimals, giving the same
                // figure as bonusResult in MOA 128.
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(filteredRow[0]["BONUS"]), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "340")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "275")); 
                sb.Append(eSubmission.ZeroFill(9, 21, "0", false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "265"));  
                // From MOA 265 to 350 ZeroFill is called with an extra argument of 2, unlike the
                // MOA lines above and below; the amounts are still zero.
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "341")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "342")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "343")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "344")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "345"));  
                sb.Append(eSubmission.ZeroFill(9, 21, "0", 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "346"));  
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "347")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "348")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "349"));  
                sb.Append(eSubmission.ZeroFill(9, 21, "0", 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "350")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), 2, false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "351"));  
                // MOA 351 is written through SpaceFill rather than ZeroFill, and MOA 373 further
                // down passes a single space to ZeroFill.
                sb.Append(eSubmission.SpaceFill(9, 21, "0")); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "352"));  
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "366")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 1).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "370")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "371")); 
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "372"));  
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "373"));  
                sb.Append(eSubmission.ZeroFill(9, 21, " ", false)); 
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
                sb.Append(eSubmission.SpaceFill(6, 8, "374"));  
                sb.Append(eSubmission.ZeroFill(9, 21,  CommonAdapter.RoundNumber(Convert.ToDecimal(0), 0).ToString().Trim(), false)); 
                sb.Append("\r\n");

                // Birth, period-start and period-end dates come from the DOB, FROMDATE and TODATE
                // columns checked during validation, each formatted by GetDateTimeString and
                // followed by 102.
                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "329"));
                sb.Append(eSubmission.SpaceFill(9, 16, eSubmission.GetDateTimeString(dr1["DOB"].ToString().Trim())));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "155"));
                sb.Append(eSubmission.SpaceFill(9, 16,
                    eSubmission.GetDateTimeString(dr1["FROMDATE"].ToString().Trim())));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "156"));
                sb.Append(eSubmission.SpaceFill(9, 16, eSubmission.GetDateTimeString(dr1["TODATE"].ToString().Trim())));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                // DTM 157 gets HIRED_DATE when empTypeC is Y or the hire year equals item.sYear,
                // and a blank date otherwise; a HIRED_DATE that Convert.ToDateTime cannot convert
                // throws in the else-if test.
                if (empTypeC == "Y")
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "157"));
                    sb.Append(eSubmission.SpaceFill(9, 16,
                        eSubmission.GetDateTimeString(dr1["HIRED_DATE"].ToString())));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }
                else if (Convert.ToDateTime(dr1["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "157"));
                    sb.Append(eSubmission.SpaceFill(9, 16,
                        eSubmission.GetDateTimeString(dr1["HIRED_DATE"].ToString())));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }
                else
                {
                    ////Start date of employment with current employer (ccyymmdd)
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "157"));
                    sb.Append(eSubmission.SpaceFill(9, 16, ""));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }


                // DTM 158 carries TERMINATION_DATE for empTypeC Y, or when the termination falls
                // in item.sYear; a termination in another year, or none at all, gives a blank
                // date. The line is written in every case, so each block has the same set of DTM
                // lines.
                if (empTypeC == "Y")
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "158"));
                    sb.Append(eSubmission.SpaceFill(9, 16,
                        eSubmission.GetDateTimeString(dr1["TERMINATION_DATE"].ToString())));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }
                else if (!string.IsNullOrEmpty(dr1["TERMINATION_DATE"].ToString().Trim()))
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "158"));
                    ////NOTE: Employment year in pay summary must be same with this year, otherwise blank.
                    if (Convert.ToDateTime(dr1["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        sb.Append(eSubmission.SpaceFill(9, 16,
                            eSubmission.GetDateTimeString(dr1["TERMINATION_DATE"].ToString())));
                    }
                    else
                    {
                        sb.Append(eSubmission.SpaceFill(9, 16, ""));

                    }
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "158"));
                    sb.Append(eSubmission.SpaceFill(9, 16, ""));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }

                ////Not Use
                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                // DTM 159 and 160 are blank and, unlike the others, are written as one range from
                // 9 to 19 without the 102 suffix.
                sb.Append(eSubmission.SpaceFill(6, 8, "159"));
                sb.Append(eSubmission.SpaceFill(9, 19, " "));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "160"));
                sb.Append(eSubmission.SpaceFill(9, 19, " "));
                sb.Append("\r\n");

                // A non-zero bonus writes DTM 161 as the last day of the year before item.sYear:
                // with sYear Y the string (Y-1)-12-31 is parsed, turned into a short date under
                // the current culture and formatted by GetDateTimeString. A zero bonus writes a
                // blank date.
                if (Convert.ToDouble(filteredRow[0]["BONUS"]) == 0)
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "161"));
                    sb.Append(eSubmission.SpaceFill(9, 16, " "));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }
                else
                {
                    sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                    sb.Append(eSubmission.SpaceFill(6, 8, "161"));
                    sb.Append(eSubmission.SpaceFill(9, 16, eSubmission.GetDateTimeString(
                        Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1) + "-12-31").ToShortDateString())));
                    sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                    sb.Append("\r\n");
                }

                // DTM 162 to 164 and the two FTX lines below are written blank for every employee.
                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "162"));
                sb.Append(eSubmission.SpaceFill(9, 16, " "));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "163"));
                sb.Append(eSubmission.SpaceFill(9, 16, ""));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "DTM"));
                sb.Append(eSubmission.SpaceFill(6, 8, "164"));
                sb.Append(eSubmission.SpaceFill(9, 16, " "));
                sb.Append(eSubmission.SpaceFill(17, 19, "102"));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "FTX"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AEV"));
                sb.Append(eSubmission.SpaceFill(9, 34, " "));
                sb.Append(eSubmission.SpaceFill(35, 94, ""));
                sb.Append("\r\n");

                sb.Append(eSubmission.SpaceFill(1, 5, "FTX"));
                sb.Append(eSubmission.SpaceFill(6, 8, "AEW"));
                sb.Append(eSubmission.SpaceFill(9, 34, " "));
                sb.Append(eSubmission.SpaceFill(35, 94, " "));
                sb.Append("\r\n");

                // bonusResult is already rounded, so basic and bonus add the same figure and MOA
                // 353 and 355 end up equal; bonuses of 1200 and 800 give 2000 in both.
                basic += CommonAdapter.RoundNumber(bonusResult, 0);
                bonus += CommonAdapter.RoundNumber(Convert.ToDecimal(filteredRow[0]["BONUS"]), 0);
            }

            // The trailer follows the last employee block: RFF AWJ 2, the AWY employee count, the
            // totals and a run of zero amounts, then RES ZZ.
            sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
            sb.Append(eSubmission.SpaceFill(6, 8, "AWJ"));
            sb.Append(eSubmission.SpaceFill(9, 14, "2"));
            sb.Append("\r\n");


            sb.Append(eSubmission.SpaceFill(1, 5, "RFF"));
            sb.Append(eSubmission.SpaceFill(6, 8, "AWY"));
            // This count is the number of employee groups written above.
            sb.Append(eSubmission.SpaceFill(9, 14, empCount.ToString()));
            sb.Append("\r\n");


            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "353"));
            // Convert.ToInt64 turns the decimal total into a whole number before ZeroFill writes
            // it.
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(basic).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "354"));
            // MOA 354 and 356 to 364 are fixed at zero.
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "355"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(bonus).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "356"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "357"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "358"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "359"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "360"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "361"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "362"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "363"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            sb.Append(eSubmission.SpaceFill(1, 5, "MOA"));
            sb.Append(eSubmission.SpaceFill(6, 8, "364"));
            sb.Append(eSubmission.ZeroFill(9, 21, Convert.ToInt64(0).ToString(), false));
            sb.Append("\r\n");

            // RES ZZ is the last line of the text.
            sb.Append(eSubmission.SpaceFill(1, 5, "RES"));
            sb.Append(eSubmission.SpaceFill(6, 7, "ZZ"));
            sb.Append("\r\n");

            // The text is queued only when employees remain after the zero-bonus removal; sbList
            // and fileNameLsit are appended together so their entries stay paired, with the file
            // name taken from txtIR8ASupplement.
            if (mainTable != null && mainTable.Rows.Count > 0)
            {
                sbList.Add(sb);
                fileNameLsit.Add(txtIR8ASupplement.Text);
            }
            else
            {
                // With no employees left the builder is cleared and nothing is queued, yet the
                // method still returns true.
                sb.Clear();
            }

            // Session receives the number of main rows left after the removal, which can exceed
            // empCount when a main row had no income row and was skipped.
            Session["total_8asupp"] = mainTable.Rows.Count.ToString();

            return true;
        }

        #endregion
    }
}
