/*
 * Checks the employer header and the supplementary employee data, then builds a fixed-width text
 * of 1200-character records: one record of type "0" per header row, one of type "1" per employee
 * with a non-zero bonus, and a single trailer of type "2" with totals. GeteSubmissionHeader fills
 * dtHeader, and GetIR8ASUPPParameter fills the named tables in DbConn.dbDataSet. The two tables
 * are joined on EMP_NO. Every validation problem goes to ErrorLog and sets one shared flag, so all
 * problems are logged before the method returns false. On success the buffer goes into the page's
 * sbList, and the row count is stored in Session. In the EINCOMETAXAPI format, rows are also added
 * to the two DataTable parameters.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Returns false if a query fails or any header or employee check fails; in those cases
        /// nothing is added to sbList. When sFormat is EINCOMETAXAPI, both table arguments must be
        /// supplied, because their NewRow is called without a null check.
        /// </summary>
        private bool GetIR8ASupplimentary2015(Lorrerex.eSolution.ePayroll.Adapters.CommonClass item, System.Data.DataTable dtIrasData = null, System.Data.DataTable dtIrasDataEmpNo = null)
        {

            // These selections are set on item before the two queries that receive item below.
            item.sEmployeeList = Api_SUPP_All;
            item.sEmp2 = Api_SUPP_All;
            item.sEmpAll_SP = Api_SUPP;

            // A new DataSet is created so the tables read back by name further down come only from
            // this run's queries.
            DbConn.dbDataSet = new DataSet();

            IRAS_REPORT iras = new IRAS_REPORT();

            IRAS_eSubmission irasVal = new IRAS_eSubmission();
            string MobCode = string.Empty;

            // Every check below sets this flag instead of returning at once, so all errors in a
            // pass are logged together.
            bool Has_Exceed = false;
            // This sign flag is passed unchanged to every ZeroFill call in the detail and trailer
            // records.
            bool isNeg = item.IsNegative;

            DataTable dtHeader = new DataTable();

            // On failure the user is prompted and the error is logged before the connection is
            // closed.
            bResult = iras.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                ErrorLog(ErrorModule.IR8ASUPP, DbConn.ErrMsg);

                CloseDB();

                return false;
            }

            System.Text.StringBuilder sBuf = new System.Text.StringBuilder();


            // Each header row is checked, and a failing row does not stop the loop, so errors in
            // later rows are still logged.
            foreach (DataRow R in dtHeader.Rows)
            {
                // Only the trimmed values 1, 4, 5, 6 and 9 pass, which matches the list in the
                // logged message.
                if (R["COMPANY_TYPE"].ToString().Trim() != "1" && R["COMPANY_TYPE"].ToString().Trim() != "4" && R["COMPANY_TYPE"].ToString().Trim() != "5" &&
                    R["COMPANY_TYPE"].ToString().Trim() != "6" && R["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    Has_Exceed = true;
                }

                // Only the upper bound is checked. If the current year is Y, a YEAR of Y+1 passes
                // and Y+2 fails, and any earlier year passes.
                if (Convert.ToInt16(R["YEAR"]) > (((DateTime.Now.Year))) + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    Has_Exceed = true;
                }

                // Because && binds tighter than ||, this reads as "not one of 7, 8, A, I, G, U" or
                // "blank".
                if (R["PAYER_ID"].ToString().Trim() != "7" && R["PAYER_ID"].ToString().Trim() != "8" && R["PAYER_ID"].ToString().Trim() != "A"
                    && R["PAYER_ID"].ToString().Trim() != "I" && R["PAYER_ID"].ToString().Trim() != "G" && R["PAYER_ID"].ToString().Trim() != "U"
                    || R["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    Has_Exceed = true;
                }

                if (R["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    Has_Exceed = true;
                }

                // The trimmed test runs first, so Substring(0, 1) is reached only when the value
                // has at least one character. A value like " ABC" fails on its leading space.
                if (R["AUTHORISED_PERSON"].ToString().Trim() == "" || R["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    Has_Exceed = true;
                }

                if (R["COMPANYNAME"].ToString().Trim() == "" || R["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    Has_Exceed = true;
                }
            }

            // Header errors stop the method here, before the employee query runs.
            if (Has_Exceed)
            {
                return false;
            }



            // This query fills the dt_IR8E_MAIN_Supp and dt_IR8E_INCOME_Supp tables in
            // DbConn.dbDataSet. On failure the user is only prompted; nothing is written to the
            // error log.
            bResult = iras.GetIR8ASUPPParameter(ref DbConn, false, item);
            if (!bResult)
            {
                Lorrerex.WebUtil.MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);

                CloseDB();

                return false;
            }

            // dtBody holds one row per employee with identity and address columns, and dtBodyAmt
            // holds the amounts; the two are matched on EMP_NO.
            DataTable dtBody = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            DataTable dtBodyAmt = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            string ind = string.Empty;

            foreach (DataRow dr in dtBody.Rows)
            {
                DataRow[] amounts = dtBodyAmt.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                // At least one of NRIC, work permit or passport must be present.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");
                    Has_Exceed = true;
                }

                // Without an NRIC, the work permit is checked first. The passport rule is reached
                // only when the work permit is also blank, the same order the output uses to pick
                // the ID type.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    bool haveExceed = false;

                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool exceed = irasVal.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());

                        if (!exceed)
                        {
                            ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            Has_Exceed = true;
                        }
                    }
                    else if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // For passport holders the flag ends true only when the occupation
                        // contains neither DIRECTOR nor SEAMAN. For example, "CHIEF SEAMAN" sets
                        // the flag on the first test and clears it on the second. A blank
                        // occupation skips the rule.
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                haveExceed = true;
                            }

                            if (haveExceed)
                            {
                                haveExceed = false;
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    haveExceed = true;
                                }
                            }

                            if (haveExceed)
                            {
                                ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                Has_Exceed = true;
                            }
                        }
                    }
                }
                else
                {
                    // When an NRIC is present, only the NRIC format is checked; work permit and
                    // passport values are ignored.
                    bool re = irasVal.ValidateNRIC(dr["NEW_IC"].ToString().Trim());

                    if (!re)
                    {
                        ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        Has_Exceed = true;
                    }

                }

                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    Has_Exceed = true;
                }

                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                    Has_Exceed = true;
                }

                // A trimmed postal value exactly 5 characters long is treated the same as 000000
                // or 999999.
                bool isPostalCode = false;

                if (dr["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (dr["POSTAL"].ToString().Trim().Length == 5)
                        isPostalCode = true;
                }
                // The row is rewritten in place. The type "2" block further down then runs for
                // this row with a country code already filled, and the output loop reads these
                // changed values.
                if ((dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999") || isPostalCode)
                {
                    dr["ADDRESSTYPE"] = "2";            //If Postal Code is '000000', Type should be 'Overseas'
                    dr["IRAS_COUNTRY_CODE"] = "304";    //Default to 'MYS' Malaysia
                    ind = "F";
                    dr["POSTAL"] = "";                  //For Overseas Type, Postal should be reset to BLANK
                }

                // ind is set here as a check goes on, but the output loop works it out again from
                // ADDRESSTYPE for each row.
                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty) //For Prepaid transaction, the system required to indicate 'N'.
                {
                    ind = "N";
                }

                // Local addresses are checked on the POSTAL_CODE column, which must be 6
                // characters and not 000000 or 999999. Block and street are also required.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    ind = "L";

                    if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e");
                        Has_Exceed = true;
                    }
                    else
                    {
                        if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e");
                            Has_Exceed = true;
                        }
                        else
                        {
                            if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e");
                                Has_Exceed = true;
                            }
                        }
                    }

                    if (dr["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a");
                        Has_Exceed = true;
                    }

                    if (dr["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b");
                        Has_Exceed = true;
                    }

                    // These two checks together mean level and unit must both be filled or both be
                    // blank.
                    if (dr["UNIT"].ToString().Trim() != string.Empty && dr["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c");
                        Has_Exceed = true;
                    }

                    if (dr["LEVEL"].ToString().Trim() != string.Empty && dr["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d");
                        Has_Exceed = true;
                    }

                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    ind = "C";

                    if (dr["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
                        Has_Exceed = true;

                        if (dr["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
                            Has_Exceed = true;
                        }
                    }
                    if (dr["ADDRESS2"].ToString().Trim() == "")
                    {
                        dr["ADDRESS3"] = string.Empty;
                    }
                    if (dr["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i");
                        Has_Exceed = true;
                    }
                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i");
                        Has_Exceed = true;
                    }
                }

                // An overseas address needs a country code, and the value 301 is rejected.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    ind = "F";

                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J");
                        Has_Exceed = true;
                    }

                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J");
                        Has_Exceed = true;
                    }
                }

                // The following checks only reject blank values for nationality code, gender, date
                // of birth and the period dates.
                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");
                    Has_Exceed = true;
                }

                if (dr["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
                    Has_Exceed = true;
                }

                if (dr["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
                    Has_Exceed = true;
                }

                if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
                    Has_Exceed = true;
                }

                if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
                    Has_Exceed = true;
                }

                // The order is compared only when both dates are present. Convert.ToDateTime
                // throws if either value cannot be parsed.
                if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
                        Has_Exceed = true;
                    }
                }
            }

            // Any employee error ends the method before the header record is built, so a partial
            // file is never produced.
            if (Has_Exceed)
            {
                return false;
            }

            // The selected batch value goes into position 222 of the header, with "J" written as
            // "A".
            string sn = ddlBatchIndi.SelectedValue;
            if (sn == "J") sn = "A";

            // SpaceFill is called with the 1-based start and end positions of each field. The last
            // field ends at 1200, so every record has the same length.
            foreach (DataRow dr in dtHeader.Rows)
            {
                sBuf.Append(irasVal.SpaceFill(1, 1, "0"));
                sBuf.Append(irasVal.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                // The year written is one less than the header's YEAR value: a YEAR of Y writes
                // Y-1 into positions 3 to 6.
                sBuf.Append(irasVal.SpaceFill(3, 6, ((Convert.ToInt16(dr["YEAR"])) - 1).ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(7, 8, "08"));
                sBuf.Append(irasVal.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                sBuf.Append(irasVal.SpaceFill(222, 222, sn));
                sBuf.Append(irasVal.SpaceFill(223, 230, irasVal.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sBuf.Append(irasVal.SpaceFill(231, 260, ""));
                sBuf.Append(irasVal.SpaceFill(261, 270, "IR8A"));
                sBuf.Append(irasVal.SpaceFill(271, 1200, ""));


                // The API format gets the four characters backslash, r, backslash, n as text.
                // Other formats get a real carriage return and line feed.
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sBuf.Append("\\r\\n"); else sBuf.Append("\r\n");

            }

            //FILTER BONUS = '0' OUT
            DataTable dt_IR8E_MAIN_Supp = DbConn.dbDataSet.Tables["dt_IR8E_MAIN_Supp"];
            // Main rows whose income row has a zero bonus are collected first and removed after
            // the loop, so no detail record is written for them.
            System.Collections.Generic.List<DataRow> BonusZeroRow = new System.Collections.Generic.List<DataRow>();
            if (dtBodyAmt != null && dtBodyAmt.Rows.Count > 0)
            {
                foreach (DataRow dr in dtBodyAmt.Rows)
                {
                    // A blank bonus is stored back as 0 so the conversion below does not throw,
                    // and later reads of the same row also see 0.
                    if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
                    if (Convert.ToDouble(dr["BONUS"]) == 0.00)
                    {
                        DataRow[] emp = dt_IR8E_MAIN_Supp.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (emp.Length > 0)
                        {
                            for (int i = 0; i < emp.Length; i++)
                            {
                                BonusZeroRow.Add(emp[i]);
                            }
                        }
                    }
                }
                if (BonusZeroRow.Count > 0)
                {
                    foreach (DataRow R in BonusZeroRow)
                    {
                        // dt_IR8E_MAIN_Supp and dtBody are the same DataTable object, so this
                        // removal also lowers the count written in the trailer and in Session.
                        dt_IR8E_MAIN_Supp.Rows.Remove(R);
                    }
                }
            }

            // This reads the same table object again; the blank bonuses replaced above are still 0
            // here.
            dtBodyAmt = DbConn.dbDataSet.Tables["dt_IR8E_INCOME_Supp"];

            DataRow[] amount = null;

            // DET and DETBO both add up each employee's bonus rounded to whole units; they feed
            // the two trailer totals.
            decimal DET = 0;
            decimal DETBO = 0;

            foreach (DataRow dr in dt_IR8E_MAIN_Supp.Rows)
            {
                // An employee with no income row is skipped, and no detail record is written for
                // them.
                amount = dtBodyAmt.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                if (amount == null || amount.Length == 0)
                {
                    continue;
                }

                // Only the first matching income row is used for this employee's amounts.
                if (amount[0]["BONUS"].ToString().Trim() == string.Empty) amount[0]["BONUS"] = 0;
                decimal bon = 0;
                bon = Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.RoundNumber((decimal)Convert.ToDecimal(amount[0]["BONUS"]), 0);

                sBuf.Append(irasVal.SpaceFill(1, 1, "1"));

                // The ID type follows the validation order: an NRIC gets its type from GetIDType.
                // Otherwise, a passport with no work permit writes "6", and any other case writes
                // the work permit with type "4".
                if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    sBuf.Append(irasVal.SpaceFill(2, 2, irasVal.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    sBuf.Append(irasVal.SpaceFill(3, 14, (dr["NEW_IC"].ToString().Trim())));
                }
                else
                {
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && dr["PASSPORT_NO"].ToString().Trim() != string.Empty)
                    {
                        sBuf.Append(irasVal.SpaceFill(2, 2, "6"));
                        sBuf.Append(irasVal.SpaceFill(3, 14, (dr["PASSPORT_NO"].ToString().Trim())));
                    }
                    else
                    {
                        sBuf.Append(irasVal.SpaceFill(2, 2, "4"));                      //Work Permit
                        sBuf.Append(irasVal.SpaceFill(3, 14, (dr["EMP_PASS_AC_NO"].ToString().Trim())));
                    }
                }



                // ind is worked out again from the row's current address type, which may have been
                // changed to "2" during validation.
                string stype = dr["ADDRESSTYPE"].ToString().Trim();

                if (stype == "1") ind = "L";
                if (stype == "6") ind = "C";
                if (stype == "2") ind = "F";
                if (stype == string.Empty) ind = "N";

                sBuf.Append(irasVal.SpaceFill(15, 94, (dr["EMP_NAME"].ToString().Trim())));
                sBuf.Append(irasVal.SpaceFill(95, 95, ind));


                // A local address fills positions 96 to 151 from the separate block, street,
                // level, unit and postal columns, then blanks up to 247.
                if (ind == "L")
                {
                    sBuf.Append(irasVal.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                    sBuf.Append(irasVal.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                    sBuf.Append(irasVal.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                    sBuf.Append(irasVal.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                    sBuf.Append(irasVal.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                    sBuf.Append(irasVal.SpaceFill(152, 247, ""));
                }
                else if (ind == "C" || ind == "F")
                {
                    sBuf.Append(irasVal.SpaceFill(96, 151, ""));

                    if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();

                    // The three address lines are joined with spaces and wrapped at 30 characters.
                    // The wrapped text is split on '$' to fill three 30-character fields.
                    string s = dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim();
                    string sNew = Lorrerex.eSolution.ePayroll.Adapters.IRAS_eSubmission.WordWrap(s, 30);
                    string[] strSplit = sNew.Split(new Char[] { '$' });

                    // Two or three pieces fill the fields in order. Any other count, including
                    // more than three, writes only the first piece.
                    if (strSplit.Length == 3)
                    {
                        sBuf.Append(irasVal.SpaceFill(152, 181, (strSplit[0].ToString())));
                        sBuf.Append(irasVal.SpaceFill(182, 211, (strSplit[1].ToString())));
                        sBuf.Append(irasVal.SpaceFill(212, 241, (strSplit[2].ToString().Trim())));
                    }
                    else if (strSplit.Length == 2)
                    {
                        sBuf.Append(irasVal.SpaceFill(152, 181, (strSplit[0].ToString())));
                        sBuf.Append(irasVal.SpaceFill(182, 211, (strSplit[1].ToString())));
                        sBuf.Append(irasVal.SpaceFill(212, 241, (" ")));
                    }
                    else
                    {
                        sBuf.Append(irasVal.SpaceFill(152, 181, (strSplit[0].ToString())));
                        sBuf.Append(irasVal.SpaceFill(182, 211, ("")));
                        sBuf.Append(irasVal.SpaceFill(212, 241, ("")));
                    }

                    // For type C and F the postal value goes into positions 242 to 247, after the
                    // wrapped lines.
                    sBuf.Append(irasVal.SpaceFill(242, 247, (dr["POSTAL"].ToString().Trim())));
                }
                else
                {
                    sBuf.Append(irasVal.SpaceFill(96, 247, ""));
                }



                // The country code is written only for overseas addresses; other types get a blank
                // 3-character field.
                if (ind == "F") sBuf.Append(irasVal.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                else sBuf.Append(irasVal.SpaceFill(248, 250, " "));

                //Nat Code
                sBuf.Append(irasVal.SpaceFill(251, 253, (dr["IRAS_NAL_CODE"].ToString().Trim())));

                //Gender
                sBuf.Append(irasVal.SpaceFill(254, 254, (dr["GENDER"].ToString().Trim())));

                //DOB
                sBuf.Append(irasVal.SpaceFill(255, 262, irasVal.GetDateTimeString(dr["DOB"].ToString().Trim())));

                //Salary
                sBuf.Append(irasVal.ZeroFill(263, 271, (Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.RoundNumber(bon, 0)).ToString(), true, isNeg));

                //FROM DATE
                sBuf.Append(irasVal.SpaceFill(272, 279, irasVal.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));

                //TO DATE
                sBuf.Append(irasVal.SpaceFill(280, 287, irasVal.GetDateTimeString(dr["TODATE"].ToString().Trim())));


                // Most amount fields are written as zero. The bonus appears here at positions 319
                // to 327, as well as in the earlier field at 263 to 271.
                sBuf.Append(irasVal.ZeroFill(288, 292, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(293, 297, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(298, 304, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(305, 309, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(310, 318, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(319, 327, (Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter.RoundNumber(Convert.ToDecimal(amount[0]["BONUS"]), 0).ToString().Trim()), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(328, 336, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(337, 345, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(346, 354, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(355, 363, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(364, 372, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(373, 381, ("0"), true, isNeg));

                // Positions 382 to 395 are fixed indicator and blank fields and do not depend on
                // the employee.
                sBuf.Append(irasVal.SpaceFill(382, 382, ""));
                sBuf.Append(irasVal.SpaceFill(383, 383, ""));
                sBuf.Append(irasVal.SpaceFill(384, 384, "N"));
                sBuf.Append(irasVal.SpaceFill(385, 385, "N"));
                string strBaseal = "N";                                 //BASIC REMUNERATION EMBEDDED WITH OTHER ALLOWANCES
                sBuf.Append(irasVal.SpaceFill(386, 386, strBaseal));
                sBuf.Append(irasVal.SpaceFill(387, 387, "N"));
                sBuf.Append(irasVal.SpaceFill(388, 395, ""));

                // The flag for position 396 is "Y" when the employee was hired before 1969 and
                // terminated in item.sYear. Otherwise it is "N" for batch "A" and blank for other
                // batches. The check after this block also gives batch "A" employees with no
                // termination date an "N".
                string NotChanged = "";
                if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    // The hire date is cut to its date part before the comparison, and the
                    // termination year is compared with item.sYear as a number.
                    if (Convert.ToDateTime(dr["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        NotChanged = "Y";
                    }
                    else
                    {
                        if (item.sBatchIndicator == "A")
                        {
                            NotChanged = "N";
                        }
                        else
                        {
                            NotChanged = "";
                        }
                    }
                }

                if (item.sBatchIndicator == "A" && NotChanged == "")
                {
                    NotChanged = "N";
                }

                sBuf.Append(irasVal.SpaceFill(396, 396, NotChanged));

                // Position 397 is "N" only for batch "A"; other batches leave it blank.
                if (item.sBatchIndicator == "A")
                {
                    sBuf.Append(irasVal.SpaceFill(397, 397, "N"));
                }
                else
                {
                    sBuf.Append(irasVal.SpaceFill(397, 397, ""));
                }

                sBuf.Append(irasVal.SpaceFill(398, 398, "N"));

                sBuf.Append(irasVal.SpaceFill(399, 399, ""));
                sBuf.Append(irasVal.ZeroFill(400, 410, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.SpaceFill(411, 418, ""));

                sBuf.Append(irasVal.SpaceFill(419, 426, ""));
                sBuf.Append(irasVal.SpaceFill(427, 427, ""));
                sBuf.Append(irasVal.ZeroFill(428, 438, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(439, 449, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(450, 460, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(461, 471, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(472, 482, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(483, 493, (""), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(494, 504, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(505, 515, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(516, 526, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(527, 537, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(538, 548, ("0"), 2, true, isNeg));
                sBuf.Append(irasVal.ZeroFill(549, 559, ("0"), true, isNeg));
                sBuf.Append(irasVal.ZeroFill(560, 566, ("0"), true, isNeg));

                // Occupation is written as given, within the 30 characters of positions 567 to
                // 596.
                sBuf.Append(irasVal.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));

                // The hire date is written when the flag above is "Y" or when the hire year equals
                // item.sYear. Otherwise positions 597 to 604 are blank.
                if (NotChanged == "Y")
                {
                    sBuf.Append(irasVal.SpaceFill(597, 604, irasVal.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                }
                else
                {
                    if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        sBuf.Append(irasVal.SpaceFill(597, 604, irasVal.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        sBuf.Append(irasVal.SpaceFill(597, 604, ""));
                    }
                }

                // The termination date follows the same rule, and it is blank when no termination
                // date is recorded.
                if (NotChanged == "Y")
                {
                    sBuf.Append(irasVal.SpaceFill(605, 612, irasVal.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                    {
                        if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            sBuf.Append(irasVal.SpaceFill(605, 612, irasVal.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            sBuf.Append(irasVal.SpaceFill(605, 612, ""));
                        }
                    }
                    else
                    {
                        sBuf.Append(irasVal.SpaceFill(605, 612, ""));
                    }
                }

                // With a non-zero bonus and no approval date, or an approval year of 1900 or
                // earlier, 31 December of the year before item.sYear is written instead. For
                // example, an sYear of Y gives Y-1, 12, 31.
                if (Convert.ToDouble(amount[0]["BONUS"]) == 0.00)
                {
                    sBuf.Append(irasVal.SpaceFill(613, 620, ""));
                }
                else
                {
                    if (amount[0]["BONUS_APPROVAL"].ToString() == string.Empty || !(Convert.ToDateTime(amount[0]["BONUS_APPROVAL"]).Year > 1900))
                    {
                        sBuf.Append(irasVal.SpaceFill(613, 620, irasVal.GetDateTimeString(Convert.ToDateTime((Convert.ToInt16(item.sYear) - 1).ToString() + "-12-31").ToShortDateString())));
                    }
                    else
                    {
                        sBuf.Append(irasVal.SpaceFill(613, 620, irasVal.GetDateTimeString(amount[0]["BONUS_APPROVAL"].ToString().Trim())));
                    }
                }

                sBuf.Append(irasVal.SpaceFill(621, 628, ""));
                sBuf.Append(irasVal.SpaceFill(629, 688, ""));

                // The dropdown value "0" writes the fixed text. Any other choice writes the
                // selected item's display text.
                if (ddlNameofCpf.SelectedValue == "0")
                {
                    sBuf.Append(irasVal.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                }
                else
                {
                    sBuf.Append(irasVal.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                }

                sBuf.Append(irasVal.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));

                sBuf.Append(irasVal.SpaceFill(750, 1200, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI") sBuf.Append("\\r\\n"); else sBuf.Append("\r\n");



                // In API format each written employee gets a tracking row tagged "SUPP". ACTIVE is
                // "T" when the two joined query strings are not empty.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow row = dtIrasDataEmpNo.NewRow();
                    row["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                    row["ID"] = dr["NEW_IC"].ToString().Trim();
                    row["DOCUMENTID"] = "SUPP";
                    if (eSolution.ePayroll.Adapters.PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                        row["ACTIVE"] = "T"; else row["ACTIVE"] = "F";
                    dtIrasDataEmpNo.Rows.Add(row);
                }

                // Both totals get the same rounded bonus for each written employee.
                DET = DET + CommonAdapter.RoundNumber(bon, 0);
                DETBO = DETBO + CommonAdapter.RoundNumber(Convert.ToDecimal(amount[0]["BONUS"]), 0);
            }


            // The count comes from the main table after zero-bonus rows were removed. The totals
            // are already rounded, so Convert.ToInt64 does not cut off any fraction.
            sBuf.Append(irasVal.SpaceFill(1, 1, "2"));
            sBuf.Append(irasVal.SpaceFill(2, 7, dtBody.Rows.Count.ToString()));
            sBuf.Append(irasVal.ZeroFill(8, 19, (Convert.ToInt64(DET)).ToString(), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(20, 31, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(32, 43, (Convert.ToInt64(DETBO)).ToString(), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(44, 55, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(56, 67, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(68, 79, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(80, 91, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(92, 103, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(104, 115, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(116, 127, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(128, 139, ("0"), true, isNeg));
            sBuf.Append(irasVal.ZeroFill(140, 151, ("0"), true, isNeg));
            sBuf.Append(irasVal.SpaceFill(152, 1200, ""));

            // The trailer ends with the same separator rule as the other records.
            if (sFormat.ToUpper() == "EINCOMETAXAPI") sBuf.Append("\\r\\n"); else sBuf.Append("\r\n");



            // Output is kept only when employee rows remain. Otherwise the whole buffer, header
            // record included, is cleared.
            if (dtBody != null && dtBody.Rows.Count > 0)
            {
                sbList.Add(sBuf);
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow row = dtIrasData.NewRow();
                    row["DATA"] = sBuf.ToString();
                    row["NAME"] = "P";
                    row["TOTAL"] = dtBody.Rows.Count;
                    dtIrasData.Rows.Add(row);
                }
            }
            else
            {
                sBuf.Clear();
            }

            // The same post-filter row count is stored in Session for use after this method
            // returns.
            Session["total_8asupp"] = dtBody.Rows.Count.ToString();

            return true;
        }
    }
}
