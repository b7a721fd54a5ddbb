/*
 * Builds the Appendix 8A submission text for the selected company and employees, after first
 * validating the data it is built from. The method loads the submission header and stops with
 * false if any header field fails its checks. It then loads one row per employee, logs every row
 * problem it finds and stops with false if there were any. Only after both passes succeed does it
 * write one header record and one detail record per employee into a StringBuilder. It hands that
 * builder to the shared output lists, adds rows to the API tables when the output format is
 * EINCOMETAXAPI, and stores the employee count in session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        /// <summary>
        /// Its text is added to fileNameLsit as the name of the output only when at least one
        /// employee record was produced.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtAppendix8A;
        /// <summary>
        /// Its selected value is written into the header record, with "J" replaced by "A" first.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlBatchIndi;

        #region Appendix 8A
        /// <summary>
        /// Returns false when header or employee validation fails, and true once the text has been
        /// built, even when it holds no employees. In EINCOMETAXAPI format both tables must be
        /// supplied, because NewRow is called on them without a null check; other formats never
        /// touch them. dtIrasDataEmpNo needs EMPCODE, ID, DOCUMENTID and ACTIVE columns, and
        /// dtIrasData needs DATA, NAME and TOTAL.
        /// </summary>
        private bool GetAppendix2015(CommonClass comItem, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // Sets the employee-selection fields of item from Api_A8A_All and Api_A8A before
            // either query below runs.
            item.sEmployeeList = Api_A8A_All;
            item.sEmp2 = Api_A8A_All;
            item.sEmpAll_SP = Api_A8A;

            // Starts from an empty DataSet, and the dt_APPENDIX8A table read after
            // GetAppendixParameter is taken from this set.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT IRAS = new IRAS_REPORT();
            IRAS_eSubmission eSub = new IRAS_eSubmission();
            string sAppendixFilter = string.Empty;
            Boolean isError = false;
            bool NoSpaces = false;
            DataTable dt_Header = new DataTable();
            // Loads the company header into dt_Header, and the same table later supplies the
            // header record that is written out.
            bResult = IRAS.GeteSubmissionHeader(ref DbConn, false, comItem, ref dt_Header);
            if (!bResult)
            {
                // On failure the error is shown and the database is closed.
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }

            StringBuilder sbAppendix = new StringBuilder();

            // Every header check sets isError instead of returning at once, so all header problems
            // are logged before the single return below.
            foreach (DataRow dr in dt_Header.Rows)
            {
                //Source of Submission
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    // Only the trimmed company types 1, 4, 5, 6 and 9 are accepted.
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isError = true;
                }

                //Year of Submission
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    // Only an upper bound is checked: the current year plus one passes, while the
                    // current year plus two is logged.
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isError = true;
                }

                //Organization ID Type (Type 7, Type 8, A, I, G or U)
                if ((dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U") || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    // The trailing blank test is already covered, because an empty value also
                    // fails every one of the six comparisons.
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isError = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isError = true;
                }

                // The Trim test comes first, so Substring(0, 1) only runs on a non-blank value.
                // That means it cannot throw on an empty string, and it flags a value whose first
                // character is a space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isError = true;
                }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isError = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isError = true;

                }

                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    isError = true;
                }

                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    isError = true;
                }
            }

            // Header errors stop the method before any employee data is queried.
            if (isError)
            {
                return false;
            }

            // Appendix 8A 
            //get part to execute store procedure
            bResult = IRAS.GetAppendixParameter(ref DbConn, false, comItem, ref sAppendixFilter);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                //Close the connection
                base.CloseDB();
            }
            // This table drives both the validation pass and the output pass below, and its row
            // count becomes the TOTAL and the session value.
            DataTable dt_Appendix8A = (DataTable)DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

            //Alphabet Validation for EMP_NAME, ADDR1, ADDR2, ADDR3.
            List<string> lst_ValidationField = new List<string>() { "EMP_NAME", "ADDR1", "ADDR2", "ADDR3" };
            // Every row is checked in full and errors accumulate in isError, so one run logs every
            // faulty employee rather than stopping at the first.
            foreach (DataRow dr in dt_Appendix8A.Rows)
            {
                foreach (string dr_Item in lst_ValidationField)
                {
                    // CheckValidChars returns a message for a bad value and an empty string for a
                    // good one. Each of the four fields is checked separately, so one employee can
                    // log up to four messages here.
                    string sResult = CheckValidChars(dr_Item, dr[dr_Item].ToString());
                    if (!string.IsNullOrEmpty(sResult))
                    {
                        ErrorLog(ErrorModule.IR8A, sResult, dr["EMP_NO"].ToString(), "0");
                        isError = true;
                    }
                }

                //Identification No. (Type 6, Type 4) 
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                    isError = true;
                }
                // When NEW_IC is blank, the passport and the work permit are each checked if
                // present. When NEW_IC is present, only NRIC validation applies and the other two
                // numbers are ignored.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    // isNot ends true only when the occupation contains neither DIRECTOR nor
                    // SEAMAN. For "SHIP SEAMAN" the first test sets it true, it is then reset, and
                    // the SEAMAN test leaves it false, so no error is logged. A blank occupation
                    // skips this check altogether.
                    bool isNot = false;
                    if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR"))
                            {
                                isNot = true;
                            }
                            if (isNot)
                            {
                                isNot = false;
                                if (!dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                                {
                                    isNot = true;
                                }
                            }

                            if (isNot)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                isError = true;
                            }
                        }
                    }
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        //validate working permission format
                        bool bResult = eSub.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());

                        if (!bResult)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            isError = true;
                        }

                    }
                }
                else
                {
                    //validate NRIC/FIN Format
                    bool bResult = eSub.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!bResult)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        isError = true;
                    }
                }

                //Residential address (provided by employees)
                if (Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) > 0 || Convert.ToDouble(dr["FURNITURE_RENT"]) > 0)
                {
                    if (dr["ADDR1"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "5a");
                        isError = true;
                    }

                    // The blank test short-circuits, so Convert.ToDateTime is never given an empty
                    // value. A start date earlier than 1900-01-01 is treated the same as a missing
                    // one.
                    if (dr["OCCP_FROM"].ToString().Trim() == string.Empty || Convert.ToDateTime(dr["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01"))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "5B");
                        isError = true;
                    }


                }

                // Both occupation dates, when present, must fall in the year held in item.sYear;
                // for example, a start date in the previous year is logged even when the end date
                // is correct.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()))
                {

                    if (Convert.ToDateTime(dr["OCCP_FROM"]).Year != Convert.ToInt16(item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B");
                        isError = true;

                    }
                }
                if (!string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {

                    if (Convert.ToDateTime(dr["OCCP_TO"]).Year != Convert.ToInt16(item.sYear))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B");
                        isError = true;

                    }
                }

                // Equal dates pass; only a start date after the end date is logged.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {
                    if (Convert.ToDateTime(dr["OCCP_FROM"]) > Convert.ToDateTime(dr["OCCP_TO"]))
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "5B");
                        isError = true;
                    }
                }
                if (!string.IsNullOrEmpty(dr["NO_OF_DAY"].ToString()))
                {
                    // 366 itself is allowed, so a full leap year passes.
                    if (Convert.ToInt16(dr["NO_OF_DAY"]) > 366)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", dr["EMP_NO"].ToString(), "5B");
                        isError = true;
                    }
                }



            }

            if (isError)
            {
                return false;
            }

            // The batch indicator is read once and reused for every header row.
            string bat = ddlBatchIndi.SelectedValue;
            if (bat == "J") bat = "A";

            // Writes the header records: each begins with "0" and is built from contiguous start
            // and end positions running from 1 to 700, with the fixed text "A8A" near the end.
            foreach (DataRow dr in dt_Header.Rows)
            {
                sbAppendix.Append(eSub.SpaceFill(1, 1, "0"));
                sbAppendix.Append(eSub.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(7, 7, dr["PAYER_ID"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(8, 19, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(20, 49, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(50, 79, dr["DESIGNATION"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(80, 139, dr["COMPANYNAME"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(140, 159, dr["PHONENUMBER"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(160, 219, dr["EMAIL_ADDR"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(220, 220, bat));
                // Today's date, not a value from dt_Header, fills this field.
                sbAppendix.Append(eSub.SpaceFill(221, 228, eSub.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sbAppendix.Append(eSub.SpaceFill(229, 258, ""));
                sbAppendix.Append(eSub.SpaceFill(259, 268, "A8A"));
                sbAppendix.Append(eSub.SpaceFill(269, 700, ""));
                // In EINCOMETAXAPI format the four characters backslash, r, backslash, n are
                // appended instead of a real carriage return and line feed; the same choice is
                // made after each detail record.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sbAppendix.Append("\\r\\n");
                else
                    sbAppendix.Append("\r\n");
            }

            foreach (DataRow dt_Row in dt_Appendix8A.Rows)
            {
                double dValue222to230 = 0;

                // Detail records begin with "1", in contrast to the "0" that starts each header
                // record.
                sbAppendix.Append(eSub.SpaceFill(1, 1, "1"));

                // The written ID prefers NEW_IC, whose type comes from GetIDType. Without it, a
                // passport is written as type 6 before any work permit, which is written as type
                // 4. When both are present, the passport wins.
                if (dt_Row["NEW_IC"].ToString() != string.Empty)
                {
                    sbAppendix.Append(eSub.SpaceFill(2, 2, eSub.GetIDType(dt_Row["NEW_IC"].ToString().Trim())));
                    sbAppendix.Append(eSub.SpaceFill(3, 14, dt_Row["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    // In this branch NEW_IC is blank. A non-blank PASSPORT_NO decides
                    // whether the passport (type 6) or the work permit (type 4) is written.
                    if (dt_Row["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        sbAppendix.Append(eSub.SpaceFill(2, 2, "6"));
                        sbAppendix.Append(eSub.SpaceFill(3, 14, dt_Row["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        sbAppendix.Append(eSub.SpaceFill(2, 2, "4"));
                        sbAppendix.Append(eSub.SpaceFill(3, 14, dt_Row["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }

                sbAppendix.Append(eSub.SpaceFill(15, 94, dt_Row["EMP_NAME"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(95, 124, dt_Row["ADDR1"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(125, 154, dt_Row["ADDR2"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(155, 184, dt_Row["ADDR3"].ToString().Trim()));
                sbAppendix.Append(eSub.SpaceFill(185, 192, eSub.GetDateTimeString(dt_Row["OCCP_FROM"].ToString())));
                sbAppendix.Append(eSub.SpaceFill(193, 200, eSub.GetDateTimeString(dt_Row["OCCP_TO"].ToString())));
                sbAppendix.Append(eSub.ZeroFill(201, 203, dt_Row["NO_OF_DAY"].ToString().Trim(), true));
                sbAppendix.Append(eSub.ZeroFill(204, 205, dt_Row["NO_OF_EMP_SHARE"].ToString().Trim(), true));
                // An indicator of "N" is written as a blank field, and it also switches the
                // formula for the derived amount below.
                string sFU_INDI = dt_Row["FURNITURE_INDICATOR"].ToString().Trim();
                sbAppendix.Append(eSub.ZeroFill(206, 214, dt_Row["AV_RENT_EMPLOYER"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.SpaceFill(215, 215, (sFU_INDI == "N") ? "" : sFU_INDI));
                sbAppendix.Append(eSub.ZeroFill(216, 224, dt_Row["FURNITURE_VALUE"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(225, 233, dt_Row["FURNITURE_RENT"].ToString().Trim(), 2, true, NoSpaces));
                // With indicator "N", the amount written is just FURNITURE_RENT, so 1200 gives
                // 1200. Otherwise it is AV_RENT_EMPLOYER plus FURNITURE_VALUE, so 24000 and 3000
                // give 27000.
                if (sFU_INDI == "N")
                {
                    dValue222to230 = Convert.ToDouble(dt_Row["FURNITURE_RENT"]);
                }
                else
                {
                    dValue222to230 = Convert.ToDouble(dt_Row["AV_RENT_EMPLOYER"]) + Convert.ToDouble(dt_Row["FURNITURE_VALUE"]);
                }
                sbAppendix.Append(eSub.ZeroFill(234, 242, dValue222to230.ToString().Trim(), 2, true, NoSpaces));


                sbAppendix.Append(eSub.ZeroFill(243, 251, dt_Row["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(252, 260, dt_Row["RESIDENCE_VALUE"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(261, 269, dt_Row["G"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(270, 278, dt_Row["H"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(279, 287, dt_Row["I"].ToString().Trim(), 2, true, NoSpaces));

                dValue222to230 = 0;
                // Sums the three amounts already written just above; for example, G=100, H=200 and
                // I=50 give 350.
                dValue222to230 = Convert.ToDouble(dt_Row["G"]) + Convert.ToDouble(dt_Row["H"]) + Convert.ToDouble(dt_Row["I"]);
                sbAppendix.Append(eSub.ZeroFill(288, 296, dValue222to230.ToString().Trim(), 2, true));

                sbAppendix.Append(eSub.ZeroFill(297, 305, dt_Row["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(306, 314, dt_Row["HOTEL_AMT"].ToString().Trim(), 2, true, NoSpaces));

                // The hotel amount written is HOTEL_ACCOMMODATION minus HOTEL_AMT, so 5000 and
                // 1000 give 4000.
                dValue222to230 = Convert.ToDouble(dt_Row["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dt_Row["HOTEL_AMT"]);
                sbAppendix.Append(eSub.ZeroFill(315, 323, dValue222to230.ToString().Trim(), 2, true, NoSpaces));

                sbAppendix.Append(eSub.ZeroFill(324, 332, dt_Row["COST_OF_HOME"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(333, 334, dt_Row["HOME_PASSAGE_SELF"].ToString().Trim(), true));
                sbAppendix.Append(eSub.ZeroFill(335, 336, dt_Row["HOME_PASSAGE_WIFE"].ToString().Trim(), true));
                sbAppendix.Append(eSub.ZeroFill(337, 338, dt_Row["HOME_PASSAGE_CHILD"].ToString().Trim(), true));
                sbAppendix.Append(eSub.SpaceFill(339, 339, " "));
                sbAppendix.Append(eSub.ZeroFill(340, 348, dt_Row["INTEREST_PAYMENT"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(349, 357, dt_Row["LIFE_INSURANCE"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(358, 366, dt_Row["FREE_HOLIDAY"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(367, 375, dt_Row["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(376, 384, dt_Row["NON_MONETORY_AWARD"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(385, 393, dt_Row["CLUD_FEE"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(394, 402, dt_Row["ASSET_GAIN"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(403, 411, dt_Row["VEHICLE_COST"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(412, 420, dt_Row["CAR_BENEFIT1"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(421, 429, dt_Row["OTHER_BENEFIT1"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.ZeroFill(430, 438, dt_Row["AG"].ToString().Trim(), 2, true, NoSpaces));
                sbAppendix.Append(eSub.SpaceFill(439, 650, "")); // blank
                sbAppendix.Append(eSub.SpaceFill(651, 700, ""));
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sbAppendix.Append("\\r\\n");
                else
                    sbAppendix.Append("\r\n");

                // One tracking row per employee, marked with DOCUMENTID "A8A". Its ID comes from
                // NEW_IC alone, so it is blank for an employee identified by passport or work
                // permit.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow drIrasData = dtIrasDataEmpNo.NewRow();
                    drIrasData["EMPCODE"] = dt_Row["EMP_NO"].ToString().Trim();
                    drIrasData["ID"] = dt_Row["NEW_IC"].ToString().Trim();
                    drIrasData["DOCUMENTID"] = "A8A";
                    // ACTIVE is "T" when the concatenation of PayrollSession.XQuery and
                    // EMSGlobal.UserQuery() is non-empty, and "F" otherwise.
                    if ((PayrollSession.XQuery + EMSGlobal.UserQuery()) != string.Empty)
                        drIrasData["ACTIVE"] = "T";
                    else
                        drIrasData["ACTIVE"] = "F";
                    dtIrasDataEmpNo.Rows.Add(drIrasData);
                }
            }

            // The builder and file name are published only when employees exist. With no rows, the
            // header text already appended is discarded by Clear, and the API table gets no DATA
            // row.
            if (dt_Appendix8A != null && dt_Appendix8A.Rows.Count > 0)
            {
                sbList.Add(sbAppendix);
                fileNameLsit.Add(txtAppendix8A.Text);
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow drIrasData = dtIrasData.NewRow();
                    drIrasData["DATA"] = sbAppendix.ToString();
                    // The API data row is labelled "A", and TOTAL is the number of employee
                    // records in its DATA text.
                    drIrasData["NAME"] = "A";
                    drIrasData["TOTAL"] = dt_Appendix8A.Rows.Count;
                    dtIrasData.Rows.Add(drIrasData);
                }

            }
            else
            {
                sbAppendix.Clear();
            }
            // Stored as text, so it is "0" when no employees were found.
            Session["total_a8a"] = dt_Appendix8A.Rows.Count.ToString();
            return true;
        }
        #endregion
    }
}
