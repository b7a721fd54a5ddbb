/*
 * Checks and writes the Appendix 8A part of an IRAS e-submission as fixed-position text records.
 * GetAppendix2015 loads header rows and per-employee Appendix 8A rows through the IRAS_REPORT
 * adapter. It checks each set in its own pass, and each pass logs every problem before returning
 * false. Only then does it write header and detail records, numbered by column position from 1 to
 * 700, into one StringBuilder using IRAS_eSubmission's SpaceFill and ZeroFill. The page state it
 * shares includes DbConn, item, sFormat, ddlBatchIndi, sbList, fileNameLsit and Session. For the
 * EINCOMETAXAPI format it also fills the two DataTables the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when a query fails or any check fails, and true once the text is built.
        /// When sFormat is EINCOMETAXAPI, the caller must pass both tables: dtIrasData with DATA,
        /// NAME and TOTAL columns, and dtIrasDataEmpNo with EMPCODE, ID, DOCUMENTID and ACTIVE
        /// columns. Their null defaults are only usable for other formats, because NewRow is called
        /// on them without a check.
        /// </summary>
        bool GetAppendix2015(CommonClass comItem, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // These assignments on item run before any query. item.sYear is read later to check
            // the occupation dates against the submission year.
            item.sEmployeeList = Api_A8A_All;
            item.sEmp2 = Api_A8A_All;
            item.sEmpAll_SP = Api_A8A;
            //============start MAIN PROCESSING===================================
            DbConn.dbDataSet = new DataSet();
            Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT irasL = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT();
            Lorrerex.eSolution.ePayroll.Adapters.IRAS_eSubmission irasE = new Lorrerex.eSolution.ePayroll.Adapters.IRAS_eSubmission();
            string sSQLExec = string.Empty;
            bool isErr = false;

            // Filled by reference through the adapter call below. Every row found is checked, and
            // later written as one header record.
            DataTable dtHeader = new DataTable();
            // If the header query fails, an error is shown, the connection is closed and the run
            // ends.
            bResult = irasL.GeteSubmissionHeader(ref DbConn, false, comItem, ref dtHeader);

            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }
            // One builder collects the header records and then all detail records, so the finished
            // text keeps the order header first, details after.
            StringBuilder coreHeader = new StringBuilder();

            // Each failed check logs an error tagged HEADER with a field reference and sets isErr.
            // Checking carries on, so all header faults are reported together.
            foreach (DataRow rHeader in dtHeader.Rows)
            {
                //Validation for Source
                if (rHeader["COMPANY_TYPE"].ToString().Trim() != "1" && rHeader["COMPANY_TYPE"].ToString().Trim() != "4" && rHeader["COMPANY_TYPE"].ToString().Trim() != "5" && rHeader["COMPANY_TYPE"].ToString().Trim() != "6" && rHeader["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    // COMPANY_TYPE must trim to exactly one of the five listed codes. Any other
                    // value, blank included, is logged.
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isErr = true;
                }

                //Validation for Year
                if (Convert.ToInt16(rHeader["YEAR"]) > DateTime.Now.Year + 1)
                {
                    // Only an upper limit is checked. With the current year Y, a YEAR of Y+1
                    // passes, Y+2 is logged, and any earlier year passes. Convert.ToInt16 throws
                    // if YEAR is not numeric.
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isErr = true;
                }
                //Validation for Payer ID (ID Type)
                if (rHeader["PAYER_ID"].ToString().Trim() != "7" && rHeader["PAYER_ID"].ToString().Trim() != "8" && rHeader["PAYER_ID"].ToString().Trim() != "A" && rHeader["PAYER_ID"].ToString().Trim() != "I" && rHeader["PAYER_ID"].ToString().Trim() != "G" && rHeader["PAYER_ID"].ToString().Trim() != "U" || rHeader["PAYER_ID"].ToString().Trim() == "")
                {
                    // PAYER_ID must trim to exactly one of the six codes. A blank value fails the
                    // first test anyway, so the extra blank test changes nothing.
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isErr = true;
                }
                //Validation for Payer ID(Reg. No)
                if (rHeader["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isErr = true;
                }
                //Validation for Authorised Name
                if (rHeader["AUTHORISED_PERSON"].ToString().Trim() == "" || rHeader["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    // Substring(0, 1) runs only when the trimmed name is not empty, so it never
                    // sees an empty string. It catches a leading space that the Trim test alone
                    // would hide.
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isErr = true;
                }
                //Validation for Employer Name
                if (rHeader["COMPANYNAME"].ToString().Trim() == "" || rHeader["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isErr = true;

                }
                //Validation for Payer ID(Reg. No)
                if (rHeader["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isErr = true;
                }
                //Validation for Telephone Number
                if (rHeader["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    isErr = true;
                }
                //Validation for Email-Address
                if (rHeader["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    isErr = true;
                }
            }
            // Any header fault ends the run here, after all header rows are checked, so the detail
            // query never runs.
            if (isErr)
            {
                return false;
            }


            // Fills DbConn.dbDataSet with the "dt_APPENDIX8A" table. If the call fails, the run ends.
            bResult = irasL.GetAppendixParameter(ref DbConn, false, comItem, ref sSQLExec);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            // Each row is one employee. EMP_NO is the key used in every detail error message.
            DataTable dtAppendix = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
            // These four text columns are checked for allowed characters before they go into the
            // fixed-width name and address fields.
            var fieldNames = new List<string> { "EMP_NAME", "ADDR1", "ADDR2", "ADDR3" };

            foreach (DataRow rAppendix in dtAppendix.Rows)
            {
                foreach (string fieldname in fieldNames)
                {
                    // CheckValidChars returns a message, or an empty string when the value passes.
                    // Only a non-empty message is logged, under the IR8A module with field
                    // reference "0".
                    string CheckValidChar = CheckValidChars(fieldname, rAppendix[fieldname].ToString());
                    if (!string.IsNullOrEmpty(CheckValidChar))
                    {
                        ErrorLog(ErrorModule.IR8A, CheckValidChar, rAppendix["EMP_NO"].ToString(), "0");
                        isErr = true;
                    }
                }

                // At least one of NRIC/FIN, work permit or passport must be present. Otherwise the
                // detail record would have no ID to write in columns 2 to 14.
                if (rAppendix["NEW_IC"].ToString().Trim() == "" && rAppendix["EMP_PASS_AC_NO"].ToString().Trim() == "" && rAppendix["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", rAppendix["EMP_NO"].ToString(), "2 and 3");

                    isErr = true;
                }
                // With no NEW_IC, the passport and the work permit are checked on their own. When
                // NEW_IC is present, only its format is checked, and any passport or work permit
                // is ignored.
                if (rAppendix["NEW_IC"].ToString().Trim() == "")
                {
                    bool isValid = false;

                    if (rAppendix["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // A passport with a blank occupation is not checked. With an occupation,
                        // it is accepted only when the text contains DIRECTOR or SEAMAN.
                        // String.Contains is case-sensitive, so "director" in lower case is logged
                        // as an error.
                        if (rAppendix["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!rAppendix["OCCUPATION"].ToString().Trim().Contains("DIRECTOR"))
                            {
                                isValid = true;
                            }
                            if (isValid)
                            {
                                isValid = false;
                                if (!rAppendix["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                                {
                                    isValid = true;
                                }
                            }
                            if (isValid)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", rAppendix["EMP_NO"].ToString(), "2 and 3");
                                isErr = true;
                            }
                        }
                    }
                    // The work permit is checked whether or not a passport is also present. The
                    // record writer later prefers the work permit over the passport.
                    if (rAppendix["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool isvalid_WP = irasE.ValidateWp(rAppendix["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!isvalid_WP)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", rAppendix["EMP_NO"].ToString(), "3");
                            isErr = true;
                        }
                    }
                }
                else
                {
                    // ValidateNRIC decides the NRIC/FIN format. Its error message names the
                    // S/T/F/G prefixes.
                    bool isvalid_NRIC = irasE.ValidateNRIC(rAppendix["NEW_IC"].ToString().Trim());
                    if (!isvalid_NRIC)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", rAppendix["EMP_NO"].ToString(), "3");
                        isErr = true;
                    }
                }

                if (Convert.ToDouble(rAppendix["AV_RENT_EMPLOYER"]) > 0 || Convert.ToDouble(rAppendix["FURNITURE_RENT"]) > 0)
                {
                    if (rAppendix["ADDR1"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", rAppendix["EMP_NO"].ToString(), "5a");
                        isErr = true;
                    }
                    // The short-circuit keeps Convert.ToDateTime off a blank value. A start date
                    // earlier than 1900-01-01 is treated the same as a blank one.
                    if (rAppendix["OCCP_FROM"].ToString().Trim() == string.Empty || Convert.ToDateTime(rAppendix["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01"))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", rAppendix["EMP_NO"].ToString(), "5B");
                        isErr = true;
                    }
                }
                if (!string.IsNullOrEmpty(rAppendix["OCCP_FROM"].ToString()))
                {
                    // Both occupation dates must fall in item.sYear. With sYear "2015", an
                    // OCCP_FROM in 2014 logs a 5B error.
                    if (Convert.ToDateTime(rAppendix["OCCP_FROM"]).Year != Convert.ToInt16(item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", rAppendix["EMP_NO"].ToString(), "5B");
                        isErr = true;
                    }
                }
                if (!string.IsNullOrEmpty(rAppendix["OCCP_TO"].ToString()))
                {
                    if (Convert.ToDateTime(rAppendix["OCCP_TO"]).Year != Convert.ToInt16(item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", rAppendix["EMP_NO"].ToString(), "5B");
                        isErr = true;
                    }
                }
                // The order check runs only when both dates are present. An equal From and To
                // passes.
                if (!string.IsNullOrEmpty(rAppendix["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(rAppendix["OCCP_TO"].ToString()))
                {
                    if (Convert.ToDateTime(rAppendix["OCCP_FROM"]) > Convert.ToDateTime(rAppendix["OCCP_TO"]))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", rAppendix["EMP_NO"].ToString(), "5B");
                        isErr = true;
                    }
                }
                // The day count is capped at 366 so that a leap year still fits. Convert.ToInt16
                // throws on text that is not numeric.
                if (!string.IsNullOrEmpty(rAppendix["NO_OF_DAY"].ToString()))
                {
                    if (Convert.ToInt16(rAppendix["NO_OF_DAY"]) > 366)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", rAppendix["EMP_NO"].ToString(), "5B");
                        isErr = true;
                    }
                }

            }
            // Detail faults from all rows are logged before this return, so nothing is written
            // unless every row passed.
            if (isErr)
            {
                return false;
            }
            // The batch indicator comes from the dropdown, and "J" is written as "A". Any other
            // selected value is written unchanged at position 220.
            string bValue = ddlBatchIndi.SelectedValue;
            if (bValue == "J")
                bValue = "A";

            // Header records have type "0" at position 1. Each SpaceFill call gets a start and end
            // column, and the calls run in rising column order with no gaps up to 700.
            foreach (DataRow rHeader in dtHeader.Rows)
            {
                coreHeader.Append(irasE.SpaceFill(1, 1, "0"));
                coreHeader.Append(irasE.SpaceFill(2, 2, rHeader["COMPANY_TYPE"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(3, 6, rHeader["YEAR"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(7, 7, rHeader["PAYER_ID"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(8, 19, rHeader["REGISTRATIONNUMBER"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(20, 49, rHeader["AUTHORISED_PERSON"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(50, 79, rHeader["DESIGNATION"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(80, 139, rHeader["COMPANYNAME"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(140, 159, rHeader["PHONENUMBER"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(160, 219, rHeader["EMAIL_ADDR"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(220, 220, bValue));
                // Positions 221 to 228 hold today's date, which GetDateTimeString converts from
                // the short date text.
                coreHeader.Append(irasE.SpaceFill(221, 228, irasE.GetDateTimeString(DateTime.Now.ToShortDateString())));
                coreHeader.Append(irasE.SpaceFill(229, 258, ""));
                coreHeader.Append(irasE.SpaceFill(259, 268, "A8A"));
                coreHeader.Append(irasE.SpaceFill(269, 700, ""));
                // For the API format, the four characters backslash, r, backslash, n are appended
                // instead of a real carriage return and line feed, so the text carries escaped
                // line breaks. Other formats get a real CR LF.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    coreHeader.Append("\\r\\n");
                else
                    coreHeader.Append("\r\n");
            }



            // Detail records have type "1". They are written in the row order of dt_APPENDIX8A and
            // follow the header text in the same builder.
            foreach (DataRow rAppendix in dtAppendix.Rows)
            {
                double sumPerkTotal = 0;
                coreHeader.Append(irasE.SpaceFill(1, 1, "1"));
                // This test does not trim, unlike the validation pass. GetIDType derives the ID
                // type code from the NRIC/FIN value itself.
                if (rAppendix["NEW_IC"].ToString() != string.Empty)
                {
                    coreHeader.Append(irasE.SpaceFill(2, 2, irasE.GetIDType(rAppendix["NEW_IC"].ToString().Trim())));
                    coreHeader.Append(irasE.SpaceFill(3, 14, rAppendix["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    // This branch runs only when NEW_IC is empty. Whether a work permit number
                    // is present decides whether the passport or the work permit number is written.
                    if (rAppendix["EMP_PASS_AC_NO"].ToString().Trim() == "")
                    {
                        coreHeader.Append(irasE.SpaceFill(2, 2, "6"));
                        coreHeader.Append(irasE.SpaceFill(3, 14, rAppendix["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        coreHeader.Append(irasE.SpaceFill(2, 2, "4"));
                        coreHeader.Append(irasE.SpaceFill(3, 14, rAppendix["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }
                coreHeader.Append(irasE.SpaceFill(15, 94, rAppendix["EMP_NAME"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(95, 124, rAppendix["ADDR1"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(125, 154, rAppendix["ADDR2"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(155, 184, rAppendix["ADDR3"].ToString().Trim()));
                coreHeader.Append(irasE.SpaceFill(185, 192, irasE.GetDateTimeString(rAppendix["OCCP_FROM"].ToString())));
                coreHeader.Append(irasE.SpaceFill(193, 200, irasE.GetDateTimeString(rAppendix["OCCP_TO"].ToString())));
                coreHeader.Append(irasE.ZeroFill(201, 203, rAppendix["NO_OF_DAY"].ToString().Trim(), true));
                coreHeader.Append(irasE.ZeroFill(204, 205, rAppendix["NO_OF_EMP_SHARE"].ToString().Trim(), true));
                // The furniture indicator decides which amounts make up the total written at
                // positions 234 to 242. "N" is written as a blank at position 215, and any other
                // value is written as it is.
                string sFurniture_Indi = rAppendix["FURNITURE_INDICATOR"].ToString().Trim();
                coreHeader.Append(irasE.ZeroFill(206, 214, rAppendix["AV_RENT_EMPLOYER"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.SpaceFill(215, 215, sFurniture_Indi == "N" ? "" : sFurniture_Indi));
                coreHeader.Append(irasE.ZeroFill(216, 224, rAppendix["FURNITURE_VALUE"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(225, 233, rAppendix["FURNITURE_RENT"].ToString().Trim(), 2, true, false));
                // With indicator "N", the total is the furniture rent alone, for example 18000
                // gives 18000. Otherwise it is the annual value plus the furniture value, for
                // example 12000 + 600 gives 12600.
                if (sFurniture_Indi == "N")
                {
                    sumPerkTotal = Convert.ToDouble(rAppendix["FURNITURE_RENT"]);
                }
                else
                {
                    sumPerkTotal = Convert.ToDouble(rAppendix["AV_RENT_EMPLOYER"]) + Convert.ToDouble(rAppendix["FURNITURE_VALUE"]);
                }

                coreHeader.Append(irasE.ZeroFill(234, 242, sumPerkTotal.ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(243, 251, rAppendix["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(252, 260, rAppendix["RESIDENCE_VALUE"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(261, 269, rAppendix["G"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(270, 278, rAppendix["H"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(279, 287, rAppendix["I"].ToString().Trim(), 2, true, false));
                sumPerkTotal = 0;
                // The variable is reused. Positions 288 to 296 hold the sum of columns G, H and I,
                // for example 100 + 200 + 50 gives 350. That value is sent to ZeroFill with four
                // arguments instead of five.
                sumPerkTotal = Convert.ToDouble(rAppendix["G"]) + Convert.ToDouble(rAppendix["H"]) + Convert.ToDouble(rAppendix["I"]);
                coreHeader.Append(irasE.ZeroFill(288, 296, (sumPerkTotal).ToString().Trim(), 2, true));
                coreHeader.Append(irasE.ZeroFill(297, 305, rAppendix["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(306, 314, rAppendix["HOTEL_AMT"].ToString().Trim(), 2, true, false));

                // The hotel value written at positions 315 to 323 is the accommodation value less
                // the amount in HOTEL_AMT, and it never goes below zero. A negative difference is
                // kept in hotelShortfall for the AG field.
                sumPerkTotal = Convert.ToDouble(rAppendix["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(rAppendix["HOTEL_AMT"]);
                double hotelShortfall = 0;
                if (sumPerkTotal < 0)
                {
                    hotelShortfall = sumPerkTotal;
                    sumPerkTotal = 0;
                }
                coreHeader.Append(irasE.ZeroFill(315, 323, sumPerkTotal.ToString().Trim(), 2, true, false));

                coreHeader.Append(irasE.ZeroFill(324, 332, rAppendix["COST_OF_HOME"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(333, 334, rAppendix["HOME_PASSAGE_SELF"].ToString().Trim(), true));
                coreHeader.Append(irasE.ZeroFill(335, 336, rAppendix["HOME_PASSAGE_WIFE"].ToString().Trim(), true));
                coreHeader.Append(irasE.ZeroFill(337, 338, rAppendix["HOME_PASSAGE_CHILD"].ToString().Trim(), true));
                // Position 339 is one reserved space, which keeps the following amounts at their
                // fixed columns.
                coreHeader.Append(irasE.SpaceFill(339, 339, " "));//reserved;
                coreHeader.Append(irasE.ZeroFill(340, 348, rAppendix["INTEREST_PAYMENT"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(349, 357, rAppendix["LIFE_INSURANCE"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(358, 366, rAppendix["FREE_HOLIDAY"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(367, 375, rAppendix["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(376, 384, rAppendix["NON_MONETORY_AWARD"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(385, 393, rAppendix["CLUD_FEE"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(394, 402, rAppendix["ASSET_GAIN"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(403, 411, rAppendix["VEHICLE_COST"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(412, 420, rAppendix["CAR_BENEFIT1"].ToString().Trim(), 2, true, false));
                coreHeader.Append(irasE.ZeroFill(421, 429, rAppendix["OTHER_BENEFIT1"].ToString().Trim(), 2, true, false));
                // A shortfall raises AG by its size, because subtracting a negative number adds
                // it. For example, accommodation 3000 with HOTEL_AMT 3500 writes 0 at positions
                // 315 to 323, and AG 1000 is written as 1500.
                if (hotelShortfall < 0)
                {
                    sumPerkTotal = Convert.ToDouble(rAppendix["AG"]) - hotelShortfall;
                    coreHeader.Append(irasE.ZeroFill(430, 438, sumPerkTotal.ToString().Trim(), 2, true, false));
                }
                else
                    coreHeader.Append(irasE.ZeroFill(430, 438, rAppendix["AG"].ToString().Trim(), 2, true, false));
                // Positions 439 to 700 are blank, so the detail record ends at the same column as
                // the header.
                coreHeader.Append(irasE.SpaceFill(439, 650, ""));
                coreHeader.Append(irasE.SpaceFill(651, 700, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    coreHeader.Append("\\r\\n");
                else
                    coreHeader.Append("\r\n");

                // For the API format, each employee also gets a row in dtIrasDataEmpNo. ID takes
                // NEW_IC, so it is blank for employees written with a passport or work permit.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow DataIn = dtIrasDataEmpNo.NewRow();
                    DataIn["EMPCODE"] = rAppendix["EMP_NO"].ToString().Trim();
                    DataIn["ID"] = rAppendix["NEW_IC"].ToString().Trim();
                    DataIn["DOCUMENTID"] = "A8A";
                    // ACTIVE is "T" when the joined text of PayrollSession.XQuery and
                    // EMSGlobal.UserQuery() is not empty, and "F" otherwise.
                    if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                        DataIn["ACTIVE"] = "T";
                    else
                        DataIn["ACTIVE"] = "F";
                    dtIrasDataEmpNo.Rows.Add(DataIn);
                }

            }
            // The builder already holds header text at this point. It is kept, and its file name
            // from txtAppendix8A added to the page lists, only when there is at least one employee
            // row.
            if (dtAppendix != null && dtAppendix.Rows.Count > 0)
            {
                sbList.Add(coreHeader);
                fileNameLsit.Add(txtAppendix8A.Text);
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // The API table gets the whole text as one row, with NAME "A" and TOTAL set to
                    // the number of employee records.
                    DataRow DRow = dtIrasData.NewRow();
                    DRow["DATA"] = coreHeader.ToString();
                    DRow["NAME"] = "A";
                    DRow["TOTAL"] = dtAppendix.Rows.Count;
                    dtIrasData.Rows.Add(DRow);
                }

            }
            else
            {
                // With no employee rows, the header-only text is thrown away and nothing is added
                // to sbList or fileNameLsit.
                coreHeader.Clear();
            }
            // The employee count is stored in Session as text, "0" when there were no rows, and
            // the method returns true even in that case.
            Session["total_a8a"] = dtAppendix.Rows.Count.ToString();
            return true;
        }
    }
}
