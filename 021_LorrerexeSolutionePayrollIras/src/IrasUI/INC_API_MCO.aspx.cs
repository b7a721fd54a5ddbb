/*
 * Builds the IR8A fixed-position submission text for one company and year in GetIR8A2015 of the
 * IRAS_API_MCO page. It reads the company header through IRAS_REPORT.GeteSubmissionHeader and the
 * employee and income tables through GetIR8AParameter. It validates them, logs every problem
 * through ErrorLog, and returns false if any check failed. Once the data passes, it writes header
 * records, removes zero-income employees, then appends one detail record per employee and a
 * trailer of column totals to a single StringBuilder while filling dtSummary. Results leave
 * through class-level state: sbList, fileNameLsit, Session and, for the EINCOMETAXAPI format,
 * dtIrasData and dtIrasDataEmpNo.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Linq;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Transactions;
using Lorrerex.WebUtil;
using Adapter = Lorrerex.eSolution.ePayroll.Adapters.CommonAdapter;
using Payroll = Lorrerex.eSolution.ePayroll.Adapters.CommonClass;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        //Description: Genarate IR8A Form extract data from DB
        private bool GetIR8A2015(CommonClass item, DataTable dtSummary=null,DataTable dtIrasData=null,DataTable dtIrasDataEmpNo=null)
        {
            // The item's employee lists are set from the class-level Api_IR8A_All and Api_IR8A
            // values before item is handed to either IRAS_REPORT call below, so both calls are
            // given these values.
            item.sEmployeeList = Api_IR8A_All;
            item.sEmp2 = Api_IR8A_All;
            item.sEmpAll_SP = Api_IR8A;
            // A fresh DataSet replaces any tables left on DbConn by an earlier call. The tables
            // later read by name (dt_IR8E_MAIN, dt_IR8E_INCOME and dtAppendix) are taken from
            // DbConn.dbDataSet after GetIR8AParameter has run on this instance.
            DbConn.dbDataSet = new DataSet();

            IRAS_REPORT iras = new IRAS_REPORT();
            IRAS_eSubmission irasSub = new IRAS_eSubmission();
            string IdType = string.Empty;
            // bError collects failures across every check instead of stopping at the first one. A
            // single run therefore logs all header problems, and later all employee problems,
            // before the method returns false.
            bool bError = false;

            // Read once from item and passed as the last argument to every ZeroFill call for
            // amounts, in detail and trailer records alike.
            bool isNegative = item.IsNegative;

            // dtCheck receives the company header rows by ref. Each row is validated below and
            // later written as one header record, so an empty table yields no header record at
            // all.
            DataTable dtCheck = new DataTable();
            //Get eSubmission Company Header information
            bResult = iras.GeteSubmissionHeader(ref DbConn, false, item, ref dtCheck);
            if (!bResult)
            {
                // On a failed header read, the database error is shown on the page and the
                // connection is closed through CloseDB.
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            // line1 accumulates the whole submission text in order: header records, then detail
            // records, then the single trailer. This one builder is what ends up in sbList and,
            // for the API format, in dtIrasData.
            StringBuilder line1 = new StringBuilder();
            // sbVideo collects a report of employees whose written text fields contain non-ASCII
            // characters. It is only added to the output when at least one such employee is found.
            StringBuilder sbVideo = new StringBuilder();
            foreach (DataRow dr in dtCheck.Rows)
            {
                // COMPANY_TYPE must trim to one of 1, 4, 5, 6 or 9; any other value, including
                // blank, fails. The third ErrorLog argument is the row key: 'HEADER' here, and the
                // employee number in the later checks. The fourth is a short reference string
                // shown with the message.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4"
                            && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6"
                            && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bError = true;
                }
                // The test compares against the server clock. With the clock in year Y, a YEAR of
                // Y+1 passes and Y+2 logs an error. Convert.ToInt16 throws if YEAR cannot be
                // converted.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bError = true;
                }
                // Because && binds tighter than ||, this reads as "not one of 7, 8, A, I, G, U" or
                // "blank". A blank value already fails the first part. The comparisons are
                // case-sensitive: 'U' passes, while 'u' and 'B' both fail.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" &&
                    dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" &&
                    dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bError = true;
                }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bError = true;
                }
                // The Substring test is only reached when the trimmed value is non-empty, thanks
                // to the short-circuit ||, so the untrimmed string has at least one character. It
                // catches a name such as ' ABC' that starts with a space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bError = true;
                }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bError = true;
                }
                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    bError = true;
                }
                // Phone and email are only tested for being blank. Their content is written as it
                // is into positions 142-161 and 162-221 of the header record.
                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    bError = true;
                }
            }
            // Header errors end the run here, before any employee data is fetched, so employee
            // checks only ever run for a header that passed.
            if (bError)
            {
                return false;
            }


            // Section 1.2: Getting the Submission file to submit
            // Submission file is list of the employees together with their income and personnal data, Total count of amount and employees
            TotalCount row = new TotalCount();
            // GetIR8AParameter returns the totals row, ZerorizeList and CheckList8A by ref and
            // leaves the employee tables in DbConn.dbDataSet. None of row, ZerorizeList or
            // CheckList8A is read again in this method.
            bResult = iras.GetIR8AParameter(ref DbConn, false, item, ref row, ref ZerorizeList, ref CheckList8A);
            if (!bResult)
            {
                // A failed fetch is both shown on the page and logged under APPENDIX8A. The
                // connection is then closed and false returned, so no text is produced.
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                ErrorLog(ErrorModule.APPENDIX8A, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            else//Start for submit file generation
            {
                // dtMAIN holds one row per employee with personal and address fields. dtIncome
                // holds income rows keyed by EMP_NO, and each employee is matched to them with
                // Select on that column.
                DataTable dtMAIN = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
                DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
                // sAddressType is the one-letter address form: L for local, C or F for the other
                // forms. It is assigned during validation but set again from ADDRESSTYPE before
                // each detail record is written.
                string sAddressType = string.Empty;

                DataRow[] dtRows = null;

                // Each named column is passed to CheckValidChars together with its value. A
                // non-empty return is the error text to log, so every bad field of an employee is
                // reported, not only the first.
                List<string> datavalidate = new List<string>() { "EMP_NAME", "BLOCKNO", "STREETNAME", "UNIT", "LEVEL", "ADDRESS1", "ADDRESS2", "ADDRESS3", "OCCUPATION" };
                foreach (DataRow dr in dtMAIN.Rows)
                {
                    foreach (string txt in datavalidate)
                    {
                        string sMsg = CheckValidChars(txt, dr[txt].ToString());
                        if (!string.IsNullOrEmpty(sMsg))
                        {
                            ErrorLog(ErrorModule.IR8A, sMsg, dr["EMP_NO"].ToString(), "0");
                            bError = true;
                        }
                    }
                    // The checks below that use dtRows[0] are skipped for an employee with no
                    // income row.
                    dtRows = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                    // An employee needs at least one of NRIC, work permit or passport. With all
                    // three blank this error is logged, and the block below then finds nothing
                    // further to check.
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");
                        bError = true;
                    }
                    // NEW_IC takes priority: when it is present, only its format is tested.
                    // Without it, a work permit is tested by ValidateWp. Only when there is no
                    // work permit either is the passport case checked.
                    if (dr["NEW_IC"].ToString().Trim() == "")
                    {
                        bool isIdTypeMatch = false;
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                        {
                            bool isResult = irasSub.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                            if (!isResult)
                            {
                                ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                                bError = true;
                            }
                        }
                        else if (dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            // A passport-only employee passes only if the occupation contains
                            // DIRECTOR or SEAMAN, ignoring case. Tracing it: 'ENGINEER' sets the
                            // flag, keeps it after the SEAMAN test and logs the error. 'SEAMAN'
                            // sets the flag, then clears it. 'NON-EXECUTIVE DIRECTOR' never sets
                            // it. A blank occupation skips the test entirely.
                            if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                            {
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                                {
                                    isIdTypeMatch = true;
                                }
                                if (isIdTypeMatch)
                                {
                                    isIdTypeMatch = false;
                                    if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                    {
                                        isIdTypeMatch = true;
                                    }
                                }
                                if (isIdTypeMatch)
                                {
                                    ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                    bError = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // ValidateNRIC receives the trimmed NEW_IC; a false result logs the format
                        // error under reference 3.
                        bool isResult = irasSub.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                        if (!isResult)
                        {
                            ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                            bError = true;
                        }
                    }
                    // The name is only tested for blank after Trim here; its characters were
                    // already checked through CheckValidChars above.
                    if (dr["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        bError = true;
                    }
                    if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                        bError = true;
                    }
                    // Certain POSTAL values mark an address as overseas: a five-character code,
                    // '000000' or '999999'. Such rows are rewritten in place to ADDRESSTYPE '2'
                    // with IRAS_COUNTRY_CODE '304', and POSTAL is cleared. This happens before the
                    // address-type checks, so these rows are validated as foreign addresses. For
                    // example, POSTAL '12345' on a row typed '1' becomes type '2' and skips the
                    // local checks.
                    bool bCountryCodeValid = false;
                    if (dr["POSTAL"].ToString().Trim() != string.Empty)
                    {
                        if (dr["POSTAL"].ToString().Trim().Length == 5) bCountryCodeValid = true;
                    }
                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999" || bCountryCodeValid)
                    {
                        dr["ADDRESSTYPE"] = "2";
                        dr["IRAS_COUNTRY_CODE"] = "304";
                        sAddressType = "F";
                        dr["POSTAL"] = "";
                    }

                    // Blank or '0' means no address type was chosen. A row rewritten just above
                    // already holds '2' and is not caught here.
                    if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty || dr["ADDRESSTYPE"].ToString().Trim() == "0")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", dr["EMP_NO"].ToString(), "");
                        bError = true;
                    }

                    // For a local address, the postal code must be exactly six characters and not
                    // '000000' or '999999', block and street must be present, and level and unit
                    // must be given together.
                    if (dr["ADDRESSTYPE"].ToString().Trim() == "1")// if address type is local
                    {
                        sAddressType = "L";
                        if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e");
                            bError = true;
                        }
                        else
                        {
                            // Length is counted after Trim, so ' 12345 ' counts five characters
                            // and fails under reference 6e.
                            if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                            {
                                ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e");
                                bError = true;
                            }
                            else
                            {
                                if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                                {
                                    ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e");
                                    bError = true;
                                }
                            }
                        }
                        if (dr["BLOCKNO"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a");
                            bError = true;
                        }
                        if (dr["STREETNAME"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b");
                            bError = true;
                        }
                        // Level and unit go together: exactly one of them filled logs an error,
                        // while both blank or both filled pass. For example, unit '05' with a
                        // blank level fails under reference 6c.
                        if (dr["UNIT"].ToString().Trim() != string.Empty && dr["LEVEL"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c");
                            bError = true;
                        }
                        if (dr["LEVEL"].ToString().Trim() != string.Empty && dr["UNIT"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d");
                            bError = true;
                        }
                    }
                    if (dr["ADDRESSTYPE"].ToString().Trim() == "6")//foreign address 
                    {
                        sAddressType = "C";
                        // For address type '6', a blank first line is an error. A non-blank second
                        // line then adds a second error for the same employee.
                        if (dr["ADDRESS1"].ToString().Trim() == "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
                            bError = true;

                            if (dr["ADDRESS2"].ToString().Trim() != "")
                            {
                                ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
                                bError = true;
                            }
                        }
                        // Clearing ADDRESS3 when ADDRESS2 is blank changes the row itself. The
                        // detail record built later sees the cleared value, so the third address
                        // part then holds only the country appended there.
                        if (dr["ADDRESS2"].ToString().Trim() == "")
                        {
                            dr["ADDRESS3"] = string.Empty;
                        }
                        if (dr["POSTAL"].ToString() == "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i");
                            bError = true;
                        }
                        if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i");
                            bError = true;
                        }
                    }

                    // Type '2' is the overseas form that the POSTAL rewrite above also produces.
                    // It needs a country code that is present and not '301'.
                    if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                    {//foreign address 
                        sAddressType = "F";
                        if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                        {
                            ErrorLog(IRAS_API_MCO.ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J");
                            bError = true;
                        }
                        else
                        {
                            if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                            {
                                ErrorLog(IRAS_API_MCO.ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J");
                                bError = true;
                            }
                        }
                    }
                    // IRAS_NAL_CODE is the nationality code written at 251-253 of the detail
                    // record. The log key joins the employee number, a hyphen and NATIONAL_CODE,
                    // so the stored nationality can be traced.
                    if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");
                        bError = true;
                    }
                    // Only a blank value is rejected; any other gender value is written unchanged
                    // at position 254.
                    if (dr["GENDER"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
                        bError = true;
                    }
                    if (dr["DOB"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
                        bError = true;
                    }
                    // Blank FROMDATE and TODATE are each logged on their own. The two are only
                    // compared when both are present, which keeps Convert.ToDateTime away from
                    // empty values.
                    if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
                        bError = true;
                    }
                    if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
                        bError = true;
                    }
                    if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                    {
                        // Equal dates pass; a FROMDATE one day after TODATE fails under reference
                        // 11B.
                        if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                        {
                            ErrorLog(IRAS_API_MCO.ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
                            bError = true;
                        }
                    }
                    if (dtRows.Length == 0) continue;
                    // The income checks use only the first matching income row. IsExampTrue
                    // decides whether a non-blank EXEMPT_IND demands an amount. When it does,
                    // EXEMPT_INCOME must be present and non-zero, and both a blank and a '0' log
                    // the same error.
                    if (dtRows[0]["EXEMPT_IND"].ToString().Trim() != string.Empty && IsExampTrue(dtRows[0]["EXEMPT_IND"].ToString().Trim()))
                    {
                        if (!string.IsNullOrEmpty(dtRows[0]["EXEMPT_INCOME"].ToString()))
                        {
                            if (Convert.ToDouble(dtRows[0]["EXEMPT_INCOME"].ToString()) == 0)
                            {
                                ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                                bError = true;
                            }
                        }
                        else {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                            bError = true;
                        }
                    }
                    // INCOME_TAX_TAX drives two amount rules. P needs INC_BORNE_ER present, while
                    // F and H need it blank or zero. H needs INC_BORNE_EE present, while F and P
                    // need it blank or zero. For example, code H with INC_BORNE_ER 500 and a blank
                    // INC_BORNE_EE logs two errors, under references 21 and 22.
                    if (dtRows[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                    {
                        if (dtRows[0]["INC_BORNE_ER"].ToString() == "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", dr["EMP_NO"].ToString(), "21");
                            bError = true;
                        }
                    }
                    if (dtRows[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || dtRows[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                    {
                        if (!string.IsNullOrEmpty(dtRows[0]["INC_BORNE_ER"].ToString()))
                        {
                            if (Convert.ToDouble(dtRows[0]["INC_BORNE_ER"]) != 0)
                            {
                                ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", dr["EMP_NO"].ToString(), "21");
                                bError = true;
                            }
                        }
                    }
                    if (dtRows[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                    {
                        if (dtRows[0]["INC_BORNE_EE"].ToString().Trim() == "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", dr["EMP_NO"].ToString(), "22");
                            bError = true;
                        }
                    }
                    if (dtRows[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || dtRows[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                    {
                        if (!string.IsNullOrEmpty(dtRows[0]["INC_BORNE_EE"].ToString().Trim()))
                        {
                            if (Convert.ToDouble(dtRows[0]["INC_BORNE_EE"]) != 0)
                            {
                                ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", dr["EMP_NO"].ToString(), "22");
                                bError = true;
                            }
                        }
                    }
                }

                // Check the checked columns for non-ASCII characters
                foreach (DataRow drMain in dtMAIN.Rows)
                {
                    // Every column of every employee row is scanned. ColumnNameCheckingForUniCode
                    // returns a display label for columns to test and an empty string for the
                    // rest, and that label is reused in the message.
                    foreach (DataColumn col in dtMAIN.Columns)
                    {
                        if (ColumnNameCheckingForUniCode(col.ColumnName) != string.Empty)
                        {
                            string content = drMain[col].ToString().Trim();
                            if (content == string.Empty) continue;
                            // ASCII encoding counts one byte per character, while UTF-8 uses two
                            // or more bytes for any non-ASCII character, so the counts differ
                            // exactly when the text holds such a character. For example, 'José'
                            // gives 4 and 5.
                            int byteCount = Encoding.ASCII.GetByteCount(content.ToString());
                            int charCount = Encoding.UTF8.GetByteCount(content.ToString());
                            if (byteCount != charCount)
                            {
                                ErrorLog(ErrorModule.IR8A, "invalid character found in " + ColumnNameCheckingForUniCode(col.ColumnName) + " : [ " + content + " ]",
                                    drMain["EMP_NO"].ToString(), "");
                                bError = true;
                            }
                        }
                    }
                }

                //Check and stop if error occured
                if (bError)
                    return false;
                // 1.Generating data for extraction file
                // 2.Section A Proformar 
                // 3. Section A
                // 4. Section B
                // 5. Section C
                string dtIDType = ddlBatchIndi.SelectedValue;
                // The batch indicator from ddlBatchIndi is written at header position 222, with
                // 'J' written as 'A'. The zero-income and summary rules below test
                // item.sBatchIndicator, and some of them check for 'J' as well.
                if (dtIDType == "J")
                    dtIDType = "A";

                // One header record is written per dtCheck row, each field passed with its start
                // and end position. It holds record type '0', company type, year, the constant
                // '08', payer ID type, registration number and the contact fields. Positions
                // 223-230 carry the generation date, 261-270 the text IR8A, and the rest up to
                // 1200 is filled empty.
                foreach (DataRow drProform in dtCheck.Rows)
                {
                    line1.Append(irasSub.SpaceFill(1, 1, "0"));
                    line1.Append(irasSub.SpaceFill(2, 2, drProform["COMPANY_TYPE"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(3, 6, drProform["YEAR"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(7, 8, "08"));
                    line1.Append(irasSub.SpaceFill(9, 9, drProform["PAYER_ID"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(10, 21, drProform["REGISTRATIONNUMBER"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(22, 51, drProform["AUTHORISED_PERSON"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(52, 81, drProform["DESIGNATION"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(82, 141, drProform["COMPANYNAME"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(142, 161, drProform["PHONENUMBER"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(162, 221, drProform["EMAIL_ADDR"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(222, 222, dtIDType));
                    line1.Append(irasSub.SpaceFill(223, 230, irasSub.GetDateTimeString(DateTime.Now.ToShortDateString())));
                    line1.Append(irasSub.SpaceFill(231, 260, ""));
                    line1.Append(irasSub.SpaceFill(261, 270, "IR8A"));
                    line1.Append(irasSub.SpaceFill(271, 1200, "")); // end here
                    // For EINCOMETAXAPI, the record ends with the four characters backslash, r,
                    // backslash, n instead of a real carriage return and line feed, because the C#
                    // literal escapes the backslashes. Every record end in this method follows the
                    // same rule.
                    if (sFormat.ToUpper() == "EINCOMETAXAPI") line1.Append("\\r\\n");
                    else line1.Append("\r\n");
                }
                // sbZero builds the zero-salary employee report. Its title lines are only written
                // when chkGeneratePayZero is checked, while the per-employee lines below are
                // appended either way.
                StringBuilder sbZero = new StringBuilder();
                StringBuilder sbUnicode = new StringBuilder();
                // bFlag is set once any employee's written text fails the ASCII test, and it
                // decides whether sbVideo joins the output.
                bool bFlag = false;
                if (chkGeneratePayZero.Checked)
                {
                    // The zero report uses SpaceFill positions 0-10, 15-30 and 35-100 for serial,
                    // employee number and name. This matches the rows appended for each
                    // zero-income employee and the sbVideo lines.
                    sbZero.Append(irasSub.SpaceFill(0, 10, "SRNO"));
                    sbZero.Append(irasSub.SpaceFill(15, 30, "EMP NO"));
                    sbZero.Append(irasSub.SpaceFill(35, 100, "EMP NAME"));
                    sbZero.Append("\r\n");
                    sbZero.Append("----------------------------------------------------------------------" + "\r\n" + "\r\n");
                }
                // dtEMP2 is the same DataTable object as dtMAIN, looked up again by name. Rows
                // removed from it therefore vanish from dtMAIN too: zero-income employees get no
                // detail record and drop out of the trailer count.
                DataTable dtEMP2 = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
                // Matching rows are gathered in remove and only deleted after the scan of dtIncome
                // has finished.
                List<DataRow> remove = new List<DataRow>();

                // Employees with any row in dtAppendix are skipped in this zero-income scan. They
                // are never removed from dtMAIN here and are never listed as zero-salary, whatever
                // their income.
                DataTable dtAppendix = DbConn.dbDataSet.Tables["dtAppendix"];
                foreach (DataRow dr in dtIncome.Rows)
                {
                    // Exclude Appendix 8A
                    #region
                    if (dtAppendix != null && dtAppendix.Rows.Count > 0)
                    {
                        DataRow[] rAppendix = dtAppendix.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (rAppendix != null && rAppendix.Length > 0)
                            continue;
                    }
                    #endregion

                    if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
                    if (dr["GRATUITY_AMT"].ToString() == string.Empty) dr["GRATUITY_AMT"] = 0;
                    if (dr["COMPENSATION_AMT"].ToString() == string.Empty) dr["COMPENSATION_AMT"] = 0;
                    if (dr["NOTICEPAY_AMT"].ToString() == string.Empty) dr["NOTICEPAY_AMT"] = 0;
                    if (dr["EX_GRATIA_AMT"].ToString() == string.Empty) dr["EX_GRATIA_AMT"] = 0;
                    if (dr["OTHERS_AMT"].ToString() == string.Empty) dr["OTHERS_AMT"] = 0;
                    if (dr["COMMISSIONAMT"].ToString() == string.Empty) dr["COMMISSIONAMT"] = 0;
                    if (dr["EREXCESSVOL"].ToString() == string.Empty) dr["EREXCESSVOL"] = 0;
                    if (dr["PENSIONAMT"].ToString() == string.Empty) dr["PENSIONAMT"] = 0;
                    if (dr["TRANSAMT"].ToString() == string.Empty) dr["TRANSAMT"] = 0;
                    if (dr["ENTERAMT"].ToString() == string.Empty) dr["ENTERAMT"] = 0;
                    if (dr["OTHERAMT"].ToString() == string.Empty) dr["OTHERAMT"] = 0;
                    if (dr["ACCRUED_2"].ToString() == string.Empty) dr["ACCRUED_2"] = 0;
                    if (dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty) dr["FUND_PAID_EMPLOYER"] = 0;
                    if (dr["AG"].ToString() == string.Empty) dr["AG"] = 0;
                    if (dr["GROSSWAGE"].ToString() == string.Empty) dr["GROSSWAGE"] = 0;
                    if (dr["BONUS"].ToString() == string.Empty) dr["BONUS"] = 0;
                    if (dr["DIRECTORFEE"].ToString() == string.Empty) dr["DIRECTORFEE"] = 0;
                    if (dr["PROFIT"].ToString() == string.Empty) dr["PROFIT"] = 0;
                    if (dr["FUND1"].ToString() == string.Empty) dr["FUND1"] = 0;
                    if (dr["FUND2"].ToString() == string.Empty) dr["FUND2"] = 0;
                    if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty) dr["LIPD"] = 0;
                    if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty) dr["EECONTRIBUTE"] = 0;

                    // total is the sum of every income component except the fund, CPF and LIPD
                    // columns, which only join it in the A and J batches below. For example, wage
                    // 0, bonus 0 and transport 120 give 120, which keeps the employee.
                    double total =
                          Convert.ToDouble(dr["GRATUITY_AMT"]) +
                          Convert.ToDouble(dr["COMPENSATION_AMT"]) +
                          Convert.ToDouble(dr["NOTICEPAY_AMT"]) +
                          Convert.ToDouble(dr["EX_GRATIA_AMT"]) +
                          Convert.ToDouble(dr["OTHERS_AMT"]) +
                          Convert.ToDouble(dr["COMMISSIONAMT"]) +
                          Convert.ToDouble(dr["EREXCESSVOL"]) +
                          Convert.ToDouble(dr["PENSIONAMT"]) +
                          Convert.ToDouble(dr["TRANSAMT"]) +
                          Convert.ToDouble(dr["ENTERAMT"]) +
                          Convert.ToDouble(dr["OTHERAMT"]) +
                          Convert.ToDouble(dr["ACCRUED_2"]) +
                          Convert.ToDouble(dr["FUND_PAID_EMPLOYER"]) +
                          Convert.ToDouble(dr["AG"]) +
                          Convert.ToDouble(dr["GROSSWAGE"]) +
                          Convert.ToDouble(dr["BONUS"]) +
                          Convert.ToDouble(dr["PROFIT"]) +
                          Convert.ToDouble(dr["DIRECTORFEE"]);

                    // In batch A or J the deduction columns count too. An employee whose only
                    // figure is a CPF contribution of 300 then has a total of 300 and stays; in
                    // any other batch that employee totals 0.
                    if (item.sBatchIndicator == "A" || item.sBatchIndicator == "J")
                    {
                        total = total +
                        Convert.ToDouble(dr["LIPD"]) +
                        Convert.ToDouble(dr["EECONTRIBUTE"]) +
                        Convert.ToDouble(dr["FUND1"]) +
                        Convert.ToDouble(dr["FUND2"])
                        ;
                    }

                    // Zero-total employees are dropped unless the batch is 'A'. A 'J' batch is not
                    // exempt, so there an employee whose total is still 0 after adding the
                    // deduction columns is removed.
                    if (total == 0 && item.sBatchIndicator != "A")
                    {
                        DataRow[] drRemove = dtEMP2.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                        if (drRemove.Length > 0)
                        {
                            // iZeroCount is a class-level counter. It numbers the lines of the
                            // zero-salary report, appears later as the first column of the
                            // non-ASCII report, and gives the zero-salary total.
                            iZeroCount = iZeroCount + 1;
                            sbZero.Append(irasSub.SpaceFill(0, 10, iZeroCount.ToString()));
                            sbZero.Append(irasSub.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                            sbZero.Append(irasSub.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                            sbZero.Append("\r\n");
                            // Every dtMAIN row with this EMP_NO is queued, so duplicate main rows
                            // for one employee are removed together.
                            for (int i = 0; i < drRemove.Length; i++)
                            {
                                remove.Add(drRemove[i]);
                            }
                        }
                    }
                }
                if (remove.Count > 0)
                {
                    foreach (DataRow dr in remove)
                    {
                        dtEMP2.Rows.Remove(dr);
                    }
                }

                dtRows = null;
                // Twelve decimal running totals collect the same rounded values that each detail
                // record writes, which keeps the trailer totals equal to the sums of the detail
                // fields.
                decimal sumTotalIncome = 0; decimal sumGROSSWAGE = 0; decimal sumBONUS = 0; decimal sumDIRECTORFEE = 0;
                decimal sumOTHERS = 0; decimal sumExempInc = 0; decimal sumIncBorneER = 0; decimal sumIncBorneEE = 0;
                decimal sumDONATION = 0; decimal sumCPF = 0; decimal sumdtRows0LIPD = 0; decimal sumdtRows0FUND2 = 0;

                // The output loop walks the rows left in dtMAIN, so zero-income employees removed
                // above are skipped. An employee without any income row is skipped at the continue
                // and gets no detail record.
                foreach (DataRow dr in dtMAIN.Rows)
                {

                    // drMBF is a new dtSummary row prepared for this employee. It only joins the
                    // table at the Rows.Add near the end of the loop, so an employee skipped by
                    // the continue leaves nothing in dtSummary.
                    DataRow drMBF = dtSummary.NewRow();
                    //Generating data for extraction file
                    dtRows = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                    if (dtRows == null || dtRows.Length == 0) continue;
                    // Blank cells become 0 before any Convert.ToDecimal below. Only the first
                    // income row of an employee is used for every amount in the record.
                    if (dtRows[0]["FUND1"].ToString().Trim() == string.Empty) dtRows[0]["FUND1"] = "0";
                    if (dtRows[0]["FUND2"].ToString().Trim() == string.Empty) dtRows[0]["FUND2"] = "0";
                    if (dtRows[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty) dtRows[0]["PROFIT_BEFORE_2003"] = 0;
                    if (dtRows[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty) dtRows[0]["PROFIT_AFTER_2003"] = 0;
                    if (dtRows[0]["BONUS"].ToString().Trim() == string.Empty) dtRows[0]["BONUS"] = 0;
                    if (dtRows[0]["DIRECTORFEE"].ToString().Trim() == string.Empty) dtRows[0]["DIRECTORFEE"] = 0;
                    if (dtRows[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty) dtRows[0]["LIFE_INSURANCE"] = 0;
                    if (dtRows[0]["VOLEMPEE"].ToString().Trim() == string.Empty) dtRows[0]["VOLEMPEE"] = 0;
                    if (dtRows[0]["NSP"].ToString().Trim() == string.Empty) dtRows[0]["NSP"] = 0;
                    if (dtRows[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty) dtRows[0]["INC_BORNE_ER"] = 0;
                    if (dtRows[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty) dtRows[0]["INC_BORNE_EE"] = 0;
                    if (dtRows[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty) dtRows[0]["OTHER_CPFEE"] = 0;
                    if (dtRows[0]["OTHER_CPFER"].ToString().Trim() == string.Empty) dtRows[0]["OTHER_CPFER"] = 0;
                    if (dtRows[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty) dtRows[0]["OVERSEA_CONT_EE"] = 0;
                    if (dtRows[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty) dtRows[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                    if (dtRows[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty) dtRows[0]["EXEMPT_INCOME"] = 0;
                    if (dtRows[0]["PROFIT"].ToString().Trim() == string.Empty) dtRows[0]["PROFIT"] = 0;
                    if (dtRows[0]["AG"].ToString().Trim() == string.Empty) dtRows[0]["AG"] = 0;

                    // decCalcExGra groups gratuity, notice pay, ex-gratia and other lump sums,
                    // each passed through RoundNumber with 3. Compensation is not part of it; it
                    // is written on its own at 483-493, and only for an approved retrenchment.
                    decimal decCalcExGra = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["GRATUITY_AMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["NOTICEPAY_AMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EX_GRATIA_AMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["OTHERS_AMT"]), 3);

                    // decCalcOthers sums the remaining income: commission, pension, transport,
                    // entertainment, other allowances, decCalcExGra, ACCRUED_2,
                    // FUND_PAID_EMPLOYER, EREXCESSVOL, PROFIT and AG. The same columns are later
                    // stored as OTHERS_ITEM_1 to OTHERS_ITEM_9 of the summary row.
                    decimal decCalcOthers = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["COMMISSIONAMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PENSIONAMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["TRANSAMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ENTERAMT"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["OTHERAMT"]), 3) +
                                            decCalcExGra +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ACCRUED_2"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND_PAID_EMPLOYER"]), 3) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EREXCESSVOL"]), 3)+
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PROFIT"].ToString()!=string.Empty ? dtRows[0]["PROFIT"].ToString().Trim():"0"),3)+
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["AG"].ToString() != string.Empty ? dtRows[0]["AG"].ToString().Trim() : "0"), 3);

                    decCalcOthers = CommonAdapter.RoundNumber(decCalcOthers, 0);

                    // TotalSalary is the detail record's total income. For example, wage 48000,
                    // bonus 4000, director fee 0 and others 1500 give 53500, which is written at
                    // positions 263-271 and added to sumTotalIncome.
                    decimal TotalSalary = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["GROSSWAGE"]), 0) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["BONUS"]), 0) +
                                            CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["DIRECTORFEE"]), 0) +
                                            decCalcOthers;

                    TotalSalary = CommonAdapter.RoundNumber(TotalSalary, 0);
                    bool isDir = false;

                    // isDir marks an employee treated as a director, which affects the ID type and
                    // the S45 field. With DIRECTOR in the occupation, a passport-only record is a
                    // director. An NRIC starting S or T with nationality code '301' counts only
                    // with a non-zero director fee. Any other non-empty NEW_IC counts when the
                    // nationality code is not '301'. Without DIRECTOR in the occupation, any
                    // non-zero director fee makes the employee a director.
                    if (dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                    {
                        if (dr["NEW_IC"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            isDir = true;
                        }
                        else if (dr["NEW_IC"].ToString().Trim() != "" && dr["IRAS_NAL_CODE"].ToString().Trim() == "301" &&
                            (dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                        {
                            if (Convert.ToDecimal(dtRows[0]["DIRECTORFEE"]) != 0)
                            {
                                isDir = true;
                            }
                        }
                        else if (dr["NEW_IC"].ToString().Trim() != "" || dr["NEW_IC"].ToString().Trim().StartsWith("S", StringComparison.Ordinal) ||
                                 dr["NEW_IC"].ToString().Trim().StartsWith("T", StringComparison.Ordinal))
                        {
                            if (dr["IRAS_NAL_CODE"].ToString().Trim() != "301") isDir = true;
                        }
                    }
                    else
                    {
                        if (Convert.ToDecimal(dtRows[0]["DIRECTORFEE"]) != 0)
                        {
                            isDir = true;
                        }
                    }
                    // Each detail record starts with record type '1'. sbUnicode gathers this
                    // record's free-text values so that one ASCII test per employee can flag
                    // non-ASCII content.
                    line1.Append(irasSub.SpaceFill(1, 1, "1"));
                    int byteCount = 0; int charCount = 0;
                    sbUnicode.Append(irasSub.SpaceFill(1, 1, "1"));

                    //ID Type 
                    if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                    {
                        // With an NRIC present, GetIDType derives the ID type from it and the NRIC
                        // fills positions 3-14, whatever other IDs the employee holds.
                        line1.Append(irasSub.SpaceFill(2, 2, irasSub.GetIDType(dr["NEW_IC"].ToString().Trim())));
                        line1.Append(irasSub.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));

                        sbUnicode.Append(irasSub.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                    }
                    else
                    {
                        // Without an NRIC, a director whose passport GetIDType classes as '6' is
                        // written with type 6 and the passport number. Any other director is
                        // written with type 4 and the work permit number.
                        if (isDir)
                        {
                            if (irasSub.GetIDType(dr["PASSPORT_NO"].ToString().Trim()) == "6")
                            {
                                line1.Append(irasSub.SpaceFill(2, 2, "6"));
                                line1.Append(irasSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));

                                sbUnicode.Append(irasSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                            }
                            else
                            {
                                line1.Append(irasSub.SpaceFill(2, 2, "4"));
                                line1.Append(irasSub.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));

                                sbUnicode.Append(irasSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                            }
                        }
                        else if (dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            line1.Append(irasSub.SpaceFill(2, 2, "6"));
                            line1.Append(irasSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));

                            sbUnicode.Append(irasSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                        else
                        {
                            line1.Append(irasSub.SpaceFill(2, 2, "4"));
                            line1.Append(irasSub.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));

                            sbUnicode.Append(irasSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                    }

                    #region
                    // The address letter is derived from this row's ADDRESSTYPE, including the '2'
                    // set by the POSTAL rewrite during validation: 1 gives L, 6 gives C, 2 gives
                    // F, and blank gives N.
                    string sAddType = dr["ADDRESSTYPE"].ToString().Trim();
                    if (sAddType == "1") sAddressType = "L";
                    if (sAddType == "6") sAddressType = "C";
                    if (sAddType == "2") sAddressType = "F";
                    if (sAddType == string.Empty) sAddressType = "N";
                    #endregion
                    //Employee name
                    line1.Append(irasSub.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));

                    sbUnicode.Append(irasSub.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));

                    //Address type
                    line1.Append(irasSub.SpaceFill(95, 95, sAddressType));

                    // A local address fills block, street, level, unit and postal code at 96-151
                    // and leaves 152-247 empty. The overseas branch below uses 152-241 instead.
                    if (sAddressType == "L")
                    {
                        line1.Append(irasSub.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                        line1.Append(irasSub.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                        line1.Append(irasSub.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                        line1.Append(irasSub.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                        line1.Append(irasSub.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                        line1.Append(irasSub.SpaceFill(152, 247, ""));

                        sbUnicode.Append(irasSub.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                        sbUnicode.Append(irasSub.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                        sbUnicode.Append(irasSub.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                        sbUnicode.Append(irasSub.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                        sbUnicode.Append(irasSub.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                    }
                    else if (sAddressType == "C" || sAddressType == "F")
                    {
                        // For C and F, the local fields 96-151 are blank and ADDRESS_COUNTRY is
                        // merged into ADDRESS3. A blank ADDRESS3 becomes the country, and a value
                        // equal to the country ignoring case is replaced by it. Anything else gets
                        // a comma and the country appended, so 'JOHOR' with country 'MALAYSIA'
                        // becomes 'JOHOR,MALAYSIA'.
                        line1.Append(irasSub.SpaceFill(96, 151, ""));
                        if (dr["ADDRESS3"].ToString().Trim() == string.Empty) dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        else if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        else dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();

                        // The three address parts are joined with spaces and passed to WordWrap
                        // with width 30. The result is split on '$', and at most the first three
                        // pieces are written, at 152-181, 182-211 and 212-241. With one or two
                        // pieces, the remaining fields are filled empty or with a space.
                        string sCheckAddress = dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim();
                        string sActualAddress = IRAS_eSubmission.WordWrap(sCheckAddress, 30);
                        string[] array = sActualAddress.Split('$');
                        if (array.Length >= 3)
                        {
                            line1.Append(irasSub.SpaceFill(152, 181, array[0].ToString()));
                            line1.Append(irasSub.SpaceFill(182, 211, array[1].ToString()));
                            line1.Append(irasSub.SpaceFill(212, 241, array[2].ToString().Trim()));

                            sbUnicode.Append(irasSub.SpaceFill(152, 181, array[0].ToString()));
                            sbUnicode.Append(irasSub.SpaceFill(182, 211, array[1].ToString()));
                            sbUnicode.Append(irasSub.SpaceFill(212, 241, array[2].ToString().Trim()));
                        }
                        else if (array.Length == 2)
                        {
                            line1.Append(irasSub.SpaceFill(152, 181, array[0].ToString()));
                            line1.Append(irasSub.SpaceFill(182, 211, array[1].ToString()));
                            line1.Append(irasSub.SpaceFill(212, 241, " "));

                            sbUnicode.Append(irasSub.SpaceFill(152, 181, array[0].ToString()));
                            sbUnicode.Append(irasSub.SpaceFill(182, 211, array[1].ToString()));
                        }
                        else
                        {
                            line1.Append(irasSub.SpaceFill(152, 181, array[0].ToString()));
                            line1.Append(irasSub.SpaceFill(182, 211, ""));
                            line1.Append(irasSub.SpaceFill(212, 241, ""));

                            sbUnicode.Append(irasSub.SpaceFill(152, 181, array[0].ToString()));
                        }
                        // F leaves the postal field 242-247 empty, while C writes POSTAL there.
                        // The country code at 248-250 is written only for F.
                        if (sAddressType == "F") line1.Append(irasSub.SpaceFill(242, 247, ""));
                        else
                        {
                            line1.Append(irasSub.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));

                            sbUnicode.Append(irasSub.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                        }
                    }
                    if (sAddressType == "F")
                    {
                        line1.Append(irasSub.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));

                        sbUnicode.Append(irasSub.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    }
                    else line1.Append(irasSub.SpaceFill(248, 250, " "));
                    // Nationality code, gender and date of birth follow at 251-262, with
                    // GetDateTimeString turning the stored date text into the record's date field.
                    line1.Append(irasSub.SpaceFill(251, 253, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(254, 254, dr["GENDER"].ToString().Trim()));

                    line1.Append(irasSub.SpaceFill(255, 262, irasSub.GetDateTimeString(dr["DOB"].ToString().Trim())));

                    //Total Income
                    line1.Append(irasSub.ZeroFill(263, 271, CommonAdapter.RoundNumber(TotalSalary, 0).ToString(), true, isNegative));

                    // The from and to dates of the employment period go to 272-287; the validation
                    // loop already required both to be present.
                    line1.Append(irasSub.SpaceFill(272, 279, irasSub.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                    line1.Append(irasSub.SpaceFill(280, 287, irasSub.GetDateTimeString(dr["TODATE"].ToString().Trim())));

                    // FUND2 and FUND1 use RoundNumber with 1, unlike the whole-number amounts
                    // around them, and the trailer sums them with the same precision.
                    line1.Append(irasSub.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND2"]), 1).ToString().Trim(), true, isNegative));

                    //CDAC, MBMF etc
                    line1.Append(irasSub.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND1"]), 1).ToString().Trim(), true, isNegative));

                    //CPF
                    line1.Append(irasSub.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EECONTRIBUTE"].ToString().Trim()), 0).ToString().Trim(), true, isNegative));

                    //LIPD
                    line1.Append(irasSub.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["LIPD"]), 0).ToString().Trim(), true, isNegative));

                    //Total salary etc
                    line1.Append(irasSub.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["GROSSWAGE"]), 0).ToString().Trim(), true, isNegative));

                    // Salary, bonus, director fee and decCalcOthers at 310-345 are the four parts
                    // added into TotalSalary, so together they make up the total at 263-271.
                    line1.Append(irasSub.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["BONUS"]), 0).ToString().Trim(), true, isNegative));

                    line1.Append(irasSub.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["DIRECTORFEE"]), 0).ToString().Trim(), true, isNegative));

                    line1.Append(irasSub.ZeroFill(337, 345, CommonAdapter.RoundNumber(decCalcOthers, 0).ToString().ToString(), true, isNegative));

                    //Profit
                    line1.Append(irasSub.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), true, isNegative));

                    //Amount of employment income - exempt in IRAS tax
                    line1.Append(irasSub.ZeroFill(355, 363, dtRows[0]["EXEMPT_INCOME"].ToString().Trim(), true, isNegative));

                    //Amount of employment income for which tax is borne by employer
                    line1.Append(irasSub.ZeroFill(364, 372, dtRows[0]["INC_BORNE_ER"].ToString().Trim(), true, isNegative));

                    //Fixed amount
                    line1.Append(irasSub.ZeroFill(373, 381, dtRows[0]["INC_BORNE_EE"].ToString().Trim(), true, isNegative));

                    // The indicator at 382 is Y for any non-zero AG. AG was set to 0 when blank at
                    // the top of the loop, so the conversion always receives a number.
                    if (dtRows[0]["AG"] != null)
                    {
                        if (Convert.ToDecimal(dtRows[0]["AG"]) != 0)
                        {
                            line1.Append(irasSub.SpaceFill(382, 382, "Y"));
                        }
                        else
                        {
                            line1.Append(irasSub.SpaceFill(382, 382, ""));
                        }
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(382, 382, ""));
                    }
                    // S45 is normalised by director status. For a director a blank becomes 'N';
                    // for anyone else 'N' becomes blank; other values pass through. So 'Y' stays
                    // 'Y' for both, while a blank gives 'N' for a director and stays blank
                    // otherwise.
                    string S45 = dtRows[0]["S45"].ToString().Trim();

                    if (isDir)
                        line1.Append(irasSub.SpaceFill(383, 383, S45 == "" ? "N" : S45));
                    else line1.Append(irasSub.SpaceFill(383, 383, S45 == "N" ? "" : S45));
                    // An INCOME_TAX_TAX of 'N' is written as blank at 384; P, F, H or any other
                    // value is written as it is.
                    string itt = dtRows[0]["INCOME_TAX_TAX"].ToString().Trim();
                    if (itt == "N") line1.Append(irasSub.SpaceFill(384, 384, ""));
                    else line1.Append(irasSub.SpaceFill(384, 384, itt));

                    // Position 385 is Y whenever decCalcExGra, the lump-sum group, is non-zero.
                    if (decCalcExGra != 0) line1.Append(irasSub.SpaceFill(385, 385, "Y"));
                    else line1.Append(irasSub.SpaceFill(385, 385, ""));
                    // A RETRENCH_APPROVED of 'Y' writes Y at 386 and 387 and the approval date at
                    // 388-395, and also lets compensation into 483-493. A value of 'N' writes N
                    // only at 387. Any other non-blank value, or blank, leaves all three fields
                    // empty.
                    string sRetirementPaySchemeVoluntaryScheme = "";
                    if (dtRows[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                    {
                        if (dtRows[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y") sRetirementPaySchemeVoluntaryScheme = "Y";
                    }
                    line1.Append(irasSub.SpaceFill(386, 386, sRetirementPaySchemeVoluntaryScheme));

                    if (dtRows[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                    {
                        if (dtRows[0]["RETRENCH_APPROVED"].ToString().Trim() != "N" && dtRows[0]["RETRENCH_APPROVED"].ToString().Trim() != "Y")
                            line1.Append(irasSub.SpaceFill(387, 387, ""));
                        else line1.Append(irasSub.SpaceFill(387, 387, dtRows[0]["RETRENCH_APPROVED"].ToString().Trim()));
                    }
                    else if (sRetirementPaySchemeVoluntaryScheme == "Y")
                    {
                        line1.Append(irasSub.SpaceFill(387, 387, "Y"));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(387, 387, ""));
                    }


                    if (dtRows[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                    {
                        line1.Append(irasSub.SpaceFill(388, 395, irasSub.GetDateTimeString(dtRows[0]["RETRENCH_APPR_DATE"].ToString())));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(388, 395, ""));
                    }

                    string sEOT = "";

                    // Position 396 is Y only for an employee terminated within item.sYear whose
                    // FIXED_HIRED_DATE falls before the 1969-01-01 cutoff. Formatting to
                    // yyyy-MM-dd and parsing again drops the time of day before the comparison.
                    // When sEOT is Y, the hire and termination dates at 597-612 are written
                    // without the same-year test.
                    if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                    {
                        if (Convert.ToDateTime(Convert.ToDateTime(dr["FIXED_HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            sEOT = "Y";
                        }
                    }

                    line1.Append(irasSub.SpaceFill(396, 396, sEOT));


                    // Either a non-zero EREXCESSVOL or a non-zero VOLEMPEE writes Y at 397.
                    // VOLEMPEE was defaulted to 0 above, so it always converts.
                    if (Convert.ToDouble(dtRows[0]["EREXCESSVOL"]) != 0)
                    {
                        line1.Append(irasSub.SpaceFill(397, 397, "Y"));
                    }
                    else if (Convert.ToDouble(dtRows[0]["VOLEMPEE"]) != 0)
                    {
                        line1.Append(irasSub.SpaceFill(397, 397, "Y"));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(397, 397, ""));
                    }
                    // EXEMPT_IND is copied trimmed to 398, and 399 is always left empty.
                    line1.Append(irasSub.SpaceFill(398, 398, dtRows[0]["EXEMPT_IND"].ToString().Trim() == string.Empty ? "" : dtRows[0]["EXEMPT_IND"].ToString().Trim()));

                    line1.Append(irasSub.SpaceFill(399, 399, ""));
                    // Commission start
                    line1.Append(irasSub.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, true, isNegative));

                    // The commission period and payment type at 411-427 are filled only when the
                    // commission amount is non-zero. With no commission they stay empty even if
                    // dates are stored.
                    if (Convert.ToDouble(dtRows[0]["COMMISSIONAMT"]) != 0)
                    {
                        line1.Append(irasSub.SpaceFill(411, 418, irasSub.GetDateTimeString(dr["COMMISSION_FROM"].ToString().Trim(), false)));
                        line1.Append(irasSub.SpaceFill(419, 426, irasSub.GetDateTimeString(dr["COMMISSION_TO"].ToString().Trim(), true)));
                        line1.Append(irasSub.SpaceFill(427, 427, dr["COMM_PAYMENT"].ToString().Trim()));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(411, 418, ""));
                        line1.Append(irasSub.SpaceFill(419, 426, ""));
                        line1.Append(irasSub.SpaceFill(427, 427, ""));
                    }

                    // Commission end
                    line1.Append(irasSub.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PENSIONAMT"]), 3).ToString(), 2, true, isNegative));
                    line1.Append(irasSub.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["TRANSAMT"]), 3).ToString(), 2, true, isNegative));
                    line1.Append(irasSub.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ENTERAMT"]), 3).ToString(), 2, true, isNegative));
                    line1.Append(irasSub.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["OTHERAMT"]), 3).ToString(), 2, true, isNegative));

                    line1.Append(irasSub.ZeroFill(472, 482, CommonAdapter.RoundNumber(decCalcExGra, 3).ToString().Trim(), 2, true, isNegative));
                    // Compensation is written only when the retrenchment flag computed above is Y;
                    // otherwise 483-493 gets the empty ZeroFill.
                    if (sRetirementPaySchemeVoluntaryScheme == "Y")
                    {
                        line1.Append(irasSub.ZeroFill(483, 493, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["COMPENSATION_AMT"]), 0).ToString(), 2, true, isNegative));
                    }
                    else
                    {
                        line1.Append(irasSub.ZeroFill(483, 493, "", true, isNegative));
                    }
                    // ACCRUED_1 is written at 494-504 but is not part of decCalcOthers or the
                    // total income, while ACCRUED_2 at 505-515 is.
                    line1.Append(irasSub.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ACCRUED_1"]), 3).ToString(), 2, true, isNegative));
                    line1.Append(irasSub.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ACCRUED_2"]), 3).ToString(), 2, true, isNegative));
                    line1.Append(irasSub.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, true, isNegative));
                    line1.Append(irasSub.ZeroFill(527, 537, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EREXCESSVOL"]), 3).ToString(), 2, true, isNegative)); //Superannuation
                    line1.Append(irasSub.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PROFIT"]), 3).ToString(), 2, true, isNegative));


                    // AG goes to 549-559 as its trimmed text when non-zero. A zero AG gets the
                    // empty ZeroFill instead of a written 0.
                    if (Convert.ToDecimal(dtRows[0]["AG"]) != Convert.ToDecimal(0))
                    {
                        line1.Append(irasSub.ZeroFill(549, 559, dtRows[0]["AG"].ToString().Trim(), 2, true, isNegative));
                    }
                    else
                    {
                        line1.Append(irasSub.ZeroFill(549, 559, "", true, isNegative));
                    }

                    // Positions 560-566 always carry a zero amount.
                    line1.Append(irasSub.ZeroFill(560, 566, "0", true, isNegative));

                    // Occupation is free text, so it is also added to sbUnicode for the ASCII
                    // test.
                    line1.Append(irasSub.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));


                    sbUnicode.Append(irasSub.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));

                    // The hire date at 597-604 is written for an sEOT employee, or when the
                    // employee was hired within item.sYear. A null HIRED_DATE skips the conversion
                    // and leaves the field empty.
                    if (sEOT == "Y")
                    {
                        line1.Append(irasSub.SpaceFill(597, 604, irasSub.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }

                    else if (dr["HIRED_DATE"] != DBNull.Value && Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        line1.Append(irasSub.SpaceFill(597, 604, irasSub.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(597, 604, ""));
                    }


                    // The termination date at 605-612 likewise appears only for sEOT or for a
                    // termination within item.sYear; a blank date gives an empty field.
                    if (sEOT == "Y")
                    {
                        line1.Append(irasSub.SpaceFill(605, 612, irasSub.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                    }
                    else if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                    {
                        if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            line1.Append(irasSub.SpaceFill(605, 612, irasSub.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            line1.Append(irasSub.SpaceFill(605, 612, ""));
                        }
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(605, 612, ""));
                    }

                    // The bonus approval date at 613-620 is empty when there is no bonus. A blank
                    // approval date, or one with a year of 1900 or earlier, gives 31 December of
                    // item.sYear. A year of 9999 gives an empty field and also clears the cell to
                    // DBNull. Any other value writes the stored date.
                    if (Convert.ToDouble(dtRows[0]["BONUS"]) == 0)
                    {
                        line1.Append(irasSub.SpaceFill(613, 620, ""));
                    }
                    else if (dtRows[0]["BONUS_APPROVAL"].ToString() == string.Empty || !(Convert.ToDateTime(dtRows[0]["BONUS_APPROVAL"]).Year > 1900))
                    {
                        line1.Append(irasSub.SpaceFill(613, 620, irasSub.GetDateTimeString((Convert.ToDateTime(Convert.ToInt16(item.sYear) + "-12-31")).ToShortDateString())));
                    }
                    else if (dtRows[0]["BONUS_APPROVAL"].ToString() != string.Empty && Convert.ToDateTime(dtRows[0]["BONUS_APPROVAL"]).Year == 9999)
                    {
                        dtRows[0]["BONUS_APPROVAL"] = DBNull.Value;
                        line1.Append(irasSub.SpaceFill(613, 620, ""));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(613, 620, irasSub.GetDateTimeString(dtRows[0]["BONUS_APPROVAL"].ToString().Trim())));
                    }

                    // The director fee approval date at 621-628 is written only for a non-zero
                    // director fee.
                    if (Convert.ToDouble(dtRows[0]["DIRECTORFEE"]) == 0)
                    {
                        line1.Append(irasSub.SpaceFill(621, 628, ""));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(621, 628, irasSub.GetDateTimeString(dtRows[0]["DIRECTOR_APPROVAL"].ToString().Trim())));
                    }
                    line1.Append(irasSub.SpaceFill(629, 688, dtRows[0]["FUND_DESC"].ToString().Trim()));
                    // The CPF fund name at 689-748 is only filled when the employee contribution
                    // is non-zero. A ddlNameofCpf value of '0' writes the literal name; any other
                    // choice writes the selected item's text.
                    if (Convert.ToDecimal(dtRows[0]["EECONTRIBUTE"]) != 0)
                    {
                        if (ddlNameofCpf.SelectedValue == "0") line1.Append(irasSub.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                        else line1.Append(irasSub.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                    }
                    else
                    {
                        line1.Append(irasSub.SpaceFill(689, 748, ""));
                    }
                    // BANK_ID takes position 749, and the record is then filled empty to 1200
                    // before the line ending.
                    line1.Append(irasSub.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));
                    line1.Append(irasSub.SpaceFill(750, 1200, "")); // end here
                    if (sFormat.ToUpper() == "EINCOMETAXAPI") line1.Append("\\r\\n");
                    else line1.Append("\r\n");


                    // Each sum adds the same rounded value written into the record above, so the
                    // trailer at positions 8-151 holds the column totals of the detail records.
                    sumTotalIncome = sumTotalIncome + CommonAdapter.RoundNumber(TotalSalary, 0);
                    sumGROSSWAGE = sumGROSSWAGE + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["GROSSWAGE"]), 0);
                    sumBONUS = sumBONUS + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["BONUS"]), 0);
                    sumDIRECTORFEE = sumDIRECTORFEE + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["DIRECTORFEE"]), 0);
                    sumOTHERS = sumOTHERS + CommonAdapter.RoundNumber(decCalcOthers, 0);
                    sumExempInc = sumExempInc + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EXEMPT_INCOME"]), 0);
                    sumIncBorneER = sumIncBorneER + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["INC_BORNE_ER"]), 0);
                    sumIncBorneEE = sumIncBorneEE + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["INC_BORNE_EE"]), 0);
                    sumCPF = sumCPF + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EECONTRIBUTE"]), 0);
                    sumDONATION = sumDONATION + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND1"]), 1);
                    sumdtRows0LIPD = sumdtRows0LIPD + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["LIPD"]), 0);
                    sumdtRows0FUND2 = sumdtRows0FUND2 + CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND2"]), 1);



                    //Verifies Non-unicode charcter
                    int byteCount2 = Encoding.ASCII.GetByteCount(sbUnicode.ToString());
                    // The per-employee ASCII test mirrors the column scan in the validation loop:
                    // a differing ASCII and UTF-8 byte count for sbUnicode means a non-ASCII
                    // character in one of the written text fields. Such an employee is listed in
                    // sbVideo, with the current iZeroCount value in the first column.
                    int charCount2 = Encoding.UTF8.GetByteCount(sbUnicode.ToString());
                    if (byteCount2 != charCount2)
                    {
                        bFlag = true;

                        sbVideo.Append(irasSub.SpaceFill(0, 10, iZeroCount.ToString()));
                        sbVideo.Append(irasSub.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                        sbVideo.Append(irasSub.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                        sbVideo.Append("\r\n");
                    }
                    // sbUnicode is replaced here so that the next employee's test covers only that
                    // employee's text.
                    byteCount = 0; charCount = 0;
                    sbUnicode = new StringBuilder();
                    // The summary's ID type label comes from NEW_IC alone. GetIDType codes 1, 2, 4
                    // and 6 become NRIC, FIN, WP and PP, and any other code is stored as returned.
                    string sIdType = irasSub.GetIDType(dr["NEW_IC"].ToString().Trim());
                    if (sIdType == "1") sIdType = "NRIC";
                    if (sIdType == "2") sIdType = "FIN";
                    if (sIdType == "4") sIdType = "WP";
                    if (sIdType == "6") sIdType = "PP";
                    drMBF["IDTYPE"] = sIdType;
                    drMBF["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                    // The summary row repeats the rounded values written into the detail record,
                    // so the two can be compared field by field.
                    drMBF["SALARY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["GROSSWAGE"]), 0);
                    drMBF["BONUS"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["BONUS"]), 0);
                    drMBF["DIRECTORFEE"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["DIRECTORFEE"]), 0);
                    drMBF["OTHERS"] = CommonAdapter.RoundNumber(decCalcOthers, 0);
                    drMBF["CPF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EECONTRIBUTE"]), 0);
                    drMBF["DONATION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND1"]), 1);
                    drMBF["MBF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND2"]), 1);
                    drMBF["PROFIT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PROFIT_BEFORE_2003"]), 0);
                    drMBF["HIRED_DATE"] = dr["HIRED_DATE"];
                    drMBF["TERMINATION_DATE"] = dr["TERMINATION_DATE"];

                    // IR8S is Y when excess or voluntary contributions are positive; otherwise it
                    // is N in batch A and blank in other batches. A8A follows the same pattern on
                    // AG. IR8B is Y or N on PROFIT in every batch.
                    if (Convert.ToDouble(dtRows[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(dtRows[0]["VOLEMPEE"]) > 0) drMBF["IR8S"] = "Y";
                    else if (item.sBatchIndicator == "A") drMBF["IR8S"] = "N";
                    else drMBF["IR8S"] = "";

                    if (dtRows[0]["AG"] != null)
                    {
                        if (Convert.ToDecimal(dtRows[0]["AG"]) != 0)
                            drMBF["A8A"] = "Y";
                        else
                        {
                            if (item.sBatchIndicator == "A") drMBF["A8A"] = "N";
                            else drMBF["A8A"] = "";
                        }
                    }
                    else { if (item.sBatchIndicator == "A") drMBF["A8A"] = "N"; else drMBF["A8A"] = ""; }
                    if (Convert.ToDecimal(dtRows[0]["PROFIT"]) > 0) drMBF["IR8B"] = "Y";
                    else drMBF["IR8B"] = "N";
                    // OTHERS_ITEM_1 groups transport, entertainment and other allowances. Together
                    // with items 2 to 9, it covers each component of decCalcOthers once.
                    drMBF["OTHERS_ITEM_1"] = CommonAdapter.RoundNumber(
                                                CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["TRANSAMT"]), 3) +
                                                CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ENTERAMT"]), 3) +
                                                CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["OTHERAMT"]), 3), 0);
                    drMBF["OTHERS_ITEM_2"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["COMMISSIONAMT"]), 0);
                    drMBF["OTHERS_ITEM_3"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PENSIONAMT"]), 0);
                    drMBF["OTHERS_ITEM_4"] = CommonAdapter.RoundNumber(decCalcExGra, 0);
                    drMBF["OTHERS_ITEM_5"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["ACCRUED_2"]), 0);
                    drMBF["OTHERS_ITEM_6"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["FUND_PAID_EMPLOYER"]), 0);
                    drMBF["OTHERS_ITEM_7"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["EREXCESSVOL"]), 0);
                    drMBF["OTHERS_ITEM_8"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["PROFIT"].ToString() != string.Empty ? dtRows[0]["PROFIT"].ToString().Trim() : "0"), 0);
                    drMBF["OTHERS_ITEM_9"] = CommonAdapter.RoundNumber(Convert.ToDecimal(dtRows[0]["AG"].ToString() != string.Empty ? dtRows[0]["AG"].ToString().Trim() : "0"), 0);
                    dtSummary.Rows.Add(drMBF);
                    // For the API format, each employee also gets a dtIrasDataEmpNo row keyed by
                    // EMPCODE and NRIC, with DOCUMENTID IR8A. ACTIVE is T when
                    // PayrollSession.XQuery joined with EMSGlobal.UserQuery() is non-empty, and F
                    // otherwise.
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        DataRow drIrasData = dtIrasDataEmpNo.NewRow();
                        drIrasData["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                        drIrasData["ID"] = dr["NEW_IC"].ToString().Trim();
                        drIrasData["DOCUMENTID"] = "IR8A";
                        if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty) drIrasData["ACTIVE"] = "T";
                        else drIrasData["ACTIVE"] = "F";
                        dtIrasDataEmpNo.Rows.Add(drIrasData);
                    }
                }
                //Section C
                line1.Append(irasSub.SpaceFill(1, 1, "2"));
                // The trailer begins with record type '2'. Its count is dtMAIN.Rows.Count after
                // the zero-income removal, not a count of the detail records actually written.
                line1.Append(irasSub.SpaceFill(2, 7, dtMAIN.Rows.Count.ToString()));
                // Each sum passes through Convert.ToInt64, which rounds half to even. A whole
                // total such as 53500 is unchanged, while a one-decimal donation sum of 12.5
                // becomes 12 and 13.5 becomes 14.
                line1.Append(irasSub.ZeroFill(8, 19, Convert.ToInt64(sumTotalIncome).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(20, 31, Convert.ToInt64(sumGROSSWAGE).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(32, 43, Convert.ToInt64(sumBONUS).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(44, 55, Convert.ToInt64(sumDIRECTORFEE).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(56, 67, Convert.ToInt64(sumOTHERS).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(68, 79, Convert.ToInt64(sumExempInc).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(80, 91, Convert.ToInt64(sumIncBorneER).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(92, 103, Convert.ToInt64(sumIncBorneEE).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(104, 115, Convert.ToInt64(sumDONATION).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(116, 127, Convert.ToInt64(sumCPF).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(128, 139, Convert.ToInt64(sumdtRows0LIPD).ToString(), true, isNegative));
                line1.Append(irasSub.ZeroFill(140, 151, Convert.ToInt64(sumdtRows0FUND2).ToString(), true, isNegative));

                line1.Append(irasSub.SpaceFill(152, 1200, "")); // end here
                if (sFormat.ToUpper() == "EINCOMETAXAPI") line1.Append("\\r\\n");
                else line1.Append("\r\n");

                // Output is registered only when dtMAIN still has rows; otherwise line1 is cleared
                // and nothing is added, and the method still returns true.
                if (dtMAIN != null && dtMAIN.Rows.Count > 0)
                {
                    // sbList and fileNameLsit receive the IR8A text and the file name from
                    // txtIR8A. The zero-salary name added later keeps its text in
                    // Session['session_zeropayemp'] rather than in sbList.
                    sbList.Add(line1);
                    fileNameLsit.Add(txtIR8A.Text);

                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        // For the API format, the whole text goes into one dtIrasData row, with
                        // NAME '8' and the employee count in TOTAL.
                        DataRow dr = dtIrasData.NewRow();
                        dr["DATA"] = line1.ToString();
                        dr["NAME"] = "8";
                        dr["TOTAL"] = dtMAIN.Rows.Count;
                        dtIrasData.Rows.Add(dr);
                    }


                    // The zero-salary file is offered only when at least one employee was dropped
                    // and chkGeneratePayZero is checked. sbZero, closed with a rule line and the
                    // count, is then kept in Session.
                    if (iZeroCount > 0 && chkGeneratePayZero.Checked)
                    {
                        fileNameLsit.Add("ZeroSalaryEmployee.txt");
                        if (iZeroCount > 0)
                        {
                            sbZero.Append("----------------------------------------------------------------------");
                            sbZero.Append("\r\n");
                            sbZero.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());
                            Session["session_zeropayemp"] = sbZero;
                        }
                        else
                        {
                            Session["session_zeropayemp"] = null;
                        }
                    }

                    // The non-ASCII report joins sbList, together with its file name, only when
                    // bFlag was set for at least one employee.
                    if (bFlag)
                    {
                        sbVideo.Append("----------------------------------------------------------------------");
                        sbList.Add(sbVideo);
                        fileNameLsit.Add("UnicodeCharacterFound.txt");
                    }

                }
                else
                {
                    line1.Clear();
                }
                // Session['total_ir8a'] holds the employee count after zero-income removal, and it
                // is set whether or not any output was registered.
                Session["total_ir8a"] = dtMAIN.Rows.Count.ToString();
                return true;
            }
        }
    }
}
