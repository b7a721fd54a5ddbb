/*
 * Checks employer header data and per-employee IR8A data. When every check passes, it builds one
 * text submission from a header record, one detail record per remaining employee and a trailer of
 * column totals. Header rows come from GeteSubmissionHeader, while employee and income rows come
 * from the tables GetIR8AParameter leaves in DbConn.dbDataSet. Employees whose summed income is
 * zero are removed from the main table before any detail is written and are listed in a separate
 * zero-salary text. The finished builder, file names, per-employee summary rows, the optional API
 * rows and the session values are all handed back through shared page members and the caller's
 * tables.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.IRAS;
using System.Text;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Returns false as soon as a validation pass has logged any error, with nothing written to
        /// the caller's builders or tables; otherwise returns true after writing the submission.
        /// dtSummary must be supplied by any caller that reaches the detail loop, because NewRow is
        /// called on it for every employee. dtIrasData and dtIrasDataEmpNo are only touched when
        /// sFormat is EINCOMETAXAPI.
        /// </summary>
        private bool GetIR8A2015(CommonClass item, DataTable dtSummary = null, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The employee selections are copied onto item first, because item is then passed to
            // both adapter calls below.
            item.sEmployeeList = Api_IR8A_All;
            item.sEmp2 = Api_IR8A_All;
            item.sEmpAll_SP = Api_IR8A;

            // A fresh DataSet is assigned before the adapter calls, so the later lookups by table
            // name read only what GetIR8AParameter loads into it during this run.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT adp_iras = new IRAS_REPORT();
            IRAS_eSubmission spc = new IRAS_eSubmission();
            // err collects failures across a whole validation pass, so every bad field is logged
            // before the method gives up rather than stopping at the first one.
            bool err = false;
            // Read once and passed to every ZeroFill call, so the header, detail and trailer
            // amounts all use the same IsNegative setting.
            bool IsNegative = item.IsNegative;

            DataTable dtheader = new DataTable();
            // The header query fills dtheader. On failure the error is shown and the connection
            // closed, but no return happens here, so execution carries on into the header loop
            // with whatever rows dtheader holds.
            bResult = adp_iras.GeteSubmissionHeader(ref DbConn, false, item, ref dtheader);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            // sb is created here but nothing is appended until both validation passes have
            // succeeded, so an early return leaves no partial output behind.
            StringBuilder sb = new StringBuilder();
            // Every header row is checked, and each failed rule calls ErrorLog with the module,
            // message, the "HEADER" key and a field reference, then sets err.
            foreach (DataRow dr in dtheader.Rows)
            {
                //valid company type
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "4" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "5" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "6" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    // COMPANY_TYPE must trim to one of 1, 4, 5, 6 or 9. For example, a value of
                    // "2" fails every inequality and is logged.
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    err = true;
                }
                //year validation
                Int16 iYear = Convert.ToInt16(dr["YEAR"]);
                // Only an upper bound is enforced: a YEAR greater than the current year plus one
                // is rejected, and no lower limit is tested here.
                if (iYear > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    err = true;
                }

                //id type
                if (dr["PAYER_ID"].ToString().Trim() != "7" &&
                    dr["PAYER_ID"].ToString().Trim() != "8" &&
                    dr["PAYER_ID"].ToString().Trim() != "A" &&
                    dr["PAYER_ID"].ToString().Trim() != "I" &&
                    dr["PAYER_ID"].ToString().Trim() != "G" &&
                    dr["PAYER_ID"].ToString().Trim() != "U" &&
                    dr["PAYER_ID"].ToString().Trim() == "")
                {
                    // The last test in the condition requires a blank PAYER_ID, so the whole
                    // condition is true only when PAYER_ID is empty after trimming; any non-blank
                    // value, listed or not, passes.
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    err = true;
                }
                //registration number
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    // Only a value that is blank after trimming is caught here; leading spaces are
                    // not tested for this field.
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    err = true;
                }
                //authorised person
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    // The || short-circuits, so Substring(0, 1) only runs when the trimmed value
                    // is not empty and therefore has at least one character. For example, "  Tan"
                    // trims to "Tan" and passes the first test, but its raw first character is a
                    // space, so it is logged.
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    err = true;
                }
                //Company name
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    err = true;
                }
                //phone
                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    err = true;
                }
                // Email
                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    err = true;
                }
            }
            // Any header failure stops the method before employee data is loaded.
            if (err)
            {
                return false;
            }

            //get data
            TotalCount tc = new TotalCount();
            // Loads the employee tables into DbConn.dbDataSet. A failure is both shown on the page
            // and written to the error log, and unlike the header query it returns false at once.
            bResult = adp_iras.GetIR8AParameter(ref DbConn, false, item, ref tc, ref ZerorizeList);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);

                ErrorLog(ErrorModule.APPENDIX8A, DbConn.ErrMsg, "", "");
                CloseDB();
                return false;
            }
            // dtMain, and later dt_sub and dt_main, all refer to the same dt_IR8E_MAIN table.
            // Values changed on these rows during validation, such as the address fix-up below,
            // are therefore what the detail records later write.
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
            string country = string.Empty;
            DataRow[] dr_income = null;
            // Second validation pass, one main row per employee, with errors keyed by EMP_NO.
            // Every rule below is evaluated for each row so that all problems are logged in one
            // run.
            foreach (DataRow dr in dtMain.Rows)
            {
                // The income checks further down index dr_income[0] directly, so each main row
                // needs at least one matching income row here.
                dr_income = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                // At least one of NEW_IC, EMP_PASS_AC_NO or PASSPORT_NO must be present.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");
                    err = true;
                }
                //passport no. only for non-resident director & seaman
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    // Without NEW_IC, a passport number is accepted only for an occupation
                    // containing DIRECTOR or SEAMAN, compared in upper case. For example, "Marine
                    // Seaman" passes, while "ENGINEER" fails both tests and is logged.
                    bool isErr = false;
                    // The passport rule is skipped entirely when OCCUPATION is blank, even if a
                    // passport number is present.
                    if (dr["PASSPORT_NO"].ToString().Trim() != "" && dr["OCCUPATION"].ToString().Trim() != string.Empty)
                    {

                        if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                        {
                            isErr = true;
                        }
                        if (isErr)
                        {
                            isErr = false;
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                            {
                                isErr = true;
                            }
                        }
                        if (isErr)
                        {
                            ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                            err = true;
                        }
                    }
                    // A work permit number is only format-checked through ValidateWp when it is
                    // present and NEW_IC is blank.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        if (!spc.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                        {
                            ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            err = true;
                        }
                    }

                }
                else
                {
                    // When NEW_IC is present it is the only identifier checked, and the passport
                    // and work permit fields are not examined.
                    if (!(spc.ValidateNRIC(dr["NEW_IC"].ToString().Trim())))
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        err = true;
                    }
                }
                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    err = true;
                }
                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                    err = true;
                }
                bool IsNumeric = false;
                // IsNumeric is set for any five-character POSTAL value, whatever its characters,
                // so "AB123" counts the same as "12345".
                if (dr["POSTAL"].ToString().Trim() != string.Empty && dr["POSTAL"].ToString().Trim().Length == 5)
                {
                    IsNumeric = true;
                }

                // The single | evaluates both sides but gives the same result as ||. A POSTAL of
                // "000000" or "999999", or any five-character value, turns the address into type 2
                // with IRAS_COUNTRY_CODE "304" and clears POSTAL. Because this writes to the
                // shared main row, the overseas checks below and the detail record both see the
                // rewritten values.
                if ((dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999") | IsNumeric)
                {
                    dr["ADDRESSTYPE"] = "2";
                    dr["IRAS_COUNTRY_CODE"] = "304";
                    country = "F";
                    dr["POSTAL"] = "";
                }
                // Both an empty ADDRESSTYPE and "0" count as a missing address.
                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty || dr["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", dr["EMP_NO"].ToString(), "");
                    err = true;
                }
                // For local addresses (type 1), the validation reads POSTAL_CODE, while the detail
                // record later writes POSTAL into the postal field.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    country = "L";

                    // The three postal tests form an else-if chain, so at most one postal error is
                    // logged per employee: blank first, then length other than six, then the two
                    // reserved values.
                    if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e");
                        err = true;
                    }
                    else if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e");
                        err = true;
                    }
                    else if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e");
                        err = true;
                    }

                    // Block and street must both be present for a local address.
                    if (dr["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a");
                        err = true;
                    }

                    if (dr["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b");
                        err = true;
                    }
                    // LEVEL and UNIT must be given together. A unit without a level, or a level
                    // without a unit, each logs its own error.
                    if (dr["UNIT"].ToString().Trim() != string.Empty && dr["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c");
                        err = true;
                    }
                    if (dr["LEVEL"].ToString().Trim() != string.Empty && dr["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d");
                        err = true;
                    }

                }
                // For address type 6, a blank ADDRESS1 is an error, and a non-blank ADDRESS2 under
                // a blank ADDRESS1 is a second error.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    country = "C";
                    if (dr["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
                        err = true;

                        if (dr["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
                            err = true;
                        }
                    }
                    // ADDRESS3 is cleared whenever ADDRESS2 is blank. The change is written to the
                    // main row, so the later wrap step may refill ADDRESS3 from ADDRESS_COUNTRY.
                    if (dr["ADDRESS2"].ToString().Trim() == "")
                        dr["ADDRESS3"] = string.Empty;

                    // Unlike the other POSTAL checks, this test does not trim, so a POSTAL made
                    // only of spaces passes this test.
                    if (dr["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i");
                        err = true;
                    }
                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i");
                        err = true;
                    }
                }
                // For overseas addresses (type 2), the only country code rejected besides blank is
                // "301". The "304" set by the postal fix-up above passes.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    country = "F";
                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J");
                        err = true;
                    }
                    else if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J");
                        err = true;
                    }
                }
                // The logged key joins EMP_NO and NATIONAL_CODE with a hyphen, so the log shows
                // which nationality value had no matching code.
                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");
                    err = true;
                }
                if (dr["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
                    err = true;
                }
                if (dr["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
                    err = true;
                }
                if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
                    err = true;
                }
                if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
                    err = true;
                }
                // The date order is only compared when both dates are present. This avoids calling
                // Convert.ToDateTime on a blank value, which would throw.
                if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
                        err = true;
                    }
                }
                // When the exempt indicator is non-blank and IsExampTrue accepts it, EXEMPT_INCOME
                // must be present and must not parse to zero. Both the blank case and the zero
                // case log the same message.
                if (dr_income[0]["EXEMPT_IND"].ToString().Trim() != string.Empty)
                {
                    if (IsExampTrue(dr_income[0]["EXEMPT_IND"].ToString().Trim()) == true)
                    {
                        if (!string.IsNullOrEmpty(dr_income[0]["EXEMPT_INCOME"].ToString()))
                        {
                            if (Convert.ToDouble(dr_income[0]["EXEMPT_INCOME"].ToString()) == 0)
                            {
                                ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                                err = true;
                            }
                        }
                        else
                        {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                            err = true;
                        }
                    }
                }

                // INCOME_TAX_TAX rules: "P" needs INC_BORNE_ER present; "F" or "H" need
                // INC_BORNE_ER blank or zero; "H" needs INC_BORNE_EE present; "F" or "P" need
                // INC_BORNE_EE blank or zero. Other codes skip all four rules.
                if (dr_income[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (dr_income[0]["INC_BORNE_ER"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", dr["EMP_NO"].ToString(), "21");
                        err = true;
                    }
                }
                if (dr_income[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || dr_income[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(dr_income[0]["INC_BORNE_ER"].ToString()) && Convert.ToDouble(dr_income[0]["INC_BORNE_ER"]) != 0)
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", dr["EMP_NO"].ToString(), "21");
                        err = true;
                    }
                }

                if (dr_income[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (dr_income[0]["INC_BORNE_EE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", dr["EMP_NO"].ToString(), "22");
                        err = true;
                    }
                }
                if (dr_income[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || dr_income[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (!string.IsNullOrEmpty(dr_income[0]["INC_BORNE_EE"].ToString().Trim()))
                    {
                        if (Convert.ToDouble(dr_income[0]["INC_BORNE_EE"]) != 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", dr["EMP_NO"].ToString(), "22");
                            err = true;
                        }
                    }
                }
            }
            // Any employee-level failure returns before the header record is written, so sb stays
            // empty.
            if (err)
            {
                return false;
            }

            // One header record per header row, assembled field by field. The number pairs given
            // to SpaceFill run on without gaps from 1 to 1200 across the calls.
            foreach (DataRow dr in dtheader.Rows)
            {
                sb.Append(spc.SpaceFill(1, 1, "0"));//0 fix
                sb.Append(spc.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sb.Append(spc.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));//YEAR
                sb.Append(spc.SpaceFill(7, 8, "08"));
                sb.Append(spc.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sb.Append(spc.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(spc.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));//name of authorired person
                sb.Append(spc.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));//designatoion of person
                sb.Append(spc.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));//BiZ NAME
                sb.Append(spc.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));//BIZ TEL NO
                sb.Append(spc.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));//email add
                // The batch indicator in the header is read from ddlBatchIndi, while the
                // zero-total and summary logic further down branch on item.sBatchIndicator.
                sb.Append(spc.SpaceFill(222, 222, ddlBatchIndi.SelectedValue));
                // The submission date is built from DateTime.Now.ToShortDateString, so the string
                // handed to GetDateTimeString follows the server's culture date format.
                sb.Append(spc.SpaceFill(223, 230, spc.GetDateTimeString(DateTime.Now.ToShortDateString())));//submission yyyymmdd
                sb.Append(spc.SpaceFill(231, 260, ""));//BLank reserve for corp
                sb.Append(spc.SpaceFill(261, 270, "IR8A"));//appendix code
                sb.Append(spc.SpaceFill(271, 1200, ""));//space end of records
                // In C#, "\\r\\n" is the four characters backslash, r, backslash, n. The API
                // format therefore gets the escape text written into the record, while every other
                // format gets a real CR LF line break. The same choice ends every detail record
                // and the trailer.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    sb.Append("\\r\\n");
                }
                else
                {
                    sb.Append("\r\n");
                }
            }

            // Same table as dtMain. Rows removed through dt_main below also vanish from this table
            // before the detail loop enumerates it.
            DataTable dt_sub = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

            StringBuilder sb_zero = new StringBuilder();
            // The column heading for the zero-salary list is only added when the checkbox is
            // ticked, but the rows in the loop below are appended to sb_zero either way.
            if (chkGeneratePayZero.Checked)
            {
                sb_zero.Append(spc.SpaceFill(0, 10, "SRNO"));
                sb_zero.Append(spc.SpaceFill(15, 30, "EMP NO"));
                sb_zero.Append(spc.SpaceFill(35, 100, "EMP NAME"));
                sb_zero.Append("\r\n");
                sb_zero.Append("----------------------------------------------------------------------\r\n\r\n");
            }

            DataTable dt_main = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            // Main rows to remove are gathered first and taken out only after the income loop has
            // finished.
            System.Collections.Generic.List<System.Data.DataRow> empNos = new System.Collections.Generic.List<DataRow>();
            // dtAppendix may be absent or empty. When it has rows, any employee listed in it skips
            // the zero-total test altogether, so that employee is never removed or listed as
            // zero-salary.
            DataTable dtMSS = DbConn.dbDataSet.Tables["dtAppendix"];
            foreach (DataRow dr in dtIncome.Rows)
            {
                if (dtMSS != null && dtMSS.Rows.Count > 0)
                {
                    DataRow[] drMSS = dtMSS.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (drMSS != null && drMSS.Length > 0)
                    {
                        continue;
                    }
                }
                if (dr["AG"].ToString() == string.Empty)
                {
                    dr["AG"] = 0;
                }
                if (dr["GRATUITY_AMT"].ToString() == string.Empty)
                {
                    dr["GRATUITY_AMT"] = 0;
                }
                if (dr["COMPENSATION_AMT"].ToString() == string.Empty)
                {
                    dr["COMPENSATION_AMT"] = 0;
                }
                if (dr["NOTICEPAY_AMT"].ToString() == string.Empty)
                {
                    dr["NOTICEPAY_AMT"] = 0;
                }
                if (dr["EX_GRATIA_AMT"].ToString() == string.Empty)
                {
                    dr["EX_GRATIA_AMT"] = 0;
                }
                if (dr["OTHERS_AMT"].ToString() == string.Empty)
                {
                    dr["OTHERS_AMT"] = 0;
                }
                if (dr["COMMISSIONAMT"].ToString() == string.Empty)
                {
                    dr["COMMISSIONAMT"] = 0;
                }
                if (dr["EREXCESSVOL"].ToString() == string.Empty)
                {
                    dr["EREXCESSVOL"] = 0;
                }
                if (dr["PENSIONAMT"].ToString() == string.Empty)
                {
                    dr["PENSIONAMT"] = 0;
                }
                if (dr["TRANSAMT"].ToString() == string.Empty)
                {
                    dr["TRANSAMT"] = 0;
                }
                if (dr["ENTERAMT"].ToString() == string.Empty)
                {
                    dr["ENTERAMT"] = 0;
                }
                if (dr["OTHERAMT"].ToString() == string.Empty)
                {
                    dr["OTHERAMT"] = 0;
                }
                if (dr["ACCRUED_2"].ToString() == string.Empty)
                {
                    dr["ACCRUED_2"] = 0;
                }
                if (dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
                {
                    dr["FUND_PAID_EMPLOYER"] = 0;
                }
                if (dr["AG"].ToString() == string.Empty)
                {
                    dr["AG"] = 0;
                }
                if (dr["GROSSWAGE"].ToString() == string.Empty)
                {
                    dr["GROSSWAGE"] = 0;
                }
                if (dr["BONUS"].ToString() == string.Empty)
                {
                    dr["BONUS"] = 0;
                }
                if (dr["DIRECTORFEE"].ToString() == string.Empty)
                {
                    dr["DIRECTORFEE"] = 0;
                }
                if (dr["PROFIT"].ToString() == string.Empty)
                {
                    dr["PROFIT"] = 0;
                }

                if (dr["FUND1"].ToString() == string.Empty)
                {
                    dr["FUND1"] = 0;
                }
                if (dr["FUND2"].ToString() == string.Empty)
                {
                    dr["FUND2"] = 0;
                }
                // The DataRow indexer returns DBNull rather than null for a missing value, so the
                // ToString test is the part that catches blanks here.
                if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty)
                {
                    dr["LIPD"] = 0;
                }
                if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty)
                {
                    dr["EECONTRIBUTE"] = 0;
                }


                //count of taxable income
                double totalTax = Convert.ToDouble(dr["GRATUITY_AMT"])
                                                            + Convert.ToDouble(dr["COMPENSATION_AMT"])
                                                            + Convert.ToDouble(dr["NOTICEPAY_AMT"])
                                                            + Convert.ToDouble(dr["EX_GRATIA_AMT"])
                                                            + Convert.ToDouble(dr["OTHERS_AMT"])
                                                            + Convert.ToDouble(dr["COMMISSIONAMT"])
                                                            + Convert.ToDouble(dr["EREXCESSVOL"])
                                                            + Convert.ToDouble(dr["PENSIONAMT"])
                                                            + Convert.ToDouble(dr["TRANSAMT"])
                                                            + Convert.ToDouble(dr["ENTERAMT"])
                                                            + Convert.ToDouble(dr["OTHERAMT"])
                                                            + Convert.ToDouble(dr["ACCRUED_2"])
                                                            + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"])
                                                            + Convert.ToDouble(dr["AG"])
                                                            + Convert.ToDouble(dr["GROSSWAGE"])
                                                            + Convert.ToDouble(dr["BONUS"])
                                                            + Convert.ToDouble(dr["PROFIT"])
                                                            + Convert.ToDouble(dr["DIRECTORFEE"])
                                                            ;
                // With batch indicator "A", LIPD, EECONTRIBUTE, FUND1 and FUND2 also count toward
                // the total. So an employee whose only income is an EECONTRIBUTE of 500 is kept in
                // batch "A" but counted as zero in any other batch.
                if (item.sBatchIndicator == "A")
                {
                    totalTax = totalTax + Convert.ToDouble(dr["LIPD"]) + Convert.ToDouble(dr["EECONTRIBUTE"]) + Convert.ToDouble(dr["FUND1"]) + Convert.ToDouble(dr["FUND2"]);
                }
                // A zero total increments the shared iZeroCount before the main row is looked up,
                // so the running number in the list reflects every zero-total income row reached,
                // even one without a matching main row.
                if (totalTax == 0)
                {
                    iZeroCount++;
                    // Every main row with this EMP_NO is queued for removal, so duplicate main
                    // rows for one employee are all dropped together.
                    DataRow[] drEMP = dt_main.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (drEMP.Length > 0)
                    {
                        // The list line puts the running count, EMP_NO and EMP_NAME in the same
                        // three slots as the heading written above.
                        sb_zero.Append(spc.SpaceFill(0, 10, iZeroCount.ToString()));
                        sb_zero.Append(spc.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                        sb_zero.Append(spc.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                        sb_zero.Append("\r\n");
                        for (int i = 0; i < drEMP.Length; i++)
                        {
                            empNos.Add(drEMP[i]);
                        }
                    }
                }
            }
            // Removing the rows here shrinks dt_main, and therefore dt_sub. The detail loop then
            // skips these employees, and the trailer count reflects only those that remain.
            if (empNos.Count > 0)
            {
                foreach (DataRow dr in empNos)
                {
                    dt_main.Rows.Remove(dr);
                }
            }

            dr_income = null;
            // Running totals for the trailer, each added once per written detail record. Their
            // names do not all match what they hold: RETIRE_TOT sums amt_NON_RET, NON_RET_TOT sums
            // EXEMPT_INCOME, EXEMP_TOT sums INC_BORNE_ER and EMPER_TOT sums INC_BORNE_EE.
            decimal VARTOT = 0;
            decimal vartot2 = 0;
            decimal VARTOT3 = 0;
            decimal AMT_CSM_TOT = 0;
            decimal RETIRE_TOT = 0;
            decimal NON_RET_TOT = 0;
            decimal EXEMP_TOT = 0;

            decimal EMPER_TOT = 0;

            decimal DONATION_TOTAL = 0;
            decimal CPF_TOTAL = 0;
            decimal LIPD_TOTAL = 0;
            decimal MBF_TOTAL = 0;

            // Detail pass over the remaining main rows. An employee with no income row gets no
            // detail record, no totals and no summary row, although a summary row is still created
            // for it and then discarded.
            foreach (DataRow dr in dt_sub.Rows)
            {
                DataRow drSum = dtSummary.NewRow();
                dr_income = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                if (dr_income != null && dr_income.Length > 0)
                {
                    // A second set of blank-to-zero replacements covers the columns this loop
                    // converts that the zero-total pass did not fill.
                    if (dr_income[0]["FUND1"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["FUND1"] = "0";
                    }
                    if (dr_income[0]["FUND2"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["FUND2"] = "0";
                    }
                    if (dr_income[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["PROFIT_BEFORE_2003"] = 0;
                    }
                    if (dr_income[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["PROFIT_AFTER_2003"] = 0;
                    }
                    if (dr_income[0]["BONUS"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["BONUS"] = 0;
                    }
                    if (dr_income[0]["DIRECTORFEE"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["DIRECTORFEE"] = 0;
                    }
                    if (dr_income[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["LIFE_INSURANCE"] = 0;
                    }
                    if (dr_income[0]["VOLEMPEE"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["VOLEMPEE"] = 0;
                    }
                    if (dr_income[0]["NSP"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["NSP"] = 0;
                    }
                    if (dr_income[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["INC_BORNE_ER"] = 0;
                    }
                    if (dr_income[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["INC_BORNE_EE"] = 0;
                    }
                    if (dr_income[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["OTHER_CPFEE"] = 0;
                    }
                    if (dr_income[0]["OTHER_CPFER"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["OTHER_CPFER"] = 0;
                    }
                    if (dr_income[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["OVERSEA_CONT_EE"] = 0;
                    }
                    if (dr_income[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                    }
                    if (dr_income[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["EXEMPT_INCOME"] = 0;
                    }
                    if (dr_income[0]["PROFIT"].ToString().Trim() == string.Empty)
                    {
                        dr_income[0]["PROFIT"] = 0;
                    }

                    //round off
                    decimal amt_RETIRE;
                    decimal amt_NON_RET;
                    decimal toamt;

                    // amt_RETIRE adds GRATUITY_AMT, NOTICEPAY_AMT, EX_GRATIA_AMT and OTHERS_AMT,
                    // each passed through RoundNumber with 3. COMPENSATION_AMT is not part of it
                    // and is written in its own field.
                    amt_RETIRE = (CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["GRATUITY_AMT"]), 3)
                               + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["NOTICEPAY_AMT"]), 3)
                               + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EX_GRATIA_AMT"]), 3)
                               + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["OTHERS_AMT"]), 3));

                    // amt_NON_RET includes amt_RETIRE together with the other allowance and
                    // benefit amounts, PROFIT and AG. PROFIT and AG carry an inline blank-to-"0"
                    // guard as well.
                    amt_NON_RET = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["COMMISSIONAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["PENSIONAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["TRANSAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["ENTERAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["OTHERAMT"]), 3)
                            + amt_RETIRE
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["ACCRUED_2"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND_PAID_EMPLOYER"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EREXCESSVOL"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["PROFIT"].ToString() != string.Empty ? dr_income[0]["PROFIT"].ToString().Trim() : "0"), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["AG"].ToString() != string.Empty ? dr_income[0]["AG"].ToString().Trim() : "0"), 3);

                    // The combined figure is passed through RoundNumber with 0 once more after
                    // summing. toamt then adds GROSSWAGE, BONUS and DIRECTORFEE, each rounded the
                    // same way, and is rounded again.
                    amt_NON_RET = CommonAdapter.RoundNumber(amt_NON_RET, 0);
                    toamt = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["GROSSWAGE"]), 0)
                               + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["BONUS"]), 0)
                               + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["DIRECTORFEE"]), 0)
                               + amt_NON_RET;
                    toamt = CommonAdapter.RoundNumber(toamt, 0);


                    // isDirector decides which identifier is written and how the S45 indicator is
                    // handled.
                    bool isDirector = false;
                    // Director rules when OCCUPATION contains DIRECTOR: no NEW_IC but a passport
                    // makes a director. A NEW_IC starting with S or T together with IRAS_NAL_CODE
                    // "301" makes a director only when DIRECTORFEE is non-zero. Any non-blank
                    // NEW_IC with a nationality code other than "301" makes a director. For
                    // example, NEW_IC "S1234567A", code "301" and a zero fee gives false.
                    if (dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                    {
                        if (dr["NEW_IC"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            isDirector = true;
                        }
                        else
                        {
                            if (dr["NEW_IC"].ToString().Trim() != "" && dr["IRAS_NAL_CODE"].ToString().Trim() == "301"
                            && (dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                            {
                                if (Convert.ToDecimal(dr_income[0]["DIRECTORFEE"]) != 0)
                                {
                                    isDirector = true;
                                }
                            }
                            else if ((dr["NEW_IC"].ToString().Trim() != "" || dr["NEW_IC"].ToString().Trim().StartsWith("S") || dr["NEW_IC"].ToString().Trim().StartsWith("T"))
                            && dr["IRAS_NAL_CODE"].ToString().Trim() != "301")
                            {
                                // The StartsWith tests in this condition add nothing beyond the
                                // non-blank test, because a value that starts with S or T is
                                // already non-blank.
                                isDirector = true;
                            }
                        }
                    }
                    else if (Convert.ToDecimal(dr_income[0]["DIRECTORFEE"]) != 0)
                    {
                        // Outside the DIRECTOR occupation, a non-zero DIRECTORFEE alone is enough.
                        isDirector = true;
                    }

                    // Detail record. The leading "1" here, "0" in the header and "2" in the
                    // trailer distinguish the three record kinds within sb.
                    sb.Append(spc.SpaceFill(1, 1, "1"));//1
                    // Identifier choice: NEW_IC, with its type from GetIDType, whenever it is
                    // present. Otherwise a director gets the passport as type "6" if GetIDType
                    // classes it so, or else falls back to the work permit as type "4". A
                    // non-director without NEW_IC always gets the work permit as type "4".
                    if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                    {
                        sb.Append(spc.SpaceFill(2, 2, spc.GetIDType(dr["NEW_IC"].ToString().Trim())));//2
                        sb.Append(spc.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                    }
                    else if (isDirector)
                    {
                        if (spc.GetIDType(dr["PASSPORT_NO"].ToString().Trim()) == "6")
                        {
                            sb.Append(spc.SpaceFill(2, 2, "6"));
                            sb.Append(spc.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(2, 2, "4"));
                            sb.Append(spc.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                        }
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(2, 2, "4"));
                        sb.Append(spc.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                    }

                    // country is a variable shared across iterations. It is reset here only for
                    // ADDRESSTYPE values "1", "6", "2" and empty, so any other value keeps the
                    // previous employee's letter.
                    string ADDRESSTYPE = dr["ADDRESSTYPE"].ToString().Trim();
                    if (ADDRESSTYPE == "1")
                    {
                        country = "L";
                    }
                    if (ADDRESSTYPE == "6")
                    {
                        country = "C";
                    }
                    if (ADDRESSTYPE == "2")
                    {
                        country = "F";
                    }
                    if (ADDRESSTYPE == string.Empty)
                    {
                        country = "N";
                    }
                    // For country "N", neither address branch below appends anything, so the next
                    // field starts straight after the country letter.
                    sb.Append(spc.SpaceFill(15, 54, dr["EMP_NAME"].ToString().Trim()));
                    sb.Append(spc.SpaceFill(55, 94, ""));
                    sb.Append(spc.SpaceFill(95, 95, country));
                    // Local addresses fill block, street, level, unit and POSTAL, then blanks up
                    // to the shared country-code field.
                    if (country == "L")
                    {
                        sb.Append(spc.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));//6
                        sb.Append(spc.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));//6
                        sb.Append(spc.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));//6
                        sb.Append(spc.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));//6
                        sb.Append(spc.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));//6
                        sb.Append(spc.SpaceFill(152, 247, ""));//REMAINING 96
                    }
                    else if (country == "C" || country == "F")
                    {
                        // Foreign and "C" addresses leave the local slots blank and fill ADDRESS3
                        // from ADDRESS_COUNTRY when it is empty. This write persists on the main
                        // row.
                        sb.Append(spc.SpaceFill(96, 151, ""));
                        if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                        {
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                        // The three address lines are joined with spaces, wrapped at 30 by
                        // WordWrap and split on '$'. The first three pieces fill three 30-column
                        // slots, and any further pieces are not written.
                        string[] LINE2 = IRAS_eSubmission.WordWrap(dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim(), 30).Split('$');
                        // With fewer than three pieces, the unused slots are still written blank
                        // so that the fields after them stay in position.
                        if (LINE2.Length >= 3)
                        {
                            sb.Append(spc.SpaceFill(152, 181, LINE2[0].ToString()));
                            sb.Append(spc.SpaceFill(182, 211, LINE2[1].ToString()));
                            sb.Append(spc.SpaceFill(212, 241, LINE2[2].ToString().Trim()));
                        }
                        else if (LINE2.Length == 2)
                        {
                            sb.Append(spc.SpaceFill(152, 181, LINE2[0].ToString()));
                            sb.Append(spc.SpaceFill(182, 211, LINE2[1].ToString()));
                            sb.Append(spc.SpaceFill(212, 241, " "));
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(152, 181, LINE2[0].ToString()));
                            sb.Append(spc.SpaceFill(182, 211, ""));
                            sb.Append(spc.SpaceFill(212, 241, ""));
                        }
                        sb.Append(spc.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                    }
                    // The country code is only written for "F"; every other case leaves that field
                    // blank.
                    if (country == "F")
                    {
                        sb.Append(spc.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));//6
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(248, 250, " "));//6
                    }
                    sb.Append(spc.SpaceFill(251, 253, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    sb.Append(spc.SpaceFill(254, 254, dr["GENDER"].ToString().Trim()));
                    sb.Append(spc.SpaceFill(255, 262, spc.GetDateTimeString(dr["DOB"].ToString().Trim())));
                    // The total written here is the same rounded toamt that is added into VARTOT,
                    // so the trailer's first amount matches the sum of these fields.
                    sb.Append(spc.ZeroFill(263, 271, CommonAdapter.RoundNumber(toamt, 0).ToString(), true, IsNegative));
                    sb.Append(spc.SpaceFill(272, 279, spc.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                    sb.Append(spc.SpaceFill(280, 287, spc.GetDateTimeString(dr["TODATE"].ToString().Trim())));
                    // FUND2 and FUND1 go through RoundNumber with 1, while most other amounts in
                    // the record use 0 or 3.
                    sb.Append(spc.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND2"]), 1).ToString().Trim(), true, IsNegative));
                    sb.Append(spc.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND1"]), 1).ToString().Trim(), true, IsNegative));

                    sb.Append(spc.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EECONTRIBUTE"].ToString().Trim()), 0).ToString().Trim(), true, IsNegative));
                    sb.Append(spc.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["LIPD"]), 0).ToString().Trim(), true, IsNegative));

                    sb.Append(spc.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["GROSSWAGE"]), 0).ToString().Trim(), true, IsNegative));
                    sb.Append(spc.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["BONUS"]), 0).ToString().Trim(), true, IsNegative));
                    sb.Append(spc.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["DIRECTORFEE"]), 0).ToString().Trim(), true, IsNegative));
                    sb.Append(spc.ZeroFill(337, 345, CommonAdapter.RoundNumber(amt_NON_RET, 0).ToString().ToString(), true, IsNegative));
                    sb.Append(spc.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), true, IsNegative));
                    // EXEMPT_INCOME, INC_BORNE_ER and INC_BORNE_EE are passed as their trimmed
                    // text rather than through RoundNumber. Any blank was replaced by 0 earlier in
                    // this loop.
                    sb.Append(spc.ZeroFill(355, 363, dr_income[0]["EXEMPT_INCOME"].ToString().Trim(), true, IsNegative));

                    sb.Append(spc.ZeroFill(364, 372, dr_income[0]["INC_BORNE_ER"].ToString().Trim(), true, IsNegative));
                    sb.Append(spc.ZeroFill(373, 381, dr_income[0]["INC_BORNE_EE"].ToString().Trim(), true, IsNegative));

                    // The flag is "Y" only for a non-zero AG amount.
                    if (dr_income[0]["AG"] != null)
                    {
                        if (Convert.ToDecimal(dr_income[0]["AG"]) != 0)
                        {
                            sb.Append(spc.SpaceFill(382, 382, "Y"));
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(382, 382, ""));
                        }
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(382, 382, ""));
                    }

                    // S45 handling: a director with a blank value gets "N", and a director's
                    // non-blank value is written as is. A non-director with "N" gets a blank, and
                    // any other value is written unchanged.
                    string IR8Sind = dr_income[0]["S45"].ToString().Trim();
                    if (isDirector)
                    {
                        sb.Append(spc.SpaceFill(383, 383, IR8Sind == "" ? "N" : IR8Sind));
                    }
                    else
                    {
                        if (IR8Sind == "N")
                        {
                            sb.Append(spc.SpaceFill(383, 383, ""));
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(383, 383, IR8Sind));
                        }
                    }
                    // An INCOME_TAX_TAX of "N" is written as blank, and any other code, including
                    // blank, is written unchanged.
                    string COMMUTED = dr_income[0]["INCOME_TAX_TAX"].ToString().Trim();
                    if (COMMUTED == "N")
                    {
                        sb.Append(spc.SpaceFill(384, 384, ""));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(384, 384, COMMUTED));
                    }
                    // "Y" whenever the four amounts that make up amt_RETIRE do not sum to zero.
                    if (amt_RETIRE != 0)
                    {
                        sb.Append(spc.SpaceFill(385, 385, "Y"));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(385, 385, ""));
                    }
                    // The COMPENSATION_AMT flag is kept in a variable because it also decides the
                    // retrenchment fallback and whether the compensation amount field is filled.
                    string COMPENSATION_AMT = "";
                    if (Convert.ToDecimal(dr_income[0]["COMPENSATION_AMT"]) != 0)
                    {
                        COMPENSATION_AMT = "Y";
                    }
                    sb.Append(spc.SpaceFill(386, 386, COMPENSATION_AMT));
                    // A non-blank RETRENCH_APPROVED is written only when it is "Y" or "N", and any
                    // other value gives a blank. A blank value becomes "Y" when there is a
                    // compensation amount.
                    if (dr_income[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                    {
                        if (dr_income[0]["RETRENCH_APPROVED"].ToString().Trim() != "N" &&
                            dr_income[0]["RETRENCH_APPROVED"].ToString().Trim() != "Y")
                        {
                            sb.Append(spc.SpaceFill(387, 387, ""));
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(387, 387, dr_income[0]["RETRENCH_APPROVED"].ToString().Trim()));
                        }
                    }
                    else if (COMPENSATION_AMT == "Y")
                    {
                        sb.Append(spc.SpaceFill(387, 387, "Y"));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(387, 387, ""));
                    }
                    // The approval date is written only for an explicit "Y", not for the "Y" that
                    // came from the compensation fallback.
                    if (dr_income[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                    {
                        sb.Append(spc.SpaceFill(388, 395, spc.GetDateTimeString(dr_income[0]["RETRENCH_APPR_DATE"].ToString())));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(388, 395, ""));
                    }
                    // CLOSING_YEAR is "Y" only when there is a TERMINATION_DATE, HIRED_DATE falls
                    // before the fixed cutoff date in the code, and the termination year equals
                    // item.sYear. Any other combination leaves it blank.
                    string CLOSING_YEAR = "";
                    if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                    {

                        // The inner ToString and parse remove the time part of HIRED_DATE before
                        // it is compared with the cutoff.
                        if (Convert.ToDateTime(Convert.ToDateTime(dr["HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01"))
                        {
                            if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                            {
                                CLOSING_YEAR = "Y";
                            }
                            else
                            {
                                CLOSING_YEAR = "";
                            }
                        }
                        else
                        {
                            CLOSING_YEAR = "";
                        }
                    }
                    sb.Append(spc.SpaceFill(396, 396, CLOSING_YEAR));
                    // The same EREXCESSVOL or VOLEMPEE test also sets the summary's IR8S value to
                    // "Y" further down.
                    if (Convert.ToDouble(dr_income[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(dr_income[0]["VOLEMPEE"]) > 0)
                    {
                        sb.Append(spc.SpaceFill(397, 397, "Y"));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(397, 397, ""));
                    }
                    // Both branches of the conditional give the trimmed EXEMPT_IND, so the field
                    // always holds that value.
                    sb.Append(spc.SpaceFill(398, 398, dr_income[0]["EXEMPT_IND"].ToString().Trim() == string.Empty ? "" : dr_income[0]["EXEMPT_IND"].ToString().Trim()));
                    sb.Append(spc.SpaceFill(399, 399, ""));//reserve
                    // The commission period and payment type are written only when COMMISSIONAMT
                    // is above zero. A zero or negative amount leaves all three fields blank.
                    sb.Append(spc.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, true, IsNegative));//9
                    if (Convert.ToDouble(dr_income[0]["COMMISSIONAMT"]) > 0)
                    {
                        sb.Append(spc.SpaceFill(411, 418, spc.GetDateTimeString(dr["COMMISSION_FROM"].ToString().Trim(), false)));
                        sb.Append(spc.SpaceFill(419, 426, spc.GetDateTimeString(dr["COMMISSION_TO"].ToString().Trim(), true)));
                        sb.Append(spc.SpaceFill(427, 427, dr["COMM_PAYMENT"].ToString().Trim()));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(411, 418, ""));
                        sb.Append(spc.SpaceFill(419, 426, ""));
                        sb.Append(spc.SpaceFill(427, 427, ""));
                    }
                    sb.Append(spc.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["PENSIONAMT"]), 3).ToString(), 2, true, IsNegative));//10
                    sb.Append(spc.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["TRANSAMT"]), 3).ToString(), 2, true, IsNegative));//11
                    sb.Append(spc.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["ENTERAMT"]), 3).ToString(), 2, true, IsNegative));//12
                    sb.Append(spc.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["OTHERAMT"]), 3).ToString(), 2, true, IsNegative));//13
                    sb.Append(spc.ZeroFill(472, 482, CommonAdapter.RoundNumber(amt_RETIRE, 3).ToString().Trim(), 2, true, IsNegative));//14
                    // The compensation amount uses RoundNumber with 0, unlike its neighbours, and
                    // is written only when the flag above is "Y".
                    if (COMPENSATION_AMT == "Y")
                    {
                        sb.Append(spc.ZeroFill(483, 493, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["COMPENSATION_AMT"]), 0).ToString(), 2, true, IsNegative));//15
                    }
                    else
                    {
                        sb.Append(spc.ZeroFill(483, 493, "", true, IsNegative));//15
                    }
                    // ACCRUED_1 is not in either blank-to-zero pass, so this conversion relies on
                    // the query returning a value for it.
                    sb.Append(spc.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["ACCRUED_1"]), 3).ToString(), 2, true, IsNegative));//16
                    sb.Append(spc.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["ACCRUED_2"]), 3).ToString(), 2, true, IsNegative));//17
                    sb.Append(spc.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, true, IsNegative));//18
                    sb.Append(spc.ZeroFill(527, 537, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EREXCESSVOL"]), 3).ToString(), 2, true, IsNegative));//19
                    sb.Append(spc.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["PROFIT"]), 3).ToString(), 2, true, IsNegative));//20
                    // A non-zero AG amount is written as its trimmed text; otherwise the field is
                    // filled with an empty value.
                    if (Convert.ToDecimal(dr_income[0]["AG"]) != 0)
                    {
                        sb.Append(spc.ZeroFill(549, 559, dr_income[0]["AG"].ToString().Trim(), 2, true, IsNegative));//21
                    }
                    else
                    {
                        sb.Append(spc.ZeroFill(549, 559, "", true, IsNegative));//21
                    }
                    sb.Append(spc.ZeroFill(560, 566, "0", true, IsNegative));//22
                    sb.Append(spc.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));//23/

                    // Hired date: written for a closing-year case, or when the hire year equals
                    // item.sYear; otherwise blank. For example, with item.sYear "Y", a hire in Y
                    // is written and a hire in Y-1 is left blank.
                    if (CLOSING_YEAR == "Y")
                    {
                        sb.Append(spc.SpaceFill(597, 604, spc.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                            sb.Append(spc.SpaceFill(597, 604, spc.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));//24
                        else
                            sb.Append(spc.SpaceFill(597, 604, ""));//24
                    }
                    // Termination date follows the same rule as the hired date. The blank test is
                    // needed here because Convert.ToDateTime would throw on an empty value.
                    if (CLOSING_YEAR == "Y")
                    {
                        sb.Append(spc.SpaceFill(605, 612, spc.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));//25
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                        {
                            if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                                sb.Append(spc.SpaceFill(605, 612, spc.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));//25
                            else
                                sb.Append(spc.SpaceFill(605, 612, ""));//25
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(605, 612, ""));//25
                        }
                    }
                    // Bonus approval date: blank when BONUS is zero. A blank approval date, or one
                    // in year 1900 or earlier, becomes 31 December of item.sYear. Year 9999 clears
                    // the cell to DBNull and writes blank. Any other value is written as given.
                    if (Convert.ToDouble(dr_income[0]["BONUS"]) == 0)
                    {
                        sb.Append(spc.SpaceFill(613, 620, ""));
                    }
                    else
                    {
                        if (dr_income[0]["BONUS_APPROVAL"].ToString() == string.Empty || Convert.ToDateTime(dr_income[0]["BONUS_APPROVAL"]).Year <= 1900)
                        {
                            sb.Append(spc.SpaceFill(613, 620, spc.GetDateTimeString(Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31").ToShortDateString())));
                        }
                        else
                        {
                            if (dr_income[0]["BONUS_APPROVAL"].ToString() != string.Empty && Convert.ToDateTime(dr_income[0]["BONUS_APPROVAL"]).Year == 9999)
                            {
                                dr_income[0]["BONUS_APPROVAL"] = DBNull.Value;
                                sb.Append(spc.SpaceFill(613, 620, ""));
                            }
                            else
                            {
                                sb.Append(spc.SpaceFill(613, 620, spc.GetDateTimeString(dr_income[0]["BONUS_APPROVAL"].ToString().Trim())));
                            }
                        }
                    }
                    // The director approval date is written only when DIRECTORFEE is non-zero.
                    if (Convert.ToDouble(dr_income[0]["DIRECTORFEE"]) == 0)
                    {
                        sb.Append(spc.SpaceFill(621, 628, ""));
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(621, 628, spc.GetDateTimeString(dr_income[0]["DIRECTOR_APPROVAL"].ToString().Trim())));
                    }

                    sb.Append(spc.SpaceFill(629, 688, dr_income[0]["FUND_DESC"].ToString().Trim()));
                    // The fund name appears only when EECONTRIBUTE is non-zero. A dropdown value
                    // of "0" writes the fixed name, and any other choice writes the selected
                    // item's text.
                    if (Convert.ToDecimal(dr_income[0]["EECONTRIBUTE"]) != 0)
                    {
                        if (ddlNameofCpf.SelectedValue == "0")
                        {
                            sb.Append(spc.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                        }
                        else
                        {
                            sb.Append(spc.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                        }
                    }
                    else
                    {
                        sb.Append(spc.SpaceFill(689, 748, ""));
                    }
                    sb.Append(spc.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));
                    sb.Append(spc.SpaceFill(750, 1200, ""));//space end of records
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        sb.Append("\\r\\n");
                    }
                    else
                    {
                        sb.Append("\r\n");
                    }


                    // Each total adds the same rounded value that was written into this employee's
                    // record, which keeps the trailer consistent with the details.
                    VARTOT = VARTOT + CommonAdapter.RoundNumber(toamt, 0);
                    vartot2 = vartot2 + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["GROSSWAGE"]), 0);
                    VARTOT3 = VARTOT3 + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["BONUS"]), 0);
                    AMT_CSM_TOT = AMT_CSM_TOT + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["DIRECTORFEE"]), 0);
                    // RETIRE_TOT holds amt_NON_RET, the figure written into the record's
                    // combined-amount field.
                    RETIRE_TOT = RETIRE_TOT + CommonAdapter.RoundNumber(amt_NON_RET, 0);
                    NON_RET_TOT = NON_RET_TOT + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EXEMPT_INCOME"]), 0);
                    EXEMP_TOT = EXEMP_TOT + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["INC_BORNE_ER"]), 0);

                    EMPER_TOT = EMPER_TOT + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["INC_BORNE_EE"]), 0);

                    // DONATION_TOTAL and MBF_TOTAL use RoundNumber with 1, so they can carry a
                    // fraction until the trailer converts them.
                    DONATION_TOTAL = DONATION_TOTAL + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND1"]), 1);
                    CPF_TOTAL = CPF_TOTAL + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EECONTRIBUTE"]), 0);

                    LIPD_TOTAL = LIPD_TOTAL + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["LIPD"]), 0);
                    MBF_TOTAL = MBF_TOTAL + CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND2"]), 1);



                    // The summary's ID type always comes from NEW_IC, even when the record used a
                    // passport or work permit. Codes "1", "2", "4" and "6" become labels, and any
                    // other code is stored as returned.
                    string ITYPEa = spc.GetIDType(dr["NEW_IC"].ToString().Trim());

                    if (ITYPEa == "1") { ITYPEa = "NRIC"; }
                    if (ITYPEa == "2") { ITYPEa = "FIN"; }
                    if (ITYPEa == "4") { ITYPEa = "WP"; }
                    if (ITYPEa == "6") { ITYPEa = "PP"; }

                    //Pass Result
                    drSum["IDTYPE"] = ITYPEa;
                    // The summary row mirrors the rounded amounts written into the record, with
                    // OTHERS taking amt_NON_RET and PROFIT taking PROFIT_BEFORE_2003.
                    drSum["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                    drSum["SALARY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["GROSSWAGE"]), 0);
                    drSum["BONUS"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["BONUS"]), 0);
                    drSum["DIRECTORFEE"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["DIRECTORFEE"]), 0);
                    drSum["OTHERS"] = CommonAdapter.RoundNumber(amt_NON_RET, 0);
                    drSum["CPF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["EECONTRIBUTE"]), 0);
                    drSum["DONATION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND1"]), 1);
                    drSum["MBF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["FUND2"]), 1);
                    drSum["PROFIT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dr_income[0]["PROFIT_BEFORE_2003"]), 0);
                    drSum["HIRED_DATE"] = dr["HIRED_DATE"];
                    drSum["TERMINATION_DATE"] = dr["TERMINATION_DATE"];

                    // IR8S in the summary: "Y" for an EREXCESSVOL or VOLEMPEE above zero, "N"
                    // under batch "A", otherwise blank.
                    if (Convert.ToDouble(dr_income[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(dr_income[0]["VOLEMPEE"]) > 0)
                    {
                        drSum["IR8S"] = "Y";
                    }
                    else if (item.sBatchIndicator == "A")
                    {
                        drSum["IR8S"] = "N";
                    }
                    else
                    {
                        drSum["IR8S"] = "";
                    }
                    // A8A follows the same pattern, keyed on a non-zero AG: "Y", then "N" under
                    // batch "A", then blank.
                    if (dr_income[0]["AG"] != null)
                    {
                        if (Convert.ToDecimal(dr_income[0]["AG"]) != 0)
                        {
                            drSum["A8A"] = "Y";
                        }
                        else if (item.sBatchIndicator == "A")
                        {
                            drSum["A8A"] = "N";
                        }
                        else
                        {
                            drSum["A8A"] = "";
                        }
                    }
                    else if (item.sBatchIndicator == "A")
                    {
                        drSum["A8A"] = "N";
                    }
                    else
                    {
                        drSum["A8A"] = "";
                    }
                    // IR8B is "Y" for a positive PROFIT and "N" otherwise, whatever the batch
                    // indicator.
                    if (Convert.ToDecimal(dr_income[0]["PROFIT"]) > 0)
                    {
                        drSum["IR8B"] = "Y";
                    }
                    else
                    {
                        drSum["IR8B"] = "N";
                    }
                    // The summary row is only added here, inside the income check, so the row
                    // created for an employee without income data is never attached to dtSummary.
                    dtSummary.Rows.Add(drSum);
                    // For the API format, one row per written employee records EMPCODE, NEW_IC and
                    // the document id. ACTIVE is "T" when EPayrollSession.XQuery joined with
                    // EMSGlobal.UserQuery() is non-empty, and "F" otherwise.
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        DataRow drApi = dtIrasDataEmpNo.NewRow();
                        drApi["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                        drApi["ID"] = dr["NEW_IC"].ToString().Trim();
                        drApi["DOCUMENTID"] = "IR8A";
                        if ((EPayrollSession.XQuery + EMSGlobal.UserQuery()) != string.Empty)
                        {
                            drApi["ACTIVE"] = "T";
                        }
                        else
                        {
                            drApi["ACTIVE"] = "F";
                        }
                        dtIrasDataEmpNo.Rows.Add(drApi);
                    }
                }
            }

            // Trailer record: "2", the count of main rows left after zero-total removal, then
            // twelve 12-column totals, and blanks up to column 1200.
            sb.Append(spc.SpaceFill(1, 1, "2"));
            sb.Append(spc.SpaceFill(2, 7, dt_main.Rows.Count.ToString()));
            // Convert.ToInt64 on a decimal rounds to the nearest whole number with ties going to
            // even. For example, a DONATION_TOTAL of 12.5 is written as 12, and 13.5 as 14.
            sb.Append(spc.ZeroFill(8, 19, Convert.ToInt64(VARTOT).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(20, 31, Convert.ToInt64(vartot2).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(32, 43, Convert.ToInt64(VARTOT3).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(44, 55, Convert.ToInt64(AMT_CSM_TOT).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(56, 67, Convert.ToInt64(RETIRE_TOT).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(68, 79, Convert.ToInt64(NON_RET_TOT).ToString(), true, IsNegative));

            sb.Append(spc.ZeroFill(80, 91, Convert.ToInt64(EXEMP_TOT).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(92, 103, Convert.ToInt64(EMPER_TOT).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(104, 115, Convert.ToInt64(DONATION_TOTAL).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(116, 127, Convert.ToInt64(CPF_TOTAL).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(128, 139, Convert.ToInt64(LIPD_TOTAL).ToString(), true, IsNegative));
            sb.Append(spc.ZeroFill(140, 151, Convert.ToInt64(MBF_TOTAL).ToString(), true, IsNegative));
            // The trailer ends with the same line terminator choice as the header and the detail
            // records.
            sb.Append(spc.SpaceFill(152, 1200, ""));
            if (sFormat.ToUpper() == "EINCOMETAXAPI")
            {
                sb.Append("\\r\\n");
            }
            else
            {
                sb.Append("\r\n");
            }

            // Output is published only when at least one employee remains. If every employee was
            // removed as zero-total, sb is cleared and no file name is added, even though the
            // method still returns true.
            if (dt_sub != null && dt_sub.Rows.Count > 0)
            {
                // sbList and fileNameLsit are filled in step, so the IR8A builder and the name
                // typed in txtIR8A sit at the same index.
                sbList.Add(sb);
                fileNameLsit.Add(txtIR8A.Text);
                // For the API, the whole submission text goes in one dtIrasData row with NAME "8"
                // and TOTAL set to the number of remaining employees.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow dr = dtIrasData.NewRow();
                    dr["DATA"] = sb.ToString();
                    dr["NAME"] = "8";
                    dr["TOTAL"] = dt_sub.Rows.Count;

                    dtIrasData.Rows.Add(dr);
                }
                // The zero-salary file name is added only when the checkbox is ticked and at least
                // one zero-total employee was found. The inner count test therefore always takes
                // its first branch.
                if (iZeroCount > 0 && chkGeneratePayZero.Checked == true)
                {
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                    if (iZeroCount > 0)
                    {
                        sb_zero.Append("----------------------------------------------------------------------");
                        sb_zero.Append("\r\n");
                        sb_zero.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());

                        // The list builder itself, not its text, is stored in the session under
                        // session_zeropayemp for later retrieval.
                        Session["session_zeropayemp"] = sb_zero;
                    }
                    else
                    {
                        Session["session_zeropayemp"] = null;
                    }
                }
            }
            else
            {
                sb.Clear();
            }
            // Always set before returning true. It holds the remaining employee count, which can
            // be "0" when every employee was removed.
            Session["total_ir8a"] = dt_sub.Rows.Count.ToString();
            return true;
        }
    }
}
