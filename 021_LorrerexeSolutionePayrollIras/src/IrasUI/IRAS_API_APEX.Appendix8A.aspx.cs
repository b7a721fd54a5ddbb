/*
 * Builds the Appendix 8A submission text for one company and year as fixed-width records.
 * GetAppendix2015 first loads the header rows and checks them against allowed codes and blank
 * rules, logging each failure through ErrorLog. It returns false if any header check failed.
 * Otherwise it loads the detail table dt_APPENDIX8A and checks each employee row the same way.
 * Only when both passes are clean does it write a header record followed by one detail record per
 * employee, then hand the text to the page's sbList and fileNameLsit, and in the EINCOMETAXAPI
 * format also to the two DataTables the caller passes in.
 */
#region Directives

using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;


#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when a validation pass fails or the parameter load fails, and true
        /// otherwise, including when there are no detail rows. dtIrasData and dtIrasDataEmpNo
        /// default to null and are written only when sFormat is EINCOMETAXAPI, so callers using
        /// that format must pass both tables with the columns used near the end of the method.
        /// </summary>
        private bool GetAppendix2015(CommonClass comItem, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {

            // Sets the employee selection fields on item from the page's Api_A8A_All and Api_A8A
            // values before any load below runs.
            item.sEmployeeList = Api_A8A_All;
            item.sEmp2 = Api_A8A_All;
            item.sEmpAll_SP = Api_A8A;


            // A fresh DataSet is assigned before the loads, so the later lookup of dt_APPENDIX8A
            // reads tables filled during this call rather than ones left from an earlier call.
            DbConn.dbDataSet = new DataSet();

            IRAS_REPORT objIRAS = new IRAS_REPORT();
            IRAS_eSubmission objIRAS_Submit = new IRAS_eSubmission();

            string sParameter = string.Empty;
            bool bValidate = false;
            // Collects validation failures: every failed check logs and sets this flag, and it is
            // tested only after the header loop and after the detail loop, so all problems found
            // in one pass are reported before the method returns false.
            bool bBenefitInKind = false;


            DataTable dtHeader = new DataTable();
            // dtHeader is filled through ref; a failed load shows DbConn.ErrMsg and closes the
            // connection.
            bResult = objIRAS.GeteSubmissionHeader(ref DbConn, false, comItem, ref dtHeader);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }


            StringBuilder sb = new StringBuilder();
            // Every check in this loop runs even after an earlier one has failed, so one row can
            // log several errors.
            foreach (DataRow drHdr in dtHeader.Rows)
            {

                //Validate Source
                if (drHdr["COMPANY_TYPE"].ToString().Trim() != "1" && drHdr["COMPANY_TYPE"].ToString().Trim() != "4" && drHdr["COMPANY_TYPE"].ToString().Trim() != "5" && drHdr["COMPANY_TYPE"].ToString().Trim() != "6" && drHdr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bBenefitInKind = true;
                }

                //Validate Year
                if (Convert.ToInt16(drHdr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    // Only years later than next year are rejected: with the server clock in year
                    // Y, Y+1 passes and Y+2 fails, and no lower bound is tested. YEAR must convert
                    // to a 16-bit integer or Convert.ToInt16 throws.
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bBenefitInKind = true;
                }

                //Validate Organization ID Type
                if (drHdr["PAYER_ID"].ToString().Trim() != "7" && drHdr["PAYER_ID"].ToString().Trim() != "8" && drHdr["PAYER_ID"].ToString().Trim() != "A" && drHdr["PAYER_ID"].ToString().Trim() != "I" && drHdr["PAYER_ID"].ToString().Trim() != "G" && drHdr["PAYER_ID"].ToString().Trim() != "U" || drHdr["PAYER_ID"].ToString().Trim() == "")
                {
                    // Logged when the trimmed PAYER_ID is none of 7, 8, A, I, G or U, which covers
                    // a blank value.
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bBenefitInKind = true;
                }

                //Validate Registration No
                if (drHdr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bBenefitInKind = true;
                }

                //Validate Authorised Person
                if (drHdr["AUTHORISED_PERSON"].ToString().Trim() == "" || drHdr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    // Because || short-circuits, Substring(0, 1) runs only when the trimmed value
                    // is non-blank, so it never sees an empty string; it catches a value such as "
                    // ABC" that trims to non-blank but starts with a space.
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bBenefitInKind = true;
                }

                //Validate Company
                if (drHdr["COMPANYNAME"].ToString().Trim() == "" || drHdr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bBenefitInKind = true;
                }

                //Validate Registration No
                if (drHdr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bBenefitInKind = true;
                }

                //Validate Phone No
                if (drHdr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    bBenefitInKind = true;
                }

                //Validate Report Email
                if (drHdr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    bBenefitInKind = true;
                }
            }

            // Detail validation is skipped when any header check failed, so header errors are
            // reported on their own.
            if (bBenefitInKind) return false;

            // Loads the detail data into DbConn.dbDataSet; unlike the header load, a failure here
            // returns false straight away.
            bResult = objIRAS.GetAppendixParameter(ref DbConn, false, comItem, ref sParameter);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            // The detail rows are taken from the data set by table name, not through a ref
            // argument.
            DataTable dtData = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

            //List of Fields to check for valid chrs
            List<string> ls = new List<string> { "EMP_NAME", "ADDR1", "ADDR2", "ADDR3" };
            // Each employee row goes through every check below; failures are logged against EMP_NO
            // and the loop keeps going.
            foreach (DataRow dr in dtData.Rows)
            {
                foreach (string s in ls)
                {
                    // A null or empty result means the value passed; any other text is the message
                    // that gets logged.
                    string sErrMsg = base.CheckValidChars(s, dr[s].ToString());
                    if (!string.IsNullOrEmpty(sErrMsg))
                    {
                        ErrorLog(ErrorModule.IR8A, sErrMsg, dr["EMP_NO"].ToString(), "0");
                        bBenefitInKind = true;
                    }
                }

                //Validate ID No for value 3 and 4
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    // At least one of NRIC, work permit number or passport number must be present.
                    ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                    bBenefitInKind = true;
                }

                //Validate ID Type 4 for Non-resident
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    // With no NRIC and a passport number, the row is rejected unless OCCUPATION
                    // contains DIRECTOR or SEAMAN. A blank occupation skips the test. For example,
                    // OCCUPATION "MANAGER" sets bValid true, it stays true after the SEAMAN test,
                    // and the error is logged.
                    bool bValid = false;
                    if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR")) bValid = true;
                            if (bValid)
                            {
                                bValid = false;
                                if (!dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN")) bValid = true;
                            }
                            if (bValid)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                bBenefitInKind = true;
                            }
                        }
                    }
                    // Runs whatever the passport branch decided, so a row with both a passport and
                    // a work permit number gets both checks.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool bWpIndi = objIRAS_Submit.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!bWpIndi)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            bBenefitInKind = true;
                        }
                    }
                }
                else
                {
                    // With an NRIC present, passport and work permit numbers are not checked at
                    // all.
                    bool bValidNRIC = objIRAS_Submit.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!bValidNRIC)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        bBenefitInKind = true;
                    }
                }

                if (Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) > 0 || Convert.ToDouble(dr["FURNITURE_RENT"]) > 0)
                {
                    if (dr["ADDR1"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "5a");
                        bBenefitInKind = true;
                    }

                    // Because || short-circuits, the date conversion runs only on a non-blank
                    // value, and any date before 1900-01-01 is treated as blank.
                    if (dr["OCCP_FROM"].ToString().Trim() == string.Empty || Convert.ToDateTime(dr["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01"))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "5B");
                        bBenefitInKind = true;
                    }
                }

                // Compared with item.sYear. OCCP_FROM and OCCP_TO must each fall in that year
                // whenever present, whether or not any rent is set.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()))
                {
                    //Validate Occp From Year is = HDR Year
                    if (!(Convert.ToDateTime(dr["OCCP_FROM"]).Year == Convert.ToInt16(item.sYear)))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B");
                        bBenefitInKind = true;
                    }
                }

                if (!string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {
                    //Validate Occp To Year is = HDR Year
                    if (!(Convert.ToDateTime(dr["OCCP_TO"]).Year == Convert.ToInt16(item.sYear)))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B");
                        bBenefitInKind = true;
                    }
                }

                // Equal from and to dates pass.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {
                    if (Convert.ToDateTime(dr["OCCP_FROM"]) > Convert.ToDateTime(dr["OCCP_TO"]))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "5B");
                        bBenefitInKind = true;
                    }
                }

                // 366 passes and 367 fails; Convert.ToInt16 throws on non-numeric text or values
                // above 32767.
                if (!string.IsNullOrEmpty(dr["NO_OF_DAY"].ToString()))
                {
                    //Validate No of Days
                    if (Convert.ToInt16(dr["NO_OF_DAY"]) > 366)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", dr["EMP_NO"].ToString(), "5B");
                        bBenefitInKind = true;
                    }
                }
            }

            // No text is built if any employee row failed.
            if (bBenefitInKind) return false;

            // Batch indicator J is written as A; any other selected value is written unchanged.
            string sBatchIndi = ddlBatchIndi.SelectedValue;
            if (sBatchIndi == "J") sBatchIndi = "A";

            //Fill Header
            foreach (DataRow dr in dtHeader.Rows)
            {
                // Header record, record type 0. The start and end arguments run contiguously from
                // 1 to 700 in call order, so appends must stay in this order and a new field has
                // to take its positions from a filler range.
                sb.Append(objIRAS_Submit.SpaceFill(1, 1, "0"));
                sb.Append(objIRAS_Submit.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(7, 7, dr["PAYER_ID"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(8, 19, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(20, 49, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(50, 79, dr["DESIGNATION"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(80, 139, dr["COMPANYNAME"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(140, 159, dr["PHONENUMBER"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(160, 219, dr["EMAIL_ADDR"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(220, 220, sBatchIndi));
                // The creation date is today's date passed through ToShortDateString, which
                // follows the server culture's short date pattern, before GetDateTimeString
                // converts it.
                sb.Append(objIRAS_Submit.SpaceFill(221, 228, objIRAS_Submit.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sb.Append(objIRAS_Submit.SpaceFill(229, 258, ""));
                sb.Append(objIRAS_Submit.SpaceFill(259, 268, "A8A"));
                sb.Append(objIRAS_Submit.SpaceFill(269, 700, ""));
                // In the EINCOMETAXAPI format the break is written as the four literal characters
                // backslash, r, backslash, n rather than a carriage return and line feed, so the
                // records are not split into real lines.
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append("\\r\\n"); else sb.Append("\r\n");
            }

            foreach (DataRow dr in dtData.Rows)
            {
                double dTotal = 0;
                // Detail record, record type 1, laid out from column 1 to 700 like the header.
                sb.Append(objIRAS_Submit.SpaceFill(1, 1, "1"));
                if (dr["NEW_IC"].ToString() != string.Empty)
                {
                    // The ID type comes from GetIDType applied to the NRIC value.
                    sb.Append(objIRAS_Submit.SpaceFill(2, 2, objIRAS_Submit.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    sb.Append(objIRAS_Submit.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    // Reached only when NEW_IC is empty. A passport number decides between
                    // passport type "6" and work permit type "4".
                    if (dr["PASSPORT_NO"].ToString().Trim() != string.Empty)
                    {
                        sb.Append(objIRAS_Submit.SpaceFill(2, 2, "6"));
                        sb.Append(objIRAS_Submit.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        // Chosen even if EMP_PASS_AC_NO is blank, but the earlier check ensures
                        // that a row with neither NRIC nor passport has a work permit number.
                        sb.Append(objIRAS_Submit.SpaceFill(2, 2, "4"));
                        sb.Append(objIRAS_Submit.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }

                sb.Append(objIRAS_Submit.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(95, 124, dr["ADDR1"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(125, 154, dr["ADDR2"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(155, 184, dr["ADDR3"].ToString().Trim()));
                sb.Append(objIRAS_Submit.SpaceFill(185, 192, objIRAS_Submit.GetDateTimeString(dr["OCCP_FROM"].ToString())));
                sb.Append(objIRAS_Submit.SpaceFill(193, 200, objIRAS_Submit.GetDateTimeString(dr["OCCP_TO"].ToString())));
                // Whole-number counts such as days, sharing employees and passages use this
                // four-argument ZeroFill; money amounts use the form that also takes 2 and
                // bValidate.
                sb.Append(objIRAS_Submit.ZeroFill(201, 203, dr["NO_OF_DAY"].ToString().Trim(), true));
                sb.Append(objIRAS_Submit.ZeroFill(204, 205, dr["NO_OF_EMP_SHARE"].ToString().Trim(), true));

                // Indicator N is written as blank in column 215 and also changes how the
                // accommodation total below is computed.
                string sFurnIndi = dr["FURNITURE_INDICATOR"].ToString().Trim();
                //Check Furniture Indi
                sb.Append(objIRAS_Submit.ZeroFill(206, 214, dr["AV_RENT_EMPLOYER"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.SpaceFill(215, 215, sFurnIndi == "N" ? "" : sFurnIndi));
                sb.Append(objIRAS_Submit.ZeroFill(216, 224, dr["FURNITURE_VALUE"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(225, 233, dr["FURNITURE_RENT"].ToString().Trim(), 2, true, bValidate));

                // With indicator N the total is FURNITURE_RENT alone; with any other indicator it
                // is AV_RENT_EMPLOYER plus FURNITURE_VALUE. For example, 12000 and 3000 give
                // 15000.
                if (sFurnIndi == "N")
                {
                    dTotal = Convert.ToDouble(dr["FURNITURE_RENT"]);
                }
                else
                {
                    dTotal = (Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) + Convert.ToDouble(dr["FURNITURE_VALUE"]));
                }
                // dTotal.ToString() formats with the current culture, like the other numeric
                // column values written here.
                sb.Append(objIRAS_Submit.ZeroFill(234, 242, dTotal.ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(243, 251, dr["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(252, 260, dr["RESIDENCE_VALUE"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(261, 269, dr["G"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(270, 278, dr["H"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(279, 287, dr["I"].ToString().Trim(), 2, true, bValidate));
                dTotal = 0;
                dTotal = (Convert.ToDouble(dr["G"]) + Convert.ToDouble(dr["H"]) + Convert.ToDouble(dr["I"]));
                sb.Append(objIRAS_Submit.ZeroFill(288, 296, dTotal.ToString().Trim(), 2, true));
                sb.Append(objIRAS_Submit.ZeroFill(297, 305, dr["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(306, 314, dr["HOTEL_AMT"].ToString().Trim(), 2, true, bValidate));
                // Hotel value minus the amount paid by the employee. A negative result is written
                // as 0 in column 315 and carried into the AG column below.
                dTotal = (Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]));

                double dHotelNegAmt = 0;
                if (dTotal < 0)
                {
                    // Example: HOTEL_ACCOMMODATION 500 and HOTEL_AMT 800 give -300, so column 315
                    // gets 0 and dHotelNegAmt keeps -300.
                    dHotelNegAmt = dTotal;
                    dTotal = 0;
                }

                sb.Append(objIRAS_Submit.ZeroFill(315, 323, dTotal.ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(324, 332, dr["COST_OF_HOME"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(333, 334, dr["HOME_PASSAGE_SELF"].ToString().Trim(), true));
                sb.Append(objIRAS_Submit.ZeroFill(335, 336, dr["HOME_PASSAGE_WIFE"].ToString().Trim(), true));
                sb.Append(objIRAS_Submit.ZeroFill(337, 338, dr["HOME_PASSAGE_CHILD"].ToString().Trim(), true));
                // Column 339 is a single blank.
                sb.Append(objIRAS_Submit.SpaceFill(339, 339, " "));
                sb.Append(objIRAS_Submit.ZeroFill(340, 348, dr["INTEREST_PAYMENT"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(349, 357, dr["LIFE_INSURANCE"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(358, 366, dr["FREE_HOLIDAY"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(367, 375, dr["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(376, 384, dr["NON_MONETORY_AWARD"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(385, 393, dr["CLUD_FEE"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(394, 402, dr["ASSET_GAIN"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(403, 411, dr["VEHICLE_COST"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(412, 420, dr["CAR_BENEFIT1"].ToString().Trim(), 2, true, bValidate));
                sb.Append(objIRAS_Submit.ZeroFill(421, 429, dr["OTHER_BENEFIT1"].ToString().Trim(), 2, true, bValidate));

                // Subtracting the negative carried amount adds its size to AG: with AG 1000 and
                // dHotelNegAmt -300, the value written is 1300.
                if (dHotelNegAmt < 0)
                {
                    dTotal = Convert.ToDouble(dr["AG"]) - dHotelNegAmt;
                    sb.Append(objIRAS_Submit.ZeroFill(430, 438, dTotal.ToString().Trim(), 2, true, bValidate));
                }
                else
                    sb.Append(objIRAS_Submit.ZeroFill(430, 438, dr["AG"].ToString().Trim(), 2, true, bValidate));


                // Columns 439 to 700 are blank filler.
                sb.Append(objIRAS_Submit.SpaceFill(439, 650, ""));
                sb.Append(objIRAS_Submit.SpaceFill(651, 700, ""));
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append("\\r\\n"); else sb.Append("\r\n");

                // Adds one row per employee to dtIrasDataEmpNo. ID takes NEW_IC, so it is blank
                // for passport and work permit employees.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow drNewRow2 = dtIrasDataEmpNo.NewRow();
                    drNewRow2["EMPCODE"] = (dr["EMP_NO"].ToString().Trim());
                    drNewRow2["ID"] = (dr["NEW_IC"].ToString().Trim());
                    drNewRow2["DOCUMENTID"] = ("A8A");
                    // ACTIVE is T when PayrollSession.XQuery joined with EMSGlobal.UserQuery() is
                    // non-empty, and F otherwise.
                    if ((PayrollSession.XQuery + EMSGlobal.UserQuery()) != string.Empty) drNewRow2["ACTIVE"] = ("T"); else drNewRow2["ACTIVE"] = ("F");
                    dtIrasDataEmpNo.Rows.Add(drNewRow2);
                }
            }


            // The text is registered only when there is at least one detail row; with none, the
            // header already in sb is discarded by Clear.
            if (dtData != null && dtData.Rows.Count > 0)
            {
                sbList.Add(sb);
                // sbList and fileNameLsit are appended together, so a builder and its file name
                // share the same index.
                fileNameLsit.Add(txtAppendix8A.Text);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // The whole built text goes into a single DATA row, with TOTAL set to the
                    // number of detail records.
                    DataRow drNewRow = dtIrasData.NewRow();
                    drNewRow["DATA"] = (sb.ToString());
                    drNewRow["NAME"] = ("A");
                    drNewRow["TOTAL"] = (dtData.Rows.Count);
                    dtIrasData.Rows.Add(drNewRow);
                }
            }
            else
            {
                sb.Clear();
            }

            // The detail count is stored in session even when it is zero.
            Session["total_a8a"] = (dtData.Rows.Count.ToString());

            return true;
        }
    }
}
