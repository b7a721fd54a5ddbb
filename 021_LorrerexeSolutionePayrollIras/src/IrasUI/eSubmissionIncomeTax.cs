/*
 * Checks a payer header and the detail rows of the dt_APPENDIX8A table, then builds the Appendix
 * 8A fixed-width submission text from them. GetAppendix2015 loads the header rows through
 * IRAS_REPORT and checks them, then checks every detail row. Each failure goes to ErrorLog, and
 * the method returns false before any text is written. When both passes succeed, it writes one
 * record type "0" line per header row and one record type "1" line per detail row, each filled out
 * to column 700 and ended with CRLF. The text is then added to sbList with the txtAppendix8A file
 * name, and the row count is stored in Session.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI {
    public partial class eSubmissionIncomeTax : EPayrollBasePage {
         
        /// <summary>
        /// Returns false if the header query fails or any check fails. Returns true once the text
        /// is built, even when there are no detail rows. Needs the dt_APPENDIX8A table to be loaded
        /// into DbConn.dbDataSet, and item.sYear must convert to a short.
        /// </summary>
        private bool GetAppendix2015(CommonClass comItem, DataTable dtIrasData = null,
            DataTable dtIrasDataEmpNo = null) {
            // oIras runs the header query. eSub supplies the ID checks (ValidateWp, ValidateNRIC,
            // GetIDType) and the column formatters SpaceFill and ZeroFill that build every field.
            IRAS_REPORT oIras = new IRAS_REPORT();
            IRAS_eSubmission eSub = new IRAS_eSubmission();
            string sErrMsg = string.Empty;

            // bDataErr is set by each failing check and is never cleared inside a pass. Every
            // check on every row therefore still runs and is logged, so one run reports all
            // problems, not just the first.
            bool bDataErr = false, bReadOnly = false;
            DataTable dtHeader = new DataTable();
            // When the header query fails, the error is shown, the connection closed and the
            // method returns false.
            bResult = oIras.GeteSubmissionHeader(ref DbConn, false, comItem, ref dtHeader);
            if (!bResult) {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }



            StringBuilder sbPayer = new StringBuilder();
            foreach (DataRow dr in dtHeader.Rows) {
                // Blank or any value other than 1, 4, 5, 6 or 9 is logged against header field 2.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "4" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "5" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "6" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "9") {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other",
                        "HEADER", "2");
                    bDataErr = true;
                }

                // This is only an upper bound. A year two or more beyond the current year fails,
                // and any earlier year passes this check. Convert.ToInt16 needs a numeric YEAR.
                if (Convert.ToInt16(dr["YEAR"]) > (DateTime.Now.Year + 1)) {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Year can be 2 back years, 1 current and 1 advance year", "HEADER",
                        "3");
                    bDataErr = true;
                }

                // This fires when PAYER_ID is blank or outside the listed codes.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" &&
                    dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" &&
                    dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" ||
                    dr["PAYER_ID"].ToString().Trim() == "") {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bDataErr = true;
                }

                // A value made only of spaces trims to empty, so it is caught here as blank.
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "") {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Company registration number cannot be blank and must not have preceding spaces(s)",
                        "HEADER",
                        "5");
                    bDataErr = true;
                }

                // The Trim test comes first so that an empty value short-circuits before
                // Substring(0, 1), which would throw on an empty string. The second test catches
                // text that starts with a space, such as " ABC".
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" ||
                    dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ") {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bDataErr = true;
                }

                // Same two-part rule as the authorised person, logged as header field 8.
                if (dr["COMPANYNAME"].ToString().Trim() == "" ||
                    dr["COMPANYNAME"].ToString().Substring(0, 1) == " ") {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bDataErr = true;
                }
            }

            // Header errors stop the method here, so detail rows are checked only after the header
            // passes.
            if (bDataErr)
                return false;

            // Detail rows are read by table name from DbConn's dataset. Both the checks and the
            // record writer loop over this table.
            DataTable dtData = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

            // Each column named here goes through CheckValidChars. A non-empty message means a
            // failure and is logged under ErrorModule.IR8A with field "0".
            List<string> arrCheckChars = new List<string> {
                "EMP_NAME", "ADDR1", "ADDR2", "ADDR3"
            };



            foreach (DataRow dr in dtData.Rows) {
                foreach (string sb1 in arrCheckChars) {
                    string sMsg = CheckValidChars(sb1, dr[sb1].ToString());
                    if (!string.IsNullOrEmpty(sMsg)) {
                        ErrorLog(ErrorModule.IR8A, sMsg, dr["EMP_NO"].ToString(), "0");
                        bDataErr = true;
                    }
                }

                // At least one of the three ID columns must be filled in.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" &&
                    dr["PASSPORT_NO"].ToString().Trim() == "") {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(),
                        "2 and 3");
                    bDataErr = true;
                }

                // NRIC takes priority, then work permit, then passport. The detail record uses the
                // same order when it picks the ID type and number.
                if (dr["NEW_IC"].ToString().Trim() == "") {
                    bool bValid = false;
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "") {
                        bool bVal = eSub.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());

                        if (!bVal) {
                            ErrorLog(ErrorModule.APPENDIX8A,
                                "Invalid Work Permit format. Format must be  [N NNNNNNNC]",
                                dr["EMP_NO"].ToString(), "3");
                            bDataErr = true;
                        }
                    } else if (dr["PASSPORT_NO"].ToString().Trim() != "") {
                        // A passport row with a blank occupation is not checked further. bValid
                        // ends true only when the upper-cased occupation contains neither DIRECTOR
                        // nor SEAMAN. For example, "MARINE SEAMAN" is cleared by the second test
                        // and not logged, while "MANAGER" is logged.
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty) {
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")) {
                                bValid = true;
                            }

                            if (bValid) {
                                bValid = false;
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")) {
                                    bValid = true;
                                }
                            }

                            if (bValid) {
                                ErrorLog(ErrorModule.APPENDIX8A,
                                    "ID Type (Passport - 6) for non-resident director and seaman only.",
                                    dr["EMP_NO"].ToString(),
                                    "2 and 3");
                                bDataErr = true;
                            }
                        }
                    }
                } else {
                    bool bVal = eSub.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!bVal) {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G",
                            dr["EMP_NO"].ToString(), "3");
                        bDataErr = true;
                    }
                }

                // Either rent amount above zero makes the premises address and the occupation
                // start date required.
                if (Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) > 0 || Convert.ToDouble(dr["FURNITURE_RENT"]) > 0) {

                    if (dr["ADDR1"].ToString().Trim() == string.Empty) {
                        ErrorLog(ErrorModule.APPENDIX8A,
                            "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(),
                            "5a");
                        bDataErr = true;
                    }

                    // A blank OCCP_FROM short-circuits before Convert.ToDateTime. A date earlier
                    // than 1900-01-01 is also rejected.
                    if (dr["OCCP_FROM"].ToString().Trim() == string.Empty || 
                        Convert.ToDateTime(dr["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01")) {
                        ErrorLog(ErrorModule.APPENDIX8A,
                            "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(),
                            "5B");
                        bDataErr = true;
                    }
                }

                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString())) {
                    // The year checks on OCCP_FROM and OCCP_TO run whether or not rent is present,
                    // and compare against item.sYear.
                    if (Convert.ToDateTime(dr["OCCP_FROM"]).Year != Convert.ToInt16(item.sYear)) {
                        ErrorLog(ErrorModule.APPENDIX8A,
                            "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B");
                        bDataErr = true;
                    }
                }


                if (!string.IsNullOrEmpty(dr["OCCP_TO"].ToString())) {
                    if (Convert.ToDateTime(dr["OCCP_TO"]).Year != Convert.ToInt16(item.sYear)) {
                        ErrorLog(ErrorModule.APPENDIX8A,
                            "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B");
                        bDataErr = true;
                    }
                }

                // Runs only when both dates are present. Equal dates pass.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(dr["OCCP_TO"].ToString())) {
                    if (Convert.ToDateTime(dr["OCCP_FROM"]) > Convert.ToDateTime(dr["OCCP_TO"])) {
                        ErrorLog(ErrorModule.APPENDIX8A,
                            "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "5B");
                        bDataErr = true;
                    }
                }

                if (!string.IsNullOrEmpty(dr["NO_OF_DAY"].ToString())) {
                    // 366 is allowed and 367 is logged. An empty NO_OF_DAY skips the check.
                    if (Convert.ToInt16(dr["NO_OF_DAY"]) > 366) {
                        ErrorLog(ErrorModule.APPENDIX8A,
                        "No of days must not be > 366.", dr["EMP_NO"].ToString(), "5B");
                        bDataErr = true;
                    }
                }
            }

            // No text is built if any detail row failed.
            if (bDataErr)
                return false;

            

            // The selected batch indicator goes into header column 220, with "J" sent as "A".
            string sBatchIndi = ddlBatchIndi.SelectedValue;
            if (sBatchIndi == "J")
                sBatchIndi = "A";

            const bool bReplaceZero = false;
            StringBuilder s = new StringBuilder();

            // Each header row becomes one record. SpaceFill and ZeroFill take inclusive start and
            // end columns that match the widths in the field comments. For example, RegNo runs
            // from 8 to 19, which is 12 columns.
            foreach (DataRow dr in dtHeader.Rows) {
                //*** [RecordType 1A:1]
                s.Append(eSub.SpaceFill(1, 1, "0"));

                //*** [CompanyType 1A:2]
                s.Append(eSub.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));

                //*** [YearBasis 4A:3]
                s.Append(eSub.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));

                //*** [Payerid 1A:7]
                s.Append(eSub.SpaceFill(7, 7, dr["PAYER_ID"].ToString().Trim()));

                //*** [RegNo 12A:8]
                s.Append(eSub.SpaceFill(8, 19, dr["REGISTRATIONNUMBER"].ToString().Trim()));

                //*** [AuthorisedPerson 30A:20]
                s.Append(eSub.SpaceFill(20, 49, dr["AUTHORISED_PERSON"].ToString().Trim()));

                //*** [Designation 30A:50]
                s.Append(eSub.SpaceFill(50, 79, dr["DESIGNATION"].ToString().Trim()));

                //*** [PayerName 60A:80]
                s.Append(eSub.SpaceFill(80, 139, dr["COMPANYNAME"].ToString().Trim()));

                //*** [Telephone 20A:140]
                s.Append(eSub.SpaceFill(140, 159, dr["PHONENUMBER"].ToString().Trim()));

                //*** [Email 60A:160]
                s.Append(eSub.SpaceFill(160, 219, dr["EMAIL_ADDR"].ToString().Trim()));

                //*** [BatchIndicator 1 A :220]
                s.Append(eSub.SpaceFill(220, 220, sBatchIndi));

                //*** [DateTime 8 A :221]
                s.Append(eSub.SpaceFill(221, 228, eSub.GetDateTimeString(DateTime.Now.ToShortDateString())));

                //*** [file Ref 30A:229]
                s.Append(eSub.SpaceFill(229, 258, ""));

                //*** [Software File type 10A:259]
                s.Append(eSub.SpaceFill(259, 268, "A8A"));
                //*** [Filler 432A:269]
                s.Append(eSub.SpaceFill(269, 700, ""));

                // CRLF separates records and sits outside the 700 numbered columns.
                s.Append("\r\n");
            }

            



            // One type "1" record per detail row. dVal is reused as scratch for each computed
            // amount and restarts at 0 for every row.
            foreach (DataRow dr in dtData.Rows) {
                double dVal = 0;
                //*** [Record Type 1A:1]
                s.Append(eSub.SpaceFill(1, 1, "1"));

                //*** [ID Type | 1 A: 2]
                if (dr["NEW_IC"].ToString().Trim() != string.Empty) {
                    // GetIDType derives the ID type code from the NRIC value itself. The value
                    // fills columns 3 to 14.
                    s.Append(eSub.SpaceFill(2, 2, eSub.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    s.Append(eSub.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                } else {
                    // NEW_IC is blank here. Whether a work permit number is present decides
                    // whether the passport or the work permit number is written.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() == "") {
                        // The passport is written with type "6" only when there is no work permit
                        // number. If both are present, the work permit is written with type "4",
                        // matching the validation order.
                        s.Append(eSub.SpaceFill(2, 2, "6"));
                        s.Append(eSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                    } else {
                        s.Append(eSub.SpaceFill(2, 2, "4"));
                        s.Append(eSub.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));    
                    }
                }


                //*** [OwnerName 80A: 15]
                s.Append(eSub.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));

                //*** [PremiseLine1 30A: 95]
                s.Append(eSub.SpaceFill(95, 124, dr["ADDR1"].ToString().Trim()));

                //*** [PremiseLine2 30A: 125]
                s.Append(eSub.SpaceFill(125, 154, dr["ADDR2"].ToString().Trim()));

                //*** [PremiseLine3 30A: 155]
                s.Append(eSub.SpaceFill(155, 184, dr["ADDR3"].ToString().Trim()));

                //*** [Occupation of Date From (8):185]
                s.Append(eSub.SpaceFill(185, 192, eSub.GetDateTimeString(dr["OCCP_FROM"].ToString())));

                //*** [Occupation of Date To (8):193]
                s.Append(eSub.SpaceFill(193, 200, eSub.GetDateTimeString(dr["OCCP_TO"].ToString())));

                //*** [No of Day (3 N):201]
                s.Append(eSub.ZeroFill(201, 203, dr["NO_OF_DAY"].ToString().Trim(), true));


                //*** [No of Share (2 N):204]
                s.Append(eSub.ZeroFill(204, 205, dr["NO_OF_EMP_SHARE"].ToString().Trim(), true));

                // Read once because it sets both the indicator in column 215 and the way the total
                // rent is computed.
                string sFurniture = dr["FURNITURE_INDICATOR"].ToString().Trim();
                //*** [Rent 9 N 2 dec:206]
                s.Append(eSub.ZeroFill(206, 214, dr["AV_RENT_EMPLOYER"].ToString().Trim(), 2, true, bReplaceZero));

                
                // An indicator of "N" is written as a blank column. Any other value is written as
                // it is.
                s.Append(eSub.SpaceFill(215, 215, sFurniture=="N" ? "" : sFurniture));

                //*** [FURNITURE_VALUE 9 N 2 dec:216]
                s.Append(eSub.ZeroFill(216, 224, dr["FURNITURE_VALUE"].ToString().Trim(), 2, true, bReplaceZero));

                //*** [FURNITURE_RENT 9 N 2 dec:225]
                s.Append(eSub.ZeroFill(225, 233, dr["FURNITURE_RENT"].ToString().Trim(), 2, true, bReplaceZero));

                // With "N", the total is FURNITURE_RENT alone, so 800 gives 800. Otherwise it is
                // AV_RENT_EMPLOYER plus FURNITURE_VALUE, so 1000 and 200 give 1200.
                if(sFurniture == "N")
                {
                    dVal = Convert.ToDouble(dr["FURNITURE_RENT"]);
                }
                else
                {
                    dVal = Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) + Convert.ToDouble(dr["FURNITURE_VALUE"]);
                }

                //*** TOTAL_RENT 9 N 2 dec:234]
                s.Append(eSub.ZeroFill(234, 242, dVal.ToString().Trim(), 2, true, bReplaceZero));


                //*** [Rent 9 N 2 dec:243]
                s.Append(eSub.ZeroFill(243, 251, dr["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, true, bReplaceZero));

                //*** [value of Perquisite 9 N 2 dec:252]
                s.Append(eSub.ZeroFill(252, 260, dr["RESIDENCE_VALUE"].ToString().Trim(), 2, true, bReplaceZero));

                // These three columns are written as separate fields and then summed for column
                // 288. For example, 100, 50.5 and 0 give 150.5.
                s.Append(eSub.ZeroFill(261, 269, dr["G"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(270, 278, dr["H"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(279, 287, dr["I"].ToString().Trim(), 2, true, bReplaceZero));

                dVal = 0;
                dVal = Convert.ToDouble(dr["G"]) + Convert.ToDouble(dr["H"]) + Convert.ToDouble(dr["I"]);
                //*** [Total (9N) 2 decimal:288]
                s.Append(eSub.ZeroFill(288, 296, dVal.ToString().Trim(), 2, true));


                //* Hotel Accommodation(9N) 2 :297]
                s.Append(eSub.ZeroFill(297, 305, dr["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, true, bReplaceZero));
                //[Employer's reimburse(9N) 2 :306]
                s.Append(eSub.ZeroFill(306, 314, dr["HOTEL_AMT"].ToString().Trim(), 2, true, bReplaceZero));
                //[Employee Actual borne amount(9N)  2:315]
                dVal = Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]);

                // When the employer reimburses more than the hotel cost, the negative difference
                // is kept in dAllowance and the employee-borne amount is written as 0.
                double dAllowance = 0;
                if (dVal < 0) {
                    dAllowance = dVal;
                    dVal = 0;
                }
                // For example, an accommodation of 500 with a reimbursement of 700 gives -200.
                // Column 315 gets 0 and dAllowance holds -200.
                s.Append(eSub.ZeroFill(315, 323, dVal.ToString().Trim(), 2, true, bReplaceZero));
                //[COST_OF_HOME (9N)  2:324]
                s.Append(eSub.ZeroFill(324, 332, dr["COST_OF_HOME"].ToString().Trim(), 2, true, bReplaceZero));
                //[HOME_PASSAGE_SELF (2N):333]
                s.Append(eSub.ZeroFill(333, 334, dr["HOME_PASSAGE_SELF"].ToString().Trim(), true));
                //[HOME_PASSAGE_WIFE (2N):335]
                s.Append(eSub.ZeroFill(335, 336, dr["HOME_PASSAGE_WIFE"].ToString().Trim(), true));
                //[HOME_PASSAGE_CHILD (2N):337]
                s.Append(eSub.ZeroFill(337, 338, dr["HOME_PASSAGE_CHILD"].ToString().Trim(), true));



                // Column 339 is written as a single space.
                s.Append(eSub.SpaceFill(339, 339, " "));


                // Columns 340 to 429 are written in column order, each as a 9-digit amount with 2
                // decimals.
                s.Append(eSub.ZeroFill(340, 348, dr["INTEREST_PAYMENT"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(349, 357, dr["LIFE_INSURANCE"].ToString().Trim(), 2, true, bReplaceZero));
                //[Free holiday passage(9N) 2:358]
                s.Append(eSub.ZeroFill(358, 366, dr["FREE_HOLIDAY"].ToString().Trim(), 2, true, bReplaceZero));
                //[Educational expense(9N)  2:367]
                s.Append(eSub.ZeroFill(367, 375, dr["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, true, bReplaceZero));
                //[Non-Monetary Award(9N)  2:376]
                s.Append(eSub.ZeroFill(376, 384, dr["NON_MONETORY_AWARD"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(385, 393, dr["CLUD_FEE"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(394, 402, dr["ASSET_GAIN"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(403, 411, dr["VEHICLE_COST"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(412, 420, dr["CAR_BENEFIT1"].ToString().Trim(), 2, true, bReplaceZero));
                s.Append(eSub.ZeroFill(421, 429, dr["OTHER_BENEFIT1"].ToString().Trim(), 2, true, bReplaceZero));

                // The excess reimbursement is added to AG by subtracting the negative dAllowance.
                // With AG at 100 and dAllowance at -200, column 430 gets 300.
                if(dAllowance < 0)
                {
                    dVal = Convert.ToDouble(dr["AG"]) - dAllowance;
                    s.Append(eSub.ZeroFill(430, 438, dVal.ToString().Trim(), 2, true, bReplaceZero));
                }
                else
                    s.Append(eSub.ZeroFill(430, 438, dr["AG"].ToString().Trim(), 2, true, bReplaceZero));


                // Columns 439 to 700 are blank fill, so every detail record reaches the same
                // 700-column width as the header.
                s.Append(eSub.SpaceFill(439, 650, ""));

                s.Append(eSub.SpaceFill(651, 700, ""));


                s.Append("\r\n");

            }

            // With no detail rows, the header record already in s is discarded and nothing is
            // added to either list.
            if (dtData != null && dtData.Rows.Count > 0)
            {
                // The text and its file name are added in the same step, so each pair enters
                // sbList and fileNameLsit together.
                sbList.Add(s);
                fileNameLsit.Add(txtAppendix8A.Text);
            }
            else
            {
                s.Clear();
            }
            // The detail row count is stored as a string, and is "0" when the table is empty.
            Session["total_a8a"] = dtData.Rows.Count.ToString();
            return true;
        }

    }
}
