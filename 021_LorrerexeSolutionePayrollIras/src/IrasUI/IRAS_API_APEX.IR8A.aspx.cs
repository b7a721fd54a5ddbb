/*
 * Checks one year's employer header and employee payroll rows, then builds a fixed-width IR8A
 * submission text with one header record, one detail record per paying employee and one trailer
 * record of totals, each spanning columns 1 to 1200. GetIR8AParameter loads main and income tables
 * into DbConn.dbDataSet, and the checks and the generator read them by table name. Any failed
 * check is written through ErrorLog and the method returns false before any text is built.
 * Employees whose summed pay is exactly zero are removed from the main table first, so they get no
 * detail record and are not counted in the trailer. The finished text, per-employee summary rows
 * and optional API rows go to caller-supplied tables, the shared sbList and fileNameLsit lists,
 * and Session.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Services;
using System.Web.UI;
using System.Text;

using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.IO;

using System.Web.Configuration;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when a header or employee check fails or the parameter query fails, and
        /// true once the text has been built. dtSummary is dereferenced for every employee that has
        /// an income row, so callers must pass it whenever data exists. dtIrasData and
        /// dtIrasDataEmpNo are written only when sFormat is EINCOMETAXAPI, and must then be
        /// non-null.
        /// </summary>
        private bool GetIR8A2015(CommonClass item, DataTable dtSummary = null, DataTable dtIrasData = null
            , DataTable dtIrasDataEmpNo = null)
        {
            // The employee filters on item are set before either database call, because
            // GeteSubmissionHeader and GetIR8AParameter both receive item and read from it.
            item.sEmployeeList = Api_IR8A_All;
            item.sEmp2 = Api_IR8A_All;
            item.sEmpAll_SP = Api_IR8A;
            // A fresh DataSet is assigned so the tables GetIR8AParameter loads are found by name
            // below (dt_IR8E_MAIN, dt_IR8E_INCOME, dtAppendix) with no tables left from an earlier
            // call.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT rpt = new IRAS_REPORT();
            // obj supplies the ID-format checks and the SpaceFill, ZeroFill, GetIDType and
            // GetDateTimeString helpers used to lay out every field of the submission.
            IRAS_eSubmission obj = new IRAS_eSubmission();
            String sIRASAlert = String.Empty;
            // Set by every failed check and never cleared, so one bad field is enough to stop
            // generation. All checks in a pass still run, so every problem in that pass is logged
            // together.
            Boolean bValidateErr = false;
            // Passed unchanged as the last argument of every ZeroFill call for detail and trailer
            // amounts.
            bool bIsNegativeFund = item.IsNegative;
            DataTable dtGetEsubmissionHeader = new DataTable();
            // bResult is a class field, not a local. The call fills dtGetEsubmissionHeader with
            // the employer rows used for both the header checks and the header record.
            bResult = rpt.GeteSubmissionHeader(ref DbConn, false, item, ref dtGetEsubmissionHeader);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }
            // Receives the header record, then each detail record, then the trailer, in that
            // order. The order of Append calls within a record must follow the rising column
            // ranges, because nothing positions a field other than what was appended before it.
            StringBuilder strIR8A_h = new StringBuilder();
            // Holds only the text fields of the current employee's detail record. It is used to
            // detect non-ASCII characters per employee and is replaced with a new builder after
            // each employee.
            StringBuilder strUnicodeChar = new StringBuilder();

            #region Data validation
            // Header checks run on each header row. The method returns false right after this loop
            // if any fail, so the employee checks below never run against a bad header.
            foreach (DataRow dr in dtGetEsubmissionHeader.Rows)
            {
                // COMPANY_TYPE must trim to one of 1, 4, 5, 6 or 9. Any other value, blank
                // included, is logged.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4"
                    && dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6"
                    && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bValidateErr = true;
                }
                // Only an upper bound is enforced: with the current year Y, a YEAR of Y+1 passes
                // and Y+2 fails. No lower bound is checked here, whatever the message says. A
                // non-numeric or out-of-range YEAR makes Convert.ToInt16 throw.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bValidateErr = true;
                }
                // This fires when PAYER_ID is blank or outside the listed codes.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8"
                    && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I"
                    && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U"
                    || (dr["PAYER_ID"].ToString().Trim() == ""))
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bValidateErr = true;
                }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bValidateErr = true;
                }
                // The trimmed test comes first, so an empty string short-circuits the OR before
                // Substring(0, 1) could run on it. The second test rejects a name whose untrimmed
                // first character is a space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bValidateErr = true;
                }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bValidateErr = true;
                }
                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    bValidateErr = true;
                }
                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    bValidateErr = true;
                }
            }
            // Stops before GetIR8AParameter runs, so employee data is not loaded when the header
            // is invalid.
            if (bValidateErr)
            {
                return false;
            }
            #endregion
            #region Generate File
            TotalCount total;
            total = new TotalCount();
            // Loads the employee tables into DbConn.dbDataSet and fills total, ZerorizeList and
            // CheckList8A through ref. The last two are class fields not used further in this
            // method.
            bResult = rpt.GetIR8AParameter(ref DbConn, false, item, ref total, ref ZerorizeList, ref CheckList8A);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                ErrorLog(ErrorModule.APPENDIX8A, DbConn.ErrMsg, "", "");
                CloseDB();
                return false;
            }
            DataTable dt;
            DataTable dtIRDT1;
            // dt and dtMain below refer to the same dt_IR8E_MAIN table, so rows removed through
            // dtMain also vanish from dt.
            dt = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            dtIRDT1 = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
            string sAddressType = string.Empty;
            string sValue;
            // Reused for each employee to hold the income rows whose EMP_NO matches the current
            // main row. Later code reads only the first match.
            DataRow[] drdt1 = null;

            #endregion
            #region Data Validation
            // These text columns are passed to CheckValidChars for every main row. A non-empty
            // return is the message to log for that column.
            List<string> list = new List<string>() { "EMP_NAME", "BLOCKNO", "STREETNAME", "UNIT", "LEVEL", "ADDRESS1", "ADDRESS2", "ADDRESS3", "OCCUPATION" };
            foreach (DataRow drdata in dt.Rows)
            {
                foreach (string columnname in list)
                {
                    string strCheckValidChars = CheckValidChars(columnname, drdata[columnname].ToString());
                    if (!string.IsNullOrEmpty(strCheckValidChars))
                    {
                        ErrorLog(ErrorModule.IR8A, strCheckValidChars, drdata["EMP_NO"].ToString(), "0");
                        bValidateErr = true;
                    }
                }
                // The EMP_NO value is put into the Select filter between single quotes, so the
                // income lookup matches on the exact stored text.
                drdt1 = dtIRDT1.Select("EMP_NO='" + drdata["EMP_NO"].ToString() + "'");
                //NRIC-Identification Number of the employee
                if (drdata["NEW_IC"].ToString().Trim() == "" && drdata["EMP_PASS_AC_NO"].ToString().Trim() == ""
                    && drdata["PASSPORT_NO"].ToString().Trim() == "")
                {

                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", drdata["EMP_NO"].ToString(), "2,3");
                    bValidateErr = true;
                }
                // ID rules when NEW_IC is blank: a work permit number is format-checked by
                // ValidateWp. Failing that, a passport is allowed only for an occupation
                // containing DIRECTOR or SEAMAN. A blank occupation skips the passport check.
                if (drdata["NEW_IC"].ToString().Trim() == "")
                {
                    bool donOTBlockforNonResCrew = false;
                    if (drdata["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool bChkWP;
                        bChkWP = obj.ValidateWp(drdata["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!bChkWP)
                        {
                            ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drdata["EMP_NO"].ToString(), "3");
                            bValidateErr = true;
                        }
                    }
                    else if (drdata["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        if (drdata["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            // The flag ends true only when the upper-cased occupation contains
                            // neither word. For example, DIRECTOR sets it false at once, and
                            // SEAMAN turns it back to false in the second test, so only other
                            // occupations are logged.
                            if (!drdata["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                donOTBlockforNonResCrew = true;
                            }
                            if (donOTBlockforNonResCrew)
                            {
                                donOTBlockforNonResCrew = false;
                                if (!drdata["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    donOTBlockforNonResCrew = true;
                                }
                            }
                            if (donOTBlockforNonResCrew)
                            {
                                ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", drdata["EMP_NO"].ToString(), "2 and 3");
                                bValidateErr = true;
                            }
                        }

                    }
                }
                else
                {
                    //NRIC
                    bool bResultValidateNRIC = obj.ValidateNRIC(drdata["NEW_IC"].ToString().Trim());
                    if (!bResultValidateNRIC)
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", drdata["EMP_NO"].ToString(), "3");
                        bValidateErr = true;
                    }
                }
                if (drdata["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", drdata["EMP_NO"].ToString(), "4");
                    bValidateErr = true;
                }
                if (drdata["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", drdata["EMP_NO"].ToString(), "");
                    bValidateErr = true;
                }
                // A POSTAL that trims to five characters, or is all zeros or all nines, is treated
                // as overseas below.
                bool bpostalcode5 = false;
                if (drdata["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (drdata["POSTAL"].ToString().Trim().Length == 5)
                        bpostalcode5 = true;
                }

                // The row is rewritten in place: address type becomes 2, country code 304 and
                // POSTAL is cleared. These changed values are what the file generator later
                // writes, and the type 2 checks below now apply to the row.
                if (drdata["POSTAL"].ToString().Trim() == "000000" || drdata["POSTAL"].ToString().Trim() == "999999"
                    || bpostalcode5)
                {
                    drdata["ADDRESSTYPE"] = "2";
                    drdata["IRAS_COUNTRY_CODE"] = "304";
                    sAddressType = "F";
                    drdata["POSTAL"] = "";
                }
                // A blank or 0 address type fails here. Because generation only runs once every
                // check passes, the detail record never meets those values.
                if (drdata["ADDRESSTYPE"].ToString().Trim() == string.Empty || drdata["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", drdata["EMP_NO"].ToString(), "");
                    bValidateErr = true;
                }
                // Local addresses are checked on POSTAL_CODE, while the record later writes the
                // POSTAL column. Length must be exactly 6 and must not be the all-zero or all-nine
                // value.
                if (drdata["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    sAddressType = "L";
                    if (drdata["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", drdata["EMP_NO"].ToString(), "6e");
                        bValidateErr = true;
                    }
                    else
                    {
                        if (drdata["POSTAL_CODE"].ToString().Trim().Length != 6)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", drdata["EMP_NO"].ToString(), "6e");
                            bValidateErr = true;
                        }
                        else
                        {
                            if (drdata["POSTAL_CODE"].ToString().Trim() == "000000" || drdata["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", drdata["EMP_NO"].ToString(), "6e");
                                bValidateErr = true;
                            }
                        }
                    }
                    if (drdata["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", drdata["EMP_NO"].ToString(), "6a");
                        bValidateErr = true;
                    }
                    if (drdata["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", drdata["EMP_NO"].ToString(), "6b");
                        bValidateErr = true;
                    }
                    // Unit and level must be both filled or both blank. Each direction logs its
                    // own message.
                    if (drdata["UNIT"].ToString().Trim() != string.Empty && drdata["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", drdata["EMP_NO"].ToString(), "6c");
                        bValidateErr = true;
                    }
                    if (drdata["LEVEL"].ToString().Trim() != string.Empty && drdata["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", drdata["EMP_NO"].ToString(), "6d");
                        bValidateErr = true;
                    }
                }
                if (drdata["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    sAddressType = "C";
                    if (drdata["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", drdata["EMP_NO"].ToString(), "6G");
                        bValidateErr = true;
                        if (drdata["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", drdata["EMP_NO"].ToString(), "6H");
                            bValidateErr = true;
                        }
                    }
                    if (drdata["ADDRESS2"].ToString().Trim() == "")
                    {
                        drdata["ADDRESS3"] = string.Empty;
                    }
                    // This test uses the untrimmed POSTAL, so a value of spaces alone is not seen
                    // as blank here.
                    if (drdata["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", drdata["EMP_NO"].ToString(), "6i");
                        bValidateErr = true;
                    }
                    if (drdata["POSTAL"].ToString().Trim() == "000000" || drdata["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", drdata["EMP_NO"].ToString(), "6i");
                        bValidateErr = true;
                    }
                }
                if (drdata["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    sAddressType = "F";
                    if (drdata["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", drdata["EMP_NO"].ToString(), "6J");
                        bValidateErr = true;
                    }
                    else
                    {
                        // Only 301 is rejected by the shown condition. Blank country codes were
                        // caught by the branch above.
                        if (drdata["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", drdata["EMP_NO"].ToString(), "6J");
                            bValidateErr = true;
                        }
                    }
                }
                // The logged key joins EMP_NO and NATIONAL_CODE with a hyphen, so the log shows
                // which nationality had no mapped code.
                if (drdata["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.",
                        drdata["EMP_NO"].ToString().Trim() + "-" + drdata["NATIONAL_CODE"].ToString().Trim(), "7");
                    bValidateErr = true;
                }
                if (drdata["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", drdata["EMP_NO"].ToString(), "8");
                    bValidateErr = true;
                }
                if (drdata["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", drdata["EMP_NO"].ToString(), "9");
                    bValidateErr = true;
                }
                if (string.IsNullOrEmpty(drdata["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", drdata["EMP_NO"].ToString(), "11A");
                    bValidateErr = true;
                }
                if (string.IsNullOrEmpty(drdata["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", drdata["EMP_NO"].ToString(), "11B");
                    bValidateErr = true;
                }
                // Both dates must be present before they are compared. Equal dates pass, and a
                // FROMDATE later than TODATE is logged.
                if (!string.IsNullOrEmpty(drdata["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(drdata["TODATE"].ToString().Trim()))
                    if (Convert.ToDateTime(drdata["FROMDATE"]) > Convert.ToDateTime(drdata["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", drdata["EMP_NO"].ToString(), "11B");
                        bValidateErr = true;
                    }
                // Runs only when EXEMPT_IND is non-blank and IsExampTrue accepts it. Both a blank
                // EXEMPT_INCOME and one that converts to 0 log the same message.
                if (drdt1[0]["EXEMPT_IND"].ToString().Trim() != string.Empty && IsExampTrue(drdt1[0]["EXEMPT_IND"].ToString().Trim()))
                {
                    if (!string.IsNullOrEmpty(drdt1[0]["EXEMPT_INCOME"].ToString()))
                    {
                        if (Convert.ToDouble(drdt1[0]["EXEMPT_INCOME"].ToString()) == 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", drdata["EMP_NO"].ToString(), "20");
                            bValidateErr = true;
                        }
                    }
                    else
                    {
                        ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", drdata["EMP_NO"].ToString(), "20");
                        bValidateErr = true;
                    }
                }
                // Borne-by rules on INCOME_TAX_TAX: P needs INC_BORNE_ER present, F or H need
                // INC_BORNE_ER blank or zero, H needs INC_BORNE_EE present, and F or P need
                // INC_BORNE_EE blank or zero.
                if (drdt1[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (drdt1[0]["INC_BORNE_ER"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", drdata["EMP_NO"].ToString(), "21");
                        bValidateErr = true;
                    }
                }

                if (drdt1[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || drdt1[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(drdt1[0]["INC_BORNE_ER"].ToString()))
                    {
                        if (Convert.ToDouble(drdt1[0]["INC_BORNE_ER"]) != 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", drdata["EMP_NO"].ToString(), "21");
                            bValidateErr = true;
                        }
                    }
                }

                if (drdt1[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (drdt1[0]["INC_BORNE_EE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", drdata["EMP_NO"].ToString(), "22");
                        bValidateErr = true;
                    }
                }
                if (drdt1[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || drdt1[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (!string.IsNullOrEmpty(drdt1[0]["INC_BORNE_EE"].ToString().Trim()))
                    {
                        if (Convert.ToDouble(drdt1[0]["INC_BORNE_EE"]) != 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", drdata["EMP_NO"].ToString(), "22");
                            bValidateErr = true;
                        }
                    }
                }
            }
            // A second pass over all columns of dt. Only columns for which
            // ColumnNameCheckingForUniCode returns non-empty text are checked, and that text
            // becomes the field label in the logged message.
            foreach (DataRow drdata in dt.Rows)
            {
                foreach (DataColumn dtc in dt.Columns)
                {
                    if (ColumnNameCheckingForUniCode(dtc.ColumnName) != string.Empty)
                    {
                        string sColumn = drdata[dtc].ToString().Trim();
                        if (sColumn == string.Empty)
                            continue;
                        // ASCII encoding counts one byte per character, while UTF-8 uses two or
                        // more for any non-ASCII character, so the counts differ only when such a
                        // character is present. For example, "José" gives 4 ASCII bytes and 5
                        // UTF-8 bytes.
                        int sLenByte = System.Text.Encoding.ASCII.GetByteCount(sColumn.ToString());
                        int sLenUTF8 = System.Text.Encoding.UTF8.GetByteCount(sColumn.ToString());
                        if (sLenByte != sLenUTF8)
                        {
                            ErrorLog(ErrorModule.IR8A, "invalid character found in " + ColumnNameCheckingForUniCode(dtc.ColumnName) + " : [ " + sColumn + " ]", drdata["EMP_NO"].ToString(), "");
                            bValidateErr = true;
                        }
                    }
                }
            }
            #endregion
            // Returns before any record is built, so a failed employee check leaves sbList,
            // fileNameLsit and Session untouched.
            if (bValidateErr)
            {
                return false;
            }

            #region Generate File

            // The page's batch dropdown value J is written into the header as A.
            // item.sBatchIndicator, tested later, is a separate value and is not remapped.
            string sBatchIndicator = ddlBatchIndi.SelectedValue;
            if (sBatchIndicator == "J") sBatchIndicator = "A";

            // Header record: type 0, then employer fields from column 1 up to the padding that
            // ends at column 1200.
            foreach (DataRow dr in dtGetEsubmissionHeader.Rows)
            {
                strIR8A_h.Append(obj.SpaceFill(1, 1, "0"));
                strIR8A_h.Append(obj.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(7, 8, "08"));
                strIR8A_h.Append(obj.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                strIR8A_h.Append(obj.SpaceFill(222, 222, sBatchIndicator));
                // The header date field is filled from the current date, not from any date stored
                // in the data.
                strIR8A_h.Append(obj.SpaceFill(223, 230, obj.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                strIR8A_h.Append(obj.SpaceFill(231, 260, ""));
                strIR8A_h.Append(obj.SpaceFill(261, 270, "IR8A"));
                strIR8A_h.Append(obj.SpaceFill(271, 1200, ""));
                // For the API format the verbatim string adds the four characters backslash, r,
                // backslash, n instead of a real carriage return and line feed, so the whole text
                // travels as one line with escaped line breaks. The same choice closes every
                // record below.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    strIR8A_h.Append(@"\r\n");
                else
                    strIR8A_h.Append("\r\n");
            }

            // To add the zerosalary
            StringBuilder strZeroPayStaff = new StringBuilder();
            // Lists employees whose text fields hold non-ASCII characters. It is added as an
            // output file only when at least one is found.
            StringBuilder strUnicodeFound = new StringBuilder();
            bool bUnicodeChkFound = false;
            // The zero-pay report heading is written only when the checkbox is ticked. Rows are
            // appended below either way, but the report is stored only when the box is checked.
            if (chkGeneratePayZero.Checked)
            {
                strZeroPayStaff.Append(obj.SpaceFill(0, 10, "SRNO"));
                strZeroPayStaff.Append(obj.SpaceFill(15, 30, "EMP NO"));
                strZeroPayStaff.Append(obj.SpaceFill(35, 100, "EMP NAME"));
                strZeroPayStaff.Append("\r\n");
                strZeroPayStaff.Append("----------------------------------------------------------------------");
                strZeroPayStaff.Append("\r\n");
                strZeroPayStaff.Append("\r\n");
            }
            DataTable dtMain;
            dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            List<DataRow> lstDrToDel;
            lstDrToDel = new List<DataRow>();
            // Employees with rows in dtAppendix are skipped by the zero-pay test, so they are
            // never removed even when their amounts sum to zero.
            DataTable dtAppendix = DbConn.dbDataSet.Tables["dtAppendix"];
            foreach (DataRow dr in dtIRDT1.Rows)
            {
                if (dtAppendix != null && dtAppendix.Rows.Count > 0)
                {
                    DataRow[] asResult = dtAppendix.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (asResult != null && asResult.Length > 0)
                    {
                        continue;
                    }
                }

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

                double Att1;
                // Att1 is the employee's total pay used only to decide removal. It is a double sum
                // of the listed income columns and includes COMPENSATION_AMT, which the reported
                // totals below leave out.
                Att1 = Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["COMPENSATION_AMT"])
                    + Convert.ToDouble(dr["NOTICEPAY_AMT"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"])
                    + Convert.ToDouble(dr["OTHERS_AMT"]) + Convert.ToDouble(dr["COMMISSIONAMT"])
                    + Convert.ToDouble(dr["EREXCESSVOL"]) + Convert.ToDouble(dr["PENSIONAMT"])
                    + Convert.ToDouble(dr["TRANSAMT"]) + Convert.ToDouble(dr["ENTERAMT"])
                    + Convert.ToDouble(dr["OTHERAMT"]) + Convert.ToDouble(dr["ACCRUED_2"])
                    + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"])
                    + Convert.ToDouble(dr["AG"]) + Convert.ToDouble(dr["GROSSWAGE"])
                    + Convert.ToDouble(dr["BONUS"]) + Convert.ToDouble(dr["PROFIT"])
                    + Convert.ToDouble(dr["DIRECTORFEE"]);
                // For batch A or J, fund and contribution columns also count, so an employee with
                // only LIPD, EECONTRIBUTE, FUND1 or FUND2 amounts is kept.
                if (item.sBatchIndicator == "A" || item.sBatchIndicator == "J")
                {
                    Att1 = Att1 + Convert.ToDouble(dr["LIPD"]) + Convert.ToDouble(dr["EECONTRIBUTE"])
                        + Convert.ToDouble(dr["FUND1"]) + Convert.ToDouble(dr["FUND2"]);
                }
                // Only an exact zero removes an employee. For example, GROSSWAGE 0.01 with all
                // else 0 gives Att1 0.01, and the employee stays.
                if (Att1 == 0)
                {
                    // iZeroCount is a class field that is incremented here and not reset in this
                    // method. Its value serves both as the report serial number and as the test
                    // for storing the report.
                    DataRow[] results = dtMain.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (results.Length > 0)
                    {
                        iZeroCount++;
                        strZeroPayStaff.Append(obj.SpaceFill(0, 10, iZeroCount.ToString()));
                        strZeroPayStaff.Append(obj.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                        strZeroPayStaff.Append(obj.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                        strZeroPayStaff.Append("\r\n");
                        // Matching main rows are collected rather than removed, and they are taken
                        // out only after the income loop ends.
                        for (int i = 0; i < results.Length; i++)
                        {
                            lstDrToDel.Add(results[i]);
                        }
                    }
                }
            }
            // remove record that is not paying
            if (lstDrToDel.Count > 0)
            {
                foreach (DataRow d in lstDrToDel)
                {
                    // Because dt is this same table, removed employees get no detail record and
                    // are excluded from dt.Rows.Count in the trailer and in Session["total_ir8a"].
                    dtMain.Rows.Remove(d);
                }
            }

            drdt1 = null;
            // Running totals for the trailer. Each one adds the same rounded value that is written
            // into the matching detail field, so the trailer agrees with the sum of the detail
            // records.
            decimal dcTotalGrossIncomeCash = 0;
            decimal dcTotalSalaryCash = 0;
            decimal dcTotalBonusCash = 0;
            decimal dcTotalDirectorFeeCash = 0;
            decimal dcTotalOthersCash = 0;
            decimal dcTotalGrossIncomeCashNe = 0;
            decimal dcTotalBonusCashNe = 0;
            decimal dcTotalDirectorFeeCashNe = 0;
            decimal dcTotalDonationCash = 0;
            decimal dcTotalCPFCash = 0;
            decimal dcTotalLIP = 0;
            decimal dcTotalMBFCash = 0;

            // Detail loop: one record per remaining main row. A row with no income match is
            // skipped with continue, and its new summary row is never added.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow dr2 = dtSummary.NewRow();
                drdt1 = dtIRDT1.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                if (drdt1 == null || drdt1.Length == 0)
                    continue;
                if (drdt1[0]["FUND1"].ToString().Trim() == string.Empty) drdt1[0]["FUND1"] = "0";
                if (drdt1[0]["FUND2"].ToString().Trim() == string.Empty) drdt1[0]["FUND2"] = "0";
                if (drdt1[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty) drdt1[0]["PROFIT_BEFORE_2003"] = 0;
                if (drdt1[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty) drdt1[0]["PROFIT_AFTER_2003"] = 0;
                if (drdt1[0]["BONUS"].ToString().Trim() == string.Empty) drdt1[0]["BONUS"] = 0;
                if (drdt1[0]["DIRECTORFEE"].ToString().Trim() == string.Empty) drdt1[0]["DIRECTORFEE"] = 0;
                if (drdt1[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty) drdt1[0]["LIFE_INSURANCE"] = 0;
                if (drdt1[0]["VOLEMPEE"].ToString().Trim() == string.Empty) drdt1[0]["VOLEMPEE"] = 0;
                if (drdt1[0]["NSP"].ToString().Trim() == string.Empty) drdt1[0]["NSP"] = 0;
                if (drdt1[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty) drdt1[0]["INC_BORNE_ER"] = 0;
                if (drdt1[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty) drdt1[0]["INC_BORNE_EE"] = 0;
                if (drdt1[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty) drdt1[0]["OTHER_CPFEE"] = 0;
                if (drdt1[0]["OTHER_CPFER"].ToString().Trim() == string.Empty) drdt1[0]["OTHER_CPFER"] = 0;
                if (drdt1[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty) drdt1[0]["OVERSEA_CONT_EE"] = 0;
                if (drdt1[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty) drdt1[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                if (drdt1[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty) drdt1[0]["EXEMPT_INCOME"] = 0;
                if (drdt1[0]["PROFIT"].ToString().Trim() == string.Empty) drdt1[0]["PROFIT"] = 0;
                if (drdt1[0]["AG"].ToString().Trim() == string.Empty) drdt1[0]["AG"] = 0;
                decimal Att2;
                decimal Att3;
                decimal Att4;
                Att2 = 0;
                Att3 = 0;
                Att4 = 0;
                // Att2 is the lump-sum part: gratuity, notice pay, ex gratia and other lump
                // amounts, each passed through RoundNumber with 3. A non-zero Att2 sets the flag
                // at column 385 and fills columns 472 to 482.
                Att2 = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["GRATUITY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["NOTICEPAY_AMT"]), 3)
                         + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EX_GRATIA_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["OTHERS_AMT"]), 3);
                    // Att3 is the "others" total. It adds commission, pension, transport,
                    // entertainment, other allowance, Att2, accrued, employer-paid fund, excess
                    // voluntary, PROFIT and AG, each passed through RoundNumber with 3, then
                    // rounds the sum with 0. COMPENSATION_AMT is not part of it.
                    Att3 = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["COMMISSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PENSIONAMT"]), 3)
                         + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["TRANSAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ENTERAMT"]), 3)
                         + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["OTHERAMT"]), 3) + Att2
                         + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ACCRUED_2"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND_PAID_EMPLOYER"]), 3)
                         + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EREXCESSVOL"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PROFIT"].ToString() != string.Empty ? drdt1[0]["PROFIT"].ToString().Trim() : "0"), 3)
                         + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["AG"].ToString() != string.Empty ? drdt1[0]["AG"].ToString().Trim() : "0"), 3);
                    Att3 = CommonAdapter.RoundNumber(Att3, 0);
                    // Att4 is gross income: salary, bonus and director fee each rounded with 0,
                    // plus Att3, rounded again. For example, GROSSWAGE 5000.40 becomes 5000, bonus
                    // 1000, fee 0 and Att3 250, giving 6250 in columns 263 to 271.
                    Att4 = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["GROSSWAGE"]), 0) + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["BONUS"]), 0)
                        + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["DIRECTORFEE"]), 0) + Att3;
                    Att4 = CommonAdapter.RoundNumber(Att4, 0);
                    // Decides isDirForDirectorFee. For an occupation containing DIRECTOR, it is
                    // true when there is no NEW_IC but a passport, or when NEW_IC starts with S or
                    // T, IRAS_NAL_CODE is 301 and the director fee is non-zero. For any other
                    // non-blank NEW_IC, it is true when the code is not 301. For other
                    // occupations, only a non-zero director fee sets it.
                    bool isDirForDirectorFee = false;
                    if (dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                    {
                        if (dr["NEW_IC"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            isDirForDirectorFee = true;
                        }
                        else if (dr["NEW_IC"].ToString().Trim() != "" && dr["IRAS_NAL_CODE"].ToString().Trim() == "301" &&
                            (dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                        {
                            if (Convert.ToDecimal(drdt1[0]["DIRECTORFEE"]) != 0)
                            {
                                isDirForDirectorFee = true;
                            }
                        }
                        else if (dr["NEW_IC"].ToString().Trim() != "" && ((dr["NEW_IC"].ToString().Trim() != "" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S") ||
                            dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                        {
                            if (dr["IRAS_NAL_CODE"].ToString().Trim() != "301")
                                isDirForDirectorFee = true;
                        }
                    }
                    else
                    {
                        if (Convert.ToDecimal(drdt1[0]["DIRECTORFEE"]) != 0)
                        {
                            isDirForDirectorFee = true;
                        }
                    }
                    // Detail record type 1. The unicode builder receives the same text fields so
                    // that non-ASCII content can be found per employee.
                    strIR8A_h.Append(obj.SpaceFill(1, 1, "1"));
                    strUnicodeChar.Append(obj.SpaceFill(1, 1, "1"));
                    // ID type and number: a NEW_IC uses the type GetIDType gives for it. Without
                    // one, a flagged director whose passport GetIDType maps to 6 is sent as type 6
                    // with the passport. Otherwise type 4 is sent with EMP_PASS_AC_NO.
                    if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                    {
                        strIR8A_h.Append(obj.SpaceFill(2, 2, obj.GetIDType(dr["NEW_IC"].ToString().Trim())));
                        strIR8A_h.Append(obj.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                        strUnicodeChar.Append(obj.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                    }
                    else
                    {
                        if (isDirForDirectorFee)
                        {
                            if (obj.GetIDType(dr["PASSPORT_NO"].ToString().Trim()) == "6")
                            {
                                strIR8A_h.Append(obj.SpaceFill(2, 2, "6"));
                                strIR8A_h.Append(obj.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                                strUnicodeChar.Append(obj.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                            }
                            else
                            {
                                strIR8A_h.Append(obj.SpaceFill(2, 2, "4"));
                                strIR8A_h.Append(obj.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                                strUnicodeChar.Append(obj.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                            }
                        }
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(2, 2, "4"));
                            strIR8A_h.Append(obj.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                            strUnicodeChar.Append(obj.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                    }
                    // The address letter is taken again from this row's type, because sAddressType
                    // still holds whatever the last validated row set.
                    string docaddress = dr["ADDRESSTYPE"].ToString().Trim();
                    if (docaddress == "1")
                        sAddressType = "L";
                    if (docaddress == "6")
                        sAddressType = "C";
                    if (docaddress == "2")
                        sAddressType = "F";
                    if (docaddress == string.Empty)
                        sAddressType = "N";
                    strIR8A_h.Append(obj.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                    strUnicodeChar.Append(obj.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                    strIR8A_h.Append(obj.SpaceFill(95, 95, sAddressType));
                    // Local address: block, street, level, unit and POSTAL fill columns 96 to 151,
                    // and columns 152 to 247 are space-filled, so C and F address text never
                    // appears for L.
                    if (sAddressType == "L")
                    {
                        strIR8A_h.Append(obj.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                        strIR8A_h.Append(obj.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                        strIR8A_h.Append(obj.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                        strIR8A_h.Append(obj.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                        strIR8A_h.Append(obj.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                        strIR8A_h.Append(obj.SpaceFill(152, 247, ""));

                        strUnicodeChar.Append(obj.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                        strUnicodeChar.Append(obj.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                        strUnicodeChar.Append(obj.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                        strUnicodeChar.Append(obj.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                        strUnicodeChar.Append(obj.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                    }
                    else if (sAddressType == "C" || sAddressType == "F")
                    {
                        strIR8A_h.Append(obj.SpaceFill(96, 151, ""));
                        if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        else if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        else
                            dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();
                        string sAdd = dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim();
                        // The three lines are joined with spaces, and WordWrap with 30 returns
                        // lines separated by '$'. Up to three pieces fill the three 30-column
                        // address fields, any fourth piece is dropped, and missing lines are
                        // space-filled.
                        string sResAdd = IRAS_eSubmission.WordWrap(sAdd, 30);
                        string[] sAdds = sResAdd.Split(new char[] { '$' });
                        if (sAdds.Length >= 3)
                        {
                            strIR8A_h.Append(obj.SpaceFill(152, 181, sAdds[0].ToString()));
                            strIR8A_h.Append(obj.SpaceFill(182, 211, sAdds[1].ToString()));
                            strIR8A_h.Append(obj.SpaceFill(212, 241, sAdds[2].ToString().Trim()));
                            strUnicodeChar.Append(obj.SpaceFill(152, 181, sAdds[0].ToString()));
                            strUnicodeChar.Append(obj.SpaceFill(182, 211, sAdds[1].ToString()));
                            strUnicodeChar.Append(obj.SpaceFill(212, 241, sAdds[2].ToString().Trim()));
                        }
                        else if (sAdds.Length == 2)
                        {
                            strIR8A_h.Append(obj.SpaceFill(152, 181, sAdds[0].ToString()));
                            strIR8A_h.Append(obj.SpaceFill(182, 211, sAdds[1].ToString()));
                            strIR8A_h.Append(obj.SpaceFill(212, 241, " "));
                            strUnicodeChar.Append(obj.SpaceFill(152, 181, sAdds[0].ToString()));
                            strUnicodeChar.Append(obj.SpaceFill(182, 211, sAdds[1].ToString()));
                        }
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(152, 181, sAdds[0].ToString()));
                            strIR8A_h.Append(obj.SpaceFill(182, 211, ""));
                            strIR8A_h.Append(obj.SpaceFill(212, 241, ""));
                            strUnicodeChar.Append(obj.SpaceFill(152, 181, sAdds[0].ToString()));
                        }
                        // Overseas addresses leave the postal field blank. The C type writes
                        // POSTAL in columns 242 to 247.
                        if (sAddressType == "F")
                            strIR8A_h.Append(obj.SpaceFill(242, 247, ""));
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                            strUnicodeChar.Append(obj.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                        }
                    }
                    // The country code is written only for the F type. Every other type gets a
                    // blank three-column field.
                    if (sAddressType == "F")
                    {
                        strIR8A_h.Append(obj.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                        strUnicodeChar.Append(obj.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    }
                    else
                        strIR8A_h.Append(obj.SpaceFill(248, 250, " "));
                    strIR8A_h.Append(obj.SpaceFill(251, 253, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    strIR8A_h.Append(obj.SpaceFill(254, 254, dr["GENDER"].ToString().Trim()));
                    strIR8A_h.Append(obj.SpaceFill(255, 262, obj.GetDateTimeString(dr["DOB"].ToString().Trim())));
                    // Gross income, the Att4 total, is written with ZeroFill in columns 263 to
                    // 271.
                    strIR8A_h.Append(obj.ZeroFill(263, 271, CommonAdapter.RoundNumber(Att4, 0).ToString(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.SpaceFill(272, 279, obj.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                    strIR8A_h.Append(obj.SpaceFill(280, 287, obj.GetDateTimeString(dr["TODATE"].ToString().Trim())));
                    // FUND2 and FUND1 are rounded with precision 1, while the other amounts in
                    // this run use 0, matching how the trailer totals are accumulated.
                    strIR8A_h.Append(obj.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND2"]), 1).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND1"]), 1).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EECONTRIBUTE"].ToString().Trim()), 0).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["LIPD"]), 0).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["GROSSWAGE"]), 0).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["BONUS"]), 0).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["DIRECTORFEE"]), 0).ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(337, 345, CommonAdapter.RoundNumber(Att3, 0).ToString().ToString(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), true, bIsNegativeFund));
                    // These three amounts go to ZeroFill as their trimmed text, with no
                    // RoundNumber step. Blank values were defaulted to 0 earlier in this loop.
                    strIR8A_h.Append(obj.ZeroFill(355, 363, drdt1[0]["EXEMPT_INCOME"].ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(364, 372, drdt1[0]["INC_BORNE_ER"].ToString().Trim(), true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(373, 381, drdt1[0]["INC_BORNE_EE"].ToString().Trim(), true, bIsNegativeFund));
                    // Column 382 is Y when AG is non-zero. A DataRow cell holding DBNull is not
                    // null, so a null cell reaches Convert.ToDecimal rather than the else branch.
                    if (drdt1[0]["AG"] != null)
                    {
                        if (Convert.ToDecimal(drdt1[0]["AG"]) != 0)
                        {
                            strIR8A_h.Append(obj.SpaceFill(382, 382, "Y"));
                        }
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(382, 382, ""));
                        }
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(382, 382, ""));
                    }
                    // S45: for a flagged director a blank value is sent as N. For others, N is
                    // sent as blank and any other value passes through.
                    sValue = drdt1[0]["S45"].ToString().Trim();
                    if (isDirForDirectorFee)
                        strIR8A_h.Append(obj.SpaceFill(383, 383, sValue == "" ? "N" : sValue));
                    else
                        strIR8A_h.Append(obj.SpaceFill(383, 383, sValue == "N" ? "" : sValue));
                    // An INCOME_TAX_TAX of N is written as blank, and any other value is copied as
                    // it is.
                    sValue = drdt1[0]["INCOME_TAX_TAX"].ToString().Trim();
                    if (sValue == "N") strIR8A_h.Append(obj.SpaceFill(384, 384, "")); else strIR8A_h.Append(obj.SpaceFill(384, 384, sValue));
                    if (Att2 != 0)
                        strIR8A_h.Append(obj.SpaceFill(385, 385, "Y"));
                    else
                        strIR8A_h.Append(obj.SpaceFill(385, 385, ""));
                    // Column 386 is Y only when RETRENCH_APPROVED is Y. Column 387 copies
                    // RETRENCH_APPROVED when it is N or Y and is blank otherwise. The approval
                    // date in 388 to 395 is written only for Y.
                    string sRetrench = "";
                    if (drdt1[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                    {
                        if (drdt1[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                            sRetrench = "Y";
                    }
                    strIR8A_h.Append(obj.SpaceFill(386, 386, sRetrench));
                    if (drdt1[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                    {
                        if (drdt1[0]["RETRENCH_APPROVED"].ToString().Trim() != "N" && drdt1[0]["RETRENCH_APPROVED"].ToString().Trim() != "Y")
                            strIR8A_h.Append(obj.SpaceFill(387, 387, ""));
                        else
                            strIR8A_h.Append(obj.SpaceFill(387, 387, drdt1[0]["RETRENCH_APPROVED"].ToString().Trim()));
                    }
                    else if (sRetrench == "Y")
                    {
                        strIR8A_h.Append(obj.SpaceFill(387, 387, "Y"));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(387, 387, ""));
                    }
                    if (drdt1[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                    {
                        strIR8A_h.Append(obj.SpaceFill(388, 395, obj.GetDateTimeString(drdt1[0]["RETRENCH_APPR_DATE"].ToString())));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(388, 395, ""));
                    }
                    // sValue becomes Y only when the employee was hired before the literal cutoff
                    // date and terminated in the year of item.sYear. It is written at column 396
                    // and tested again for the hire and termination dates below, because nothing
                    // reassigns it in between.
                    sValue = "";
                    if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                    {
                        if (Convert.ToDateTime(Convert.ToDateTime(dr["FIXED_HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01")
                            && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            sValue = "Y";
                        }
                    }
                    strIR8A_h.Append(obj.SpaceFill(396, 396, sValue));
                    // Column 397 is Y when either the employer's excess voluntary amount or
                    // VOLEMPEE is positive. The same test drives the IR8S summary flag.
                    if (Convert.ToDouble(drdt1[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(drdt1[0]["VOLEMPEE"]) > 0)
                    {
                        strIR8A_h.Append(obj.SpaceFill(397, 397, "Y"));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(397, 397, ""));
                    }
                    strIR8A_h.Append(obj.SpaceFill(398, 398, drdt1[0]["EXEMPT_IND"].ToString().Trim() == string.Empty ? "" : drdt1[0]["EXEMPT_IND"].ToString().Trim()));
                    strIR8A_h.Append(obj.SpaceFill(399, 399, ""));

                    // Commission and the other itemised amounts use the ZeroFill overload with an
                    // extra argument 2 and values rounded with precision 3, unlike the
                    // whole-number amounts earlier in the record.
                    strIR8A_h.Append(obj.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, true, bIsNegativeFund));
                    // The commission period and payment type are written only when commission is
                    // non-zero, otherwise these 17 columns are space-filled.
                    if (Convert.ToDouble(drdt1[0]["COMMISSIONAMT"]) != 0)
                    {
                        strIR8A_h.Append(obj.SpaceFill(411, 418, obj.GetDateTimeString(dr["COMMISSION_FROM"].ToString().Trim(), false)));
                        strIR8A_h.Append(obj.SpaceFill(419, 426, obj.GetDateTimeString(dr["COMMISSION_TO"].ToString().Trim(), true)));
                        strIR8A_h.Append(obj.SpaceFill(427, 427, dr["COMM_PAYMENT"].ToString().Trim()));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(411, 418, ""));
                        strIR8A_h.Append(obj.SpaceFill(419, 426, ""));
                        strIR8A_h.Append(obj.SpaceFill(427, 427, ""));
                    }
                    strIR8A_h.Append(obj.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PENSIONAMT"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["TRANSAMT"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ENTERAMT"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["OTHERAMT"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(472, 482, CommonAdapter.RoundNumber(Att2, 3).ToString().Trim(), 2, true, bIsNegativeFund));
                    // Compensation appears only when sRetrench is Y, and is otherwise written as
                    // an empty ZeroFill value.
                    if (sRetrench == "Y")
                    {
                        strIR8A_h.Append(obj.ZeroFill(483, 493, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["COMPENSATION_AMT"]), 0).ToString(), 2, true, bIsNegativeFund));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.ZeroFill(483, 493, "", true, bIsNegativeFund));
                    }
                    strIR8A_h.Append(obj.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ACCRUED_1"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ACCRUED_2"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(527, 537, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EREXCESSVOL"]), 3).ToString(), 2, true, bIsNegativeFund));
                    strIR8A_h.Append(obj.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PROFIT"]), 3).ToString(), 2, true, bIsNegativeFund));
                    // AG goes to columns 549 to 559 as its own trimmed text when non-zero, without
                    // RoundNumber.
                    if (Convert.ToDecimal(drdt1[0]["AG"]) != 0)
                    {
                        strIR8A_h.Append(obj.ZeroFill(549, 559, drdt1[0]["AG"].ToString().Trim(), 2, true, bIsNegativeFund));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.ZeroFill(549, 559, "", true, bIsNegativeFund));
                    }
                    strIR8A_h.Append(obj.ZeroFill(560, 566, "0", true, bIsNegativeFund));
                    strIR8A_h.Append(obj.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));
                    strUnicodeChar.Append(obj.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));

                    // The hire date is written when column 396 was Y or when HIRED_DATE falls in
                    // the year of item.sYear, and it is blank otherwise. A DBNull hire date is
                    // tested before conversion.
                    if (sValue == "Y")
                    {
                        strIR8A_h.Append(obj.SpaceFill(597, 604, obj.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }
                    else if (dr["HIRED_DATE"] != DBNull.Value && Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        strIR8A_h.Append(obj.SpaceFill(597, 604, obj.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(597, 604, ""));
                    }

                    // The termination date is written under the same rule as the hire date: when
                    // column 396 was Y or the date falls in the tax year.
                    if (sValue == "Y")
                    {
                        strIR8A_h.Append(obj.SpaceFill(605, 612, obj.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                    }
                    else if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                    {
                        if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            strIR8A_h.Append(obj.SpaceFill(605, 612, obj.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(605, 612, ""));
                        }
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(605, 612, ""));
                    }
                    // Bonus approval date: blank when bonus is 0. A blank date or one with year
                    // 1900 or earlier becomes the 31 December of item.sYear. A year of 9999 clears
                    // the stored value to DBNull and writes blank. Any other date is written as it
                    // is.
                    if (Convert.ToDouble(drdt1[0]["BONUS"]) == 0)
                    {
                        strIR8A_h.Append(obj.SpaceFill(613, 620, ""));
                    }
                    else
                    {
                        if (drdt1[0]["BONUS_APPROVAL"].ToString() == string.Empty
                            || !(Convert.ToDateTime(drdt1[0]["BONUS_APPROVAL"]).Year > 1900))
                        {
                            strIR8A_h.Append(obj.SpaceFill(613, 620, obj.GetDateTimeString(Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31").ToShortDateString())));
                        }
                        else if (drdt1[0]["BONUS_APPROVAL"].ToString() != string.Empty
                            && Convert.ToDateTime(drdt1[0]["BONUS_APPROVAL"]).Year == 9999)
                        {
                            drdt1[0]["BONUS_APPROVAL"] = DBNull.Value;
                            strIR8A_h.Append(obj.SpaceFill(613, 620, ""));
                        }
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(613, 620, obj.GetDateTimeString(drdt1[0]["BONUS_APPROVAL"].ToString().Trim())));
                        }
                    }
                    if (Convert.ToDouble(drdt1[0]["DIRECTORFEE"]) == 0)
                    {
                        strIR8A_h.Append(obj.SpaceFill(621, 628, ""));
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(621, 628, obj.GetDateTimeString(drdt1[0]["DIRECTOR_APPROVAL"].ToString().Trim())));
                    }
                    strIR8A_h.Append(obj.SpaceFill(629, 688, drdt1[0]["FUND_DESC"].ToString().Trim()));
                    // The fund name is filled only when EECONTRIBUTE is non-zero. A dropdown value
                    // of 0 writes the literal fund name, and any other choice writes the selected
                    // item's text.
                    if (Convert.ToDecimal(drdt1[0]["EECONTRIBUTE"]) != 0)
                    {
                        if (ddlNameofCpf.SelectedValue == "0")
                        {
                            strIR8A_h.Append(obj.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                        }
                        else
                        {
                            strIR8A_h.Append(obj.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                        }
                    }
                    else
                    {
                        strIR8A_h.Append(obj.SpaceFill(689, 748, ""));
                    }
                    strIR8A_h.Append(obj.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));
                    strIR8A_h.Append(obj.SpaceFill(750, 1200, ""));
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                        strIR8A_h.Append(@"\r\n");
                    else
                        strIR8A_h.Append("\r\n");

                    // Each total adds the same rounded figure just written to the record. Donation
                    // and MBF keep precision 1 here, until the trailer converts them to whole
                    // numbers.
                    dcTotalGrossIncomeCash = dcTotalGrossIncomeCash + CommonAdapter.RoundNumber(Att4, 0);
                    dcTotalSalaryCash = dcTotalSalaryCash + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["GROSSWAGE"]), 0);
                    dcTotalBonusCash = dcTotalBonusCash + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["BONUS"]), 0);
                    dcTotalDirectorFeeCash = dcTotalDirectorFeeCash + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["DIRECTORFEE"]), 0);
                    dcTotalOthersCash = dcTotalOthersCash + CommonAdapter.RoundNumber(Att3, 0);
                    dcTotalGrossIncomeCashNe = dcTotalGrossIncomeCashNe + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EXEMPT_INCOME"]), 0);
                    dcTotalBonusCashNe = dcTotalBonusCashNe + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["INC_BORNE_ER"]), 0);
                    dcTotalDirectorFeeCashNe = dcTotalDirectorFeeCashNe + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["INC_BORNE_EE"]), 0);
                    dcTotalDonationCash = dcTotalDonationCash + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND1"]), 1);
                    dcTotalCPFCash = dcTotalCPFCash + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EECONTRIBUTE"]), 0);
                    dcTotalLIP = dcTotalLIP + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["LIPD"]), 0);
                    dcTotalMBFCash = dcTotalMBFCash + CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND2"]), 1);
                    // The same ASCII against UTF-8 byte-count test as the validation pass, applied
                    // to this employee's collected text fields. On a mismatch the employee is
                    // added to the unicode report.
                    int isStrLength = System.Text.Encoding.ASCII.GetByteCount(strUnicodeChar.ToString());
                    int i1 = System.Text.Encoding.UTF8.GetByteCount(strUnicodeChar.ToString());
                    if (isStrLength != i1)
                    {
                        bUnicodeChkFound = true;
                        strUnicodeFound.Append(obj.SpaceFill(0, 10, iZeroCount.ToString()));
                        strUnicodeFound.Append(obj.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                        strUnicodeFound.Append(obj.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                        strUnicodeFound.Append("\r\n");
                    }
                    isStrLength = 0;
                    i1 = 0;
                    // A new builder is assigned so that the next employee's check sees only its
                    // own fields.
                    strUnicodeChar = new StringBuilder();
                string strIdType;
                // GetIDType is applied to NEW_IC, and codes 1, 2, 4 and 6 are replaced by labels
                // for the summary. Any other returned code is stored as it is.
                strIdType = obj.GetIDType(dr["NEW_IC"].ToString().Trim());
                if (strIdType == "1")
                    strIdType = "NRIC";
                if (strIdType == "2")
                    strIdType = "FIN";
                if (strIdType == "4")
                    strIdType = "WP";
                if (strIdType == "6")
                    strIdType = "PP";
                dr2["IDTYPE"] = strIdType;
                dr2["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                dr2["SALARY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["GROSSWAGE"]), 0);
                dr2["BONUS"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["BONUS"]), 0);
                dr2["DIRECTORFEE"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["DIRECTORFEE"]), 0);
                dr2["OTHERS"] = CommonAdapter.RoundNumber(Att3, 0);
                dr2["CPF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EECONTRIBUTE"]), 0);
                dr2["DONATION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND1"]), 1);
                dr2["MBF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND2"]), 1);
                dr2["PROFIT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PROFIT_BEFORE_2003"]), 0);
                dr2["HIRED_DATE"] = dr["HIRED_DATE"];
                dr2["TERMINATION_DATE"] = dr["TERMINATION_DATE"];   
                // IR8S is Y when excess voluntary or VOLEMPEE is positive. Otherwise it is N only
                // for batch indicator A, and blank for any other value, J included.
                if (Convert.ToDouble(drdt1[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(drdt1[0]["VOLEMPEE"]) > 0)
                    dr2["IR8S"] = "Y";
                else if (item.sBatchIndicator == "A")
                    dr2["IR8S"] = "N";
                else
                    dr2["IR8S"] = "";
                
                // A8A follows the same pattern with AG: Y when non-zero, otherwise N for batch A
                // and blank otherwise.
                if (drdt1[0]["AG"] != null)
                {
                    if (Convert.ToDecimal(drdt1[0]["AG"]) != 0)
                    {
                        dr2["A8A"] = "Y";
                    }
                    else
                    {
                        if (item.sBatchIndicator == "A")
                            dr2["A8A"] = "N";
                        else
                            dr2["A8A"] = "";
                    }
                }
                else
                {
                    if (item.sBatchIndicator == "A")
                        dr2["A8A"] = "N";
                    else
                        dr2["A8A"] = "";
                }

                // IR8B is Y only when PROFIT is positive, so a negative or zero PROFIT gives N.
                if (Convert.ToDecimal(drdt1[0]["PROFIT"]) > 0)
                    dr2["IR8B"] = "Y";  // SubmitIR8B               
                else
                    dr2["IR8B"] = "N";
                dr2["OTHERS_ALWTRANSAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["TRANSAMT"]), 0);
                dr2["OTHERS_ALWENTERAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ENTERAMT"]), 0);
                dr2["OTHERS_ALWOTHERAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["OTHERAMT"]), 0);
                dr2["OTHERS_COMMISSIONAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["COMMISSIONAMT"]), 0);
                dr2["OTHERS_PENSIONAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PENSIONAMT"]), 0);
                dr2["OTHERS_GRATUITY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["GRATUITY_AMT"]), 0);
                dr2["OTHERS_COMPENSATION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["COMPENSATION_AMT"]), 0);
                dr2["OTHERS_NOTICEPAY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["NOTICEPAY_AMT"]), 0);
                dr2["OTHERS_EXGRATIAAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EX_GRATIA_AMT"]), 0);
                dr2["OTHERS_OTHERSAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["OTHERS_AMT"]), 0);
                dr2["OTHERS_LUMPSUM"] = CommonAdapter.RoundNumber(Att2, 0);
                dr2["OTHERS_ACCRUED2"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["ACCRUED_2"]), 0);
                dr2["OTHERS_FUNDPAIDEMPLOYER"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["FUND_PAID_EMPLOYER"]), 0);
                dr2["OTHERS_EREXCESSVOL"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["EREXCESSVOL"]), 0);
                // PROFIT and AG were defaulted to 0 earlier, so the blank fallback here applies
                // only if a cell still holds empty text.
                dr2["OTHERS_SHAREOPTION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["PROFIT"].ToString() != string.Empty ? drdt1[0]["PROFIT"].ToString().Trim() : "0"), 0);
                dr2["OTHERS_VALUEINKIND"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drdt1[0]["AG"].ToString() != string.Empty ? drdt1[0]["AG"].ToString().Trim() : "0"), 0);
                dtSummary.Rows.Add(dr2);
                // For the API format, one row per employee records EMPCODE, the NEW_IC value and
                // document IR8A. ACTIVE is T when the combined session and user query text is
                // non-empty.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow drapatch = dtIrasDataEmpNo.NewRow();
                    drapatch["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                    drapatch["ID"] = dr["NEW_IC"].ToString().Trim();
                    drapatch["DOCUMENTID"] = "IR8A";
                    if ((PayrollSession.XQuery + EMSGlobal.UserQuery()) != string.Empty)
                        drapatch["ACTIVE"] = "T";
                    else
                        drapatch["ACTIVE"] = "F";
                    dtIrasDataEmpNo.Rows.Add(drapatch);
                }
            }
            // Trailer record type 2: the employee count is the rows left in dt after zero-pay
            // removal, followed by the twelve totals, each in a 12-column ZeroFill field.
            strIR8A_h.Append(obj.SpaceFill(1, 1, "2"));
            strIR8A_h.Append(obj.SpaceFill(2, 7, dt.Rows.Count.ToString()));
            // Convert.ToInt64 on a decimal rounds to the nearest whole number with halves going to
            // the even neighbour. Donation and MBF, accumulated with precision 1, can lose their
            // fraction here: 12.5 becomes 12 and 13.5 becomes 14.
            strIR8A_h.Append(obj.ZeroFill(8, 19, Convert.ToInt64(dcTotalGrossIncomeCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(20, 31, Convert.ToInt64(dcTotalSalaryCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(32, 43, Convert.ToInt64(dcTotalBonusCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(44, 55, Convert.ToInt64(dcTotalDirectorFeeCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(56, 67, Convert.ToInt64(dcTotalOthersCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(68, 79, Convert.ToInt64(dcTotalGrossIncomeCashNe).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(80, 91, Convert.ToInt64(dcTotalBonusCashNe).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(92, 103, Convert.ToInt64(dcTotalDirectorFeeCashNe).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(104, 115, Convert.ToInt64(dcTotalDonationCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(116, 127, Convert.ToInt64(dcTotalCPFCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(128, 139, Convert.ToInt64(dcTotalLIP).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.ZeroFill(140, 151, Convert.ToInt64(dcTotalMBFCash).ToString(), true, bIsNegativeFund));
            strIR8A_h.Append(obj.SpaceFill(152, 1200, ""));
            if (sFormat.ToUpper() == "EINCOMETAXAPI")
                strIR8A_h.Append(@"\r\n");
            else
                strIR8A_h.Append("\r\n");

            // The text is published only when at least one employee remains. sbList and
            // fileNameLsit are class fields, so this call adds entries after any already there.
            if (dt != null && dt.Rows.Count > 0)
            {
                sbList.Add(strIR8A_h);
                fileNameLsit.Add(txtIR8A.Text);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // One API row carries the whole submission text, the fixed NAME 8 and the
                    // employee count.
                    DataRow dr = dtIrasData.NewRow();
                    dr["DATA"] = strIR8A_h.ToString();
                    dr["NAME"] = "8";
                    dr["TOTAL"] = dt.Rows.Count;
                    dtIrasData.Rows.Add(dr);
                }


                // The zero-pay report is kept in Session under session_zeropayemp and is not added
                // to sbList. Its file name is added only when the checkbox is ticked and at least
                // one employee was removed.
                if (iZeroCount > 0 && chkGeneratePayZero.Checked)
                {
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                    if (iZeroCount > 0)
                    {
                        strZeroPayStaff.Append("----------------------------------------------------------------------");
                        strZeroPayStaff.Append("\r\n");
                        strZeroPayStaff.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());
                        Session["session_zeropayemp"] = strZeroPayStaff;
                    }
                    else
                    {
                        Session["session_zeropayemp"] = null;
                    }
                }

                // The unicode report is added to sbList together with its file name, as a further
                // output file.
                if (bUnicodeChkFound)
                {
                    strUnicodeFound.Append("----------------------------------------------------------------------");
                    sbList.Add(strUnicodeFound);
                    fileNameLsit.Add("UnicodeCharacterFound.txt");
                }
            }
            else
            {
                // When no employee remains, the built header and trailer are discarded and nothing
                // is added to the output lists.
                strIR8A_h.Clear();
            }
            // The count is stored in Session even when it is zero, after zero-pay removal.
            Session["total_ir8a"] = dt.Rows.Count.ToString();
            return true;
            #endregion
        }
    }
}
