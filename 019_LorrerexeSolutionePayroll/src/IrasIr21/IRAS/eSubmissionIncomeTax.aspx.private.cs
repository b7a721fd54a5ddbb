/*
 * Checks the employer header and every employee's IR8A data, then builds a fixed-position IR8A
 * text file from them. The header tables come from IRAS_REPORT; the employee and income tables are
 * read from DbConn.dbDataSet, which must already hold dt_IR8E_MAIN and dt_IR8E_INCOME. Employees
 * whose income amounts add up to zero are removed first. The rest are validated, and every problem
 * is logged through ErrorLog before the method returns false, so a user sees all errors in one
 * pass. If nothing fails, the method writes a header block for each header row, one block of
 * segments per employee, and a trailer of totals. It then queues the file, plus optional
 * zero-salary and non-ASCII reports, into the page-level sbList and fileNameLsit lists that other
 * page code consumes. It also uses the page fields bResult, iZeroCount and iLinCount and several
 * page controls, so it depends on the page state it is called in.
 */
using Aspose.Cells;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web.UI;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.WebUtil;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Returns false on a header query failure or any validation error, and true once the
        /// output has been queued. A true result with an empty employee table still returns true
        /// but queues nothing.
        /// </summary>
        private bool GetIR8APAT2005(CommonClass item)
        {
            // _adp supplies the header query, and _adpe supplies the fixed-width formatting
            // (SpaceFill, ZeroFill), ID checks and date formatting used throughout.
            IRAS_REPORT _adp = new IRAS_REPORT();
            IRAS_eSubmission _adpe = new IRAS_eSubmission();

            // The flag only accumulates and is never reset, so all checks run and log before the
            // two early returns that test it.
            bool _bHasError = false;
            // Collects one employee's free-text output values so they can be tested for non-ASCII
            // characters at the end of that employee's block. It is replaced with a new builder
            // after each employee.
            StringBuilder _sbCheckChars = new StringBuilder();

            DataTable _dtHeader = new DataTable();
            // Fills _dtHeader through the ref parameter and stores the outcome in the page field
            // bResult. On failure, DbConn.ErrMsg holds the reason.
            bResult = _adp.GeteSubmissionHeader(ref DbConn, false, item, ref _dtHeader);//header information

            if (!bResult)
            {
                // On a header query failure the user sees the database error and the connection is
                // closed before returning. Validation failures further down return without this
                // close.
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            //Build VHF -Header
            StringBuilder _sbVHF = new StringBuilder();

            // Validates every header row. Errors are logged per field with "HEADER" as the key, so
            // several header problems can be reported together.
            foreach (DataRow _dr in _dtHeader.Rows)
            {
                // Only the listed source codes are accepted, compared after Trim. A value of "2"
                // or a blank value logs an error.
                if (_dr["COMPANY_TYPE"].ToString().Trim() != "1"
                    && _dr["COMPANY_TYPE"].ToString().Trim() != "4"
                    && _dr["COMPANY_TYPE"].ToString().Trim() != "5"
                    && _dr["COMPANY_TYPE"].ToString().Trim() != "6"
                    && _dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    _bHasError = true;
                }

                // Convert.ToInt16 throws if YEAR is blank or not numeric. Only an upper bound is
                // tested: if the current year is Y, a YEAR of Y+1 passes and Y+2 fails.
                short _iYear = Convert.ToInt16(_dr["YEAR"]);
                if (_iYear > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "");
                    _bHasError = true;
                }

                if (_dr["PAYER_ID"].ToString().Trim() != "7"
                    && _dr["PAYER_ID"].ToString().Trim() != "8"
                    && _dr["PAYER_ID"].ToString().Trim() != "A"
                    && _dr["PAYER_ID"].ToString().Trim() != "I"
                    && _dr["PAYER_ID"].ToString().Trim() != "G"
                    && _dr["PAYER_ID"].ToString().Trim() != "U"
                    && _dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    _bHasError = true;
                }

                // A registration number made only of spaces trims to empty and is rejected.
                if (_dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "");
                    _bHasError = true;
                }

                // The Trim test runs first, so Substring(0, 1) only runs on a value with at least
                // one non-space character. That avoids an exception on an empty string and catches
                // a leading space, e.g. " ABC".
                if (_dr["AUTHORISED_PERSON"].ToString().Trim() == ""
                    || _dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "");
                    _bHasError = true;
                }

                if (_dr["COMPANYNAME"].ToString().Trim() == ""
                    || _dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "");
                    _bHasError = true;
                }
            }

            // Stops before any employee work when the header is invalid. The employee checks and
            // file building below never run on bad header data.
            if (_bHasError)
                return false;

            //EMPMASTER is renamed as IR8E_MAIN
            DataTable _dtEmpMaster = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

            //INCOMESET is renamed as IR8E_INCOME
            DataTable _dtIncomeSet = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

            // Holds the address indicator written to RFF AWB. It is assigned during validation and
            // then set again per employee in the body loop from ADDRESSTYPE.
            string _sOverSeasInd = string.Empty;

            DataRow[] _drs = null;

            //error log
            StringBuilder sbZero = new StringBuilder();//report will be generated if have zero
            // Both side reports share the same column layout: serial number, employee number and
            // name. They are only queued at the end if they have content to report.
            StringBuilder sbUnicode = new StringBuilder();//report will be generated if have non ASCII characters
            bool _bHasUnicode = false;

            // The zero-salary report header is written only when the checkbox is ticked. The zero
            // rows are still removed from the output whether or not the box is ticked.
            if (chkGeneratePayZero.Checked)
            {
                sbZero.Append(_adpe.SpaceFill(0, 10, "SRNO"));
                sbZero.Append(_adpe.SpaceFill(15, 30, "EMP NO"));
                sbZero.Append(_adpe.SpaceFill(35, 200, "EMP NAME"));
                sbZero.Append("\r\n");
                sbZero.Append("----------------------------------------------------------------------\r\n\r\n");
            }

            sbUnicode.Append(_adpe.SpaceFill(0, 10, "SRNO"));
            sbUnicode.Append(_adpe.SpaceFill(15, 30, "EMP NO"));
            sbUnicode.Append(_adpe.SpaceFill(35, 200, "EMP NAME"));
            sbUnicode.Append("\r\n");
            sbUnicode.Append("----------------------------------------------------------------------\r\n\r\n");

            // Tables[name] returns the same DataTable object as _dtEmpMaster above. Rows removed
            // through _drcMMain therefore disappear from the validation loop, the body loop and
            // the trailer count.
            DataTable _drcMMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            List<DataRow> _delRows = new List<DataRow>();
            // Employees listed in dtAppendix are left out of the zero-salary test below. A null or
            // empty dtAppendix simply disables that exclusion.
            DataTable _dtAppendix = DbConn.dbDataSet.Tables["dtAppendix"];

            // First pass over the income rows. It fills in blank amounts and finds employees whose
            // income totals zero, so they can be dropped before validation.
            foreach (DataRow dr in _dtIncomeSet.Rows)
            {
                // An income row whose EMP_NO appears in dtAppendix is skipped entirely. Its blank
                // amounts are not defaulted here and it is never counted as zero salary.
                if (_dtAppendix != null && _dtAppendix.Rows.Count > 0)
                {
                    DataRow[] foundRows;
                    foundRows = _dtAppendix.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        continue;
                    }
                }

                #region fix null issue
                if (dr["AG"].ToString() == string.Empty)
                    dr["AG"] = 0;
                if (dr["GRATUITY_AMT"].ToString() == string.Empty)
                    dr["GRATUITY_AMT"] = 0;
                if (dr["COMPENSATION_AMT"].ToString() == string.Empty)
                    dr["COMPENSATION_AMT"] = 0;
                if (dr["NOTICEPAY_AMT"].ToString() == string.Empty)
                    dr["NOTICEPAY_AMT"] = 0;
                if (dr["EX_GRATIA_AMT"].ToString() == string.Empty)
                    dr["EX_GRATIA_AMT"] = 0;
                if (dr["OTHERS_AMT"].ToString() == string.Empty)
                    dr["OTHERS_AMT"] = 0;
                if (dr["COMMISSIONAMT"].ToString() == string.Empty)
                    dr["COMMISSIONAMT"] = 0;
                if (dr["EREXCESSVOL"].ToString() == string.Empty)
                    dr["EREXCESSVOL"] = 0;
                if (dr["PENSIONAMT"].ToString() == string.Empty)
                    dr["PENSIONAMT"] = 0;
                if (dr["TRANSAMT"].ToString() == string.Empty)
                    dr["TRANSAMT"] = 0;
                if (dr["ENTERAMT"].ToString() == string.Empty)
                    dr["ENTERAMT"] = 0;
                if (dr["OTHERAMT"].ToString() == string.Empty)
                    dr["OTHERAMT"] = 0;
                if (dr["ACCRUED_2"].ToString() == string.Empty)
                    dr["ACCRUED_2"] = 0;
                if (dr["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
                    dr["FUND_PAID_EMPLOYER"] = 0;
                if (dr["AG"].ToString() == string.Empty)
                    dr["AG"] = 0;
                if (dr["GROSSWAGE"].ToString() == string.Empty)
                    dr["GROSSWAGE"] = 0;
                if (dr["BONUS"].ToString() == string.Empty)
                    dr["BONUS"] = 0;
                if (dr["DIRECTORFEE"].ToString() == string.Empty)
                    dr["DIRECTORFEE"] = 0;
                if (dr["PROFIT"].ToString() == string.Empty)
                    dr["PROFIT"] = 0;

                if (dr["FUND1"].ToString() == string.Empty)
                    dr["FUND1"] = 0;
                if (dr["FUND2"].ToString() == string.Empty)
                    dr["FUND2"] = 0;
                if (dr["EXEMPT_INCOME"].ToString() == string.Empty)
                    dr["EXEMPT_INCOME"] = 0;
                #endregion

                // LIPD and EECONTRIBUTE are defaulted the same way, so all 23 columns summed below
                // hold numbers.
                if (dr["LIPD"] == null || dr["LIPD"].ToString() == string.Empty)
                    dr["LIPD"] = 0;

                if (dr["EECONTRIBUTE"] == null || dr["EECONTRIBUTE"].ToString() == string.Empty)
                    dr["EECONTRIBUTE"] = 0;

                // A row counts as zero salary only when all 23 amount columns add up to exactly 0.
                // For example, GROSSWAGE 0 and BONUS 0 with everything else 0 qualifies. Opposite
                // amounts such as 100 and -100 also sum to 0 and would qualify too.
                if (Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["COMPENSATION_AMT"])
                                       + Convert.ToDouble(dr["NOTICEPAY_AMT"]) + Convert.ToDouble(dr["EX_GRATIA_AMT"])
                                       + Convert.ToDouble(dr["OTHERS_AMT"]) + Convert.ToDouble(dr["COMMISSIONAMT"])
                                       + Convert.ToDouble(dr["EREXCESSVOL"]) + Convert.ToDouble(dr["PENSIONAMT"])
                                       + Convert.ToDouble(dr["TRANSAMT"]) + Convert.ToDouble(dr["ENTERAMT"])
                                       + Convert.ToDouble(dr["OTHERAMT"]) + Convert.ToDouble(dr["ACCRUED_2"])
                                       + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dr["AG"])
                                       + Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"])
                                       + Convert.ToDouble(dr["PROFIT"]) + Convert.ToDouble(dr["EXEMPT_INCOME"])
                                       + Convert.ToDouble(dr["DIRECTORFEE"]) + Convert.ToDouble(dr["LIPD"])
                                       + Convert.ToDouble(dr["EECONTRIBUTE"]) + Convert.ToDouble(dr["FUND1"]) + Convert.ToDouble(dr["FUND2"]) == 0
                                       )
                {
                    // iZeroCount is a page field. It numbers the lines of the zero-salary report
                    // and decides at the end whether that report is queued. It is incremented even
                    // when no matching master row is found.
                    iZeroCount++;

                    //collect the rows to remove, then remove them
                    DataRow[] foundRows;
                    // The master row is matched on the trimmed EMP_NO. Only employees present in
                    // the master table are listed and removed.
                    foundRows = _drcMMain.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (foundRows.Length > 0)
                    {
                        sbZero.Append(_adpe.SpaceFill(0, 10, iZeroCount.ToString()));
                        sbZero.Append(_adpe.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                        sbZero.Append(_adpe.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                        sbZero.Append("\r\n");

                        // Every matching master row is queued for removal, so duplicate EMP_NO
                        // rows in the master table are all dropped.
                        for (int i = 0; i < foundRows.Length; i++)
                        {
                            _delRows.Add(foundRows[i]);
                        }
                    }
                }
            }

            // Removal happens after the income loop and before validation. Zero-salary employees
            // are therefore never validated, never written and not counted in RFF AWY or
            // Session["total_ir8a"].
            if (_delRows.Count > 0)
            {
                foreach (DataRow dr in _delRows)
                {
                    _drcMMain.Rows.Remove(dr);
                }
            }

            // Second pass, validating each remaining employee. Errors are logged with the employee
            // number as the key and a segment reference such as NAD-10, DTM-12 or MOA-11.
            foreach (DataRow dr in _dtEmpMaster.Rows)
            {
                // Uses the untrimmed EMP_NO. The checks below read _drs[0], so every master row
                // needs at least one matching income row, or indexing throws
                // IndexOutOfRangeException.
                _drs = _dtIncomeSet.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                #region Validation

                // At least one of NRIC, passport number or work permit number must be present.
                // When all three are blank, only this one ID error is logged.
                if (dr["NEW_IC"].ToString().Trim() == ""
                    && dr["PASSPORT_NO"].ToString().Trim() == ""
                    && dr["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty)
                {
                    ErrorLog(ErrorModule.IR8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "NAD-10");
                    _bHasError = true;
                }

                // Without an NRIC, a passport or work permit is validated instead. With an NRIC,
                // only the NRIC format is checked.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    bool _bInvalidPassport = false;
                    // A passport is accepted only when the occupation contains DIRECTOR or SEAMAN
                    // (case-insensitive), because the flag survives only if both tests fail.
                    // Example: "SHIP SEAMAN" passes and "ENGINEER" logs an error. A blank
                    // occupation skips the test.
                    if (dr["PASSPORT_NO"].ToString().Trim() != ""
                        && dr["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                        {
                            _bInvalidPassport = true;
                        }

                        if (_bInvalidPassport)
                        {
                            _bInvalidPassport = false;
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                            {
                                _bInvalidPassport = true;
                            }
                        }

                        if (_bInvalidPassport)
                        {
                            ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "NAD-10");
                            _bHasError = true;
                        }
                    }

                    // The work permit number's format is checked by _adpe.ValidateWp, and only
                    // when a number is present.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != ""
                        && !_adpe.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                        _bHasError = true;
                    }
                }
                else
                {
                    // The NRIC's format is checked by _adpe.ValidateNRIC. The message states the
                    // expected S/T/F/G prefix.
                    if (!_adpe.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                }

                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "NAD-10");
                    _bHasError = true;
                }

                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "NAD-10");
                    _bHasError = true;
                }

                // A postal value of exactly five characters after trimming sets _bCheckPostal,
                // e.g. "12345".
                bool _bCheckPostal = false;
                if (dr["POSTAL"].ToString().Trim() != string.Empty
                    && dr["POSTAL"].ToString().Trim().Length == 5)
                {
                    _bCheckPostal = true;
                }

                // A POSTAL of "000000", "999999" or five characters rewrites the row as an
                // overseas address: type "2", country code "304", POSTAL cleared. This happens
                // before the address-type checks below, so those checks and the output see the
                // rewritten values.
                if (dr["POSTAL"].ToString().Trim() == "000000"
                    || dr["POSTAL"].ToString().Trim() == "999999"
                    || _bCheckPostal)
                {
                    dr["ADDRESSTYPE"] = "2";
                    dr["IRAS_COUNTRY_CODE"] = "304";
                    _sOverSeasInd = "F";
                    dr["POSTAL"] = "";
                }

                // An empty or "0" address type sets the indicator to "N". The address-blank error
                // for this case is logged further down.
                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty
                    || dr["ADDRESSTYPE"].ToString().Trim() == "0")//Address Line Indicator
                {
                    _sOverSeasInd = "N";
                }

                // Local addresses are checked against POSTAL_CODE, a different column from the
                // POSTAL value rewritten above and written to the file.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")//Address Line Indicator
                {
                    _sOverSeasInd = "L";//In Singapore

                    // The else-if chain logs at most one postal-code error per employee: blank
                    // first, then length other than 6, then "000000" or "999999".
                    if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                    else if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                    else if (dr["POSTAL_CODE"].ToString().Trim() == "000000"
                        || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }

                    // A local address needs both a block number and a street name. Each missing
                    // one logs its own error.
                    if (dr["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }

                    if (dr["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }

                    // Unit and level must be given together. The two tests log an error in
                    // whichever direction one is present without the other.
                    if (dr["UNIT"].ToString().Trim() != string.Empty
                        && dr["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }

                    if (dr["LEVEL"].ToString().Trim() != string.Empty
                        && dr["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")//Address Line Indicator
                {
                    _sOverSeasInd = "C";    //use company address

                    if (dr["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                        if (dr["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "NAD-10");
                            _bHasError = true;
                        }
                    }

                    if (dr["ADDRESS2"].ToString().Trim() == "")
                    {
                        dr["ADDRESS3"] = string.Empty;
                    }

                    // This test does not trim, so a POSTAL of spaces passes it, while the next
                    // test compares trimmed values.
                    if (dr["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }

                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                }

                // The overseas type needs a country code, and the value "301" is rejected. The
                // five-character postal rewrite above always lands here with "304", which passes.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")//Address Line Indicator -> Overseas
                {
                    _sOverSeasInd = "F";    //not in Singapore

                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                    else if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "NAD-10");
                        _bHasError = true;
                    }
                }

                // Logs the missing-address error for an empty or "0" type. The empty-code error
                // key is used here instead of a segment reference.
                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty
                    || dr["ADDRESSTYPE"].ToString().Trim() == "0")//Address Line Indicator
                {
                    ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", dr["EMP_NO"].ToString(), "");
                    _bHasError = true;
                }

                // The error key joins the employee number and NATIONAL_CODE, e.g. "E001-SG". The
                // user can then see which nationality has no IRAS code mapped.
                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "NAD-10");
                    _bHasError = true;
                }

                // Only a blank gender is rejected here. The value is written to RFF AWP as it
                // stands.
                if (dr["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "NAD-10");
                    _bHasError = true;
                }

                if (dr["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "NAD-10");
                    _bHasError = true;
                }

                // The from and to dates are each checked for blank. The order test below runs only
                // when both are present.
                if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "DTM-12");
                    _bHasError = true;
                }

                if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "DTM-12");
                    _bHasError = true;
                }

                // Equal dates are allowed. Only a from date later than the to date is an error.
                // Convert.ToDateTime throws if either value is non-blank but not a date.
                if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim())
                    && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim())
                    && Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                {
                    ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "DTM-12");
                    _bHasError = true;
                }

                // When the exemption indicator is set and IsExampTrue accepts it, the exempt
                // income must be non-blank and non-zero. Rows defaulted in the first pass hold 0
                // rather than blank, so they fail through the zero branch.
                if (_drs[0]["EXEMPT_IND"].ToString().Trim() != string.Empty
                    && IsExampTrue(_drs[0]["EXEMPT_IND"].ToString().Trim()))
                {
                    if (!string.IsNullOrEmpty(_drs[0]["EXEMPT_INCOME"].ToString()))
                    {
                        if (Convert.ToDouble(_drs[0]["EXEMPT_INCOME"].ToString()) == 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "MOA-11");
                            _bHasError = true;
                        }
                    }
                    else
                    {
                        ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "MOA-11");
                        _bHasError = true;
                    }
                }

                // The four checks tie the tax-borne amounts to INCOME_TAX_TAX (RFF-9 in the
                // messages). P needs an employer-borne amount, and F or H must leave it blank or
                // zero.
                if (_drs[0]["INCOME_TAX_TAX"].ToString().Trim() == "P"
                    && _drs[0]["INC_BORNE_ER"].ToString() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if [RFF-9] is 'P'.", dr["EMP_NO"].ToString(), "MOA-11");
                    _bHasError = true;
                }

                if (_drs[0]["INCOME_TAX_TAX"].ToString().Trim() == "F"
                    || _drs[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(_drs[0]["INC_BORNE_ER"].ToString())
                        && Convert.ToDouble(_drs[0]["INC_BORNE_ER"]) != 0)
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if [RFF-9] is 'F or H'.", dr["EMP_NO"].ToString(), "MOA-11");
                        _bHasError = true;
                    }
                }

                if (_drs[0]["INCOME_TAX_TAX"].ToString().Trim() == "H"
                    && _drs[0]["INC_BORNE_EE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if [RFF-9] is 'H'.", dr["EMP_NO"].ToString(), "MOA-11");
                    _bHasError = true;
                }

                if (_drs[0]["INCOME_TAX_TAX"].ToString().Trim() == "F"
                    || _drs[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (!string.IsNullOrEmpty(_drs[0]["INC_BORNE_EE"].ToString().Trim())
                        && Convert.ToDouble(_drs[0]["INC_BORNE_EE"]) != 0)
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if [RFF-9] is 'F or P'.", dr["EMP_NO"].ToString(), "MOA-11");
                        _bHasError = true;
                    }
                }

                #endregion
            }

            // Any employee-level error stops the method here, so nothing is written for a batch
            // with even one invalid employee.
            if (_bHasError)
                return false;

            #region vol file

            // Writes the header segments once per header row. Each SpaceFill and ZeroFill call is
            // given a start and end position, so fields must be appended in ascending position
            // order within a line. Every segment ends with CRLF.
            foreach (DataRow _dr in _dtHeader.Rows)
            {
                //VHF.unb01
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "UNB"));
                _sbVHF.Append(_adpe.SpaceFill(6, 156, ""));
                _sbVHF.Append(_adpe.SpaceFill(157, 162, "IR8A"));
                _sbVHF.Append("\r\n");

                //VHF.unh02
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "UNH"));
                _sbVHF.Append(_adpe.SpaceFill(6, 19, ""));
                _sbVHF.Append(_adpe.SpaceFill(20, 25, "IREERN"));
                _sbVHF.Append(_adpe.SpaceFill(26, 28, "011"));
                _sbVHF.Append("\r\n");

                //VHF.bgm03
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "BGM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "938"));
                _sbVHF.Append("\r\n");

                //VHF.rff04
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWJ"));
                _sbVHF.Append(_adpe.SpaceFill(9, 10, "0"));
                _sbVHF.Append("\r\n");

                //VHF.rff05
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWK"));
                // The header's COMPANY_TYPE and PAYER_ID are written after the header loop above
                // has validated them.
                _sbVHF.Append(_adpe.SpaceFill(9, 10, _dr["COMPANY_TYPE"].ToString().Trim()));
                _sbVHF.Append("\r\n");

                //VHF.rff06
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWL"));
                _sbVHF.Append(_adpe.SpaceFill(9, 10, "08"));    //always 08
                _sbVHF.Append("\r\n");

                //VHF.rff07
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWM"));
                _sbVHF.Append(_adpe.SpaceFill(9, 10, _dr["PAYER_ID"].ToString().Trim()));  //A: UEN of Business ,I: IRAS (IRM)Tax Ref Nos ,G: GST Registration No, U: Unique Entity No
                _sbVHF.Append("\r\n");

                //VHF.rff08
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWZ"));
                // The batch indicator comes straight from the page's dropdown, so the control must
                // hold a value before this method runs.
                _sbVHF.Append(_adpe.SpaceFill(9, 10, ddlBatchIndi.SelectedValue));   //BATCH INDICATOR
                _sbVHF.Append("\r\n");

                //VHF.dtm09
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "441"));
                _sbVHF.Append(_adpe.SpaceFill(9, 16, _dr["YEAR"].ToString().Trim()));
                _sbVHF.Append(_adpe.SpaceFill(17, 19, "602"));
                _sbVHF.Append("\r\n");

                //VHF.dtm10
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "416"));
                // The file date is the server's current date when the file is generated, formatted
                // by GetDateTimeString.
                _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                _sbVHF.Append("\r\n");

                //VHF.nad11
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "NAD"));
                // Writes the employer registration number, name and email into fixed ranges. The
                // gaps between them are filled with SpaceFill calls on empty text.
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "SE"));
                _sbVHF.Append(_adpe.SpaceFill(9, 20, _dr["REGISTRATIONNUMBER"].ToString().Trim()));
                _sbVHF.Append(_adpe.SpaceFill(21, 259, ""));
                _sbVHF.Append(_adpe.SpaceFill(260, 319, _dr["COMPANYNAME"].ToString().Trim()));
                _sbVHF.Append(_adpe.SpaceFill(320, 329, ""));
                _sbVHF.Append(_adpe.SpaceFill(330, 379, _dr["EMAIL_ADDR"].ToString().Trim()));
                _sbVHF.Append(_adpe.SpaceFill(380, 389, ""));
                _sbVHF.Append(_adpe.SpaceFill(390, 419, ""));
                _sbVHF.Append("\r\n");

                //vhf.com14
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "COM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 25, _dr["PHONENUMBER"].ToString().Trim()));
                _sbVHF.Append("\r\n");
            }

            // Running totals for the trailer MOA segments. Each is added to once per written
            // employee in the body loop.
            decimal _mTotalGross = 0;
            decimal _mTotalSalary = 0;
            decimal _mTotalBonus = 0;
            decimal _mTotalDirectorFee = 0;
            decimal _mTotalOthers = 0;
            decimal _mTotalExemptIncome = 0;
            decimal _mTotalBorneEr = 0;
            decimal _mTotalBorneEe = 0;
            decimal _mTotalFund1 = 0;
            decimal _mTotalEeContribute = 0;
            decimal _mTotalLIPD = 0;
            decimal _mTotalFund2 = 0;

            #region Body rows (one per employee)

            // The page field iLinCount is reset here so LIN numbers start at 1 for this file.
            iLinCount = 0;

            // Builds one block of segments per employee, in the same order as the validated master
            // table.
            foreach (DataRow dr in _dtEmpMaster.Rows)
            {
                // _bL8OutPut decides how the ID type and ID number are written and how the S45
                // value becomes RFF AWR. It is recomputed for each employee.
                bool _bL8OutPut = false;

                _drs = _dtIncomeSet.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                // Directors without an NRIC but with a passport are flagged. Directors whose NRIC
                // starts with S or T, whose IRAS nationality code is "301" and whose director fee
                // is non-zero are flagged too.
                if (dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                {
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        _bL8OutPut = true;
                    }
                    else
                    {
                        if (dr["NEW_IC"].ToString().Trim() != "" && dr["IRAS_NAL_CODE"].ToString().Trim() == "301")
                        {
                            if (dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T")
                            {
                                if (Convert.ToDecimal(_drs[0]["DIRECTORFEE"]) != 0)
                                {
                                    _bL8OutPut = true;
                                }
                            }
                        }
                        if ((dr["NEW_IC"].ToString().Trim() != "" || dr["NEW_IC"].ToString().Trim().StartsWith("S") || dr["NEW_IC"].ToString().Trim().StartsWith("T")) && dr["IRAS_NAL_CODE"].ToString().Trim() != "301")
                        {
                            _bL8OutPut = true;
                        }
                    }
                }
                else
                {
                    // A non-director is flagged whenever a director fee is recorded. Example:
                    // DIRECTORFEE 5000 on an employee with occupation "MANAGER" sets the flag.
                    if (Convert.ToDecimal(_drs[0]["DIRECTORFEE"]) != 0)
                    {
                        _bL8OutPut = true;
                    }
                }

                // Blank amounts not covered by the first pass are set to 0 in the shared income
                // row, so the Convert.ToDecimal calls below succeed.
                if (_drs[0]["FUND1"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["FUND1"] = "0";
                }

                if (_drs[0]["FUND2"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["FUND2"] = "0";
                }

                if (_drs[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["PROFIT_BEFORE_2003"] = 0;
                }
                if (_drs[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["PROFIT_AFTER_2003"] = 0;
                }

                if (_drs[0]["BONUS"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["BONUS"] = 0;
                }

                if (_drs[0]["DIRECTORFEE"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["DIRECTORFEE"] = 0;
                }

                if (_drs[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["LIFE_INSURANCE"] = 0;
                }

                if (_drs[0]["VOLEMPEE"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["VOLEMPEE"] = 0;
                }

                if (_drs[0]["NSP"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["NSP"] = 0;
                }

                if (_drs[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["INC_BORNE_ER"] = 0;
                }

                if (_drs[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["INC_BORNE_EE"] = 0;
                }

                if (_drs[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["OTHER_CPFEE"] = 0;
                }

                if (_drs[0]["OTHER_CPFER"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["OTHER_CPFER"] = 0;
                }

                if (_drs[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["OVERSEA_CONT_EE"] = 0;
                }

                if (_drs[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                }

                if (_drs[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["EXEMPT_INCOME"] = 0;
                }

                if (_drs[0]["PROFIT"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["PROFIT"] = 0;
                }

                if (_drs[0]["AG"].ToString().Trim() == string.Empty)
                {
                    _drs[0]["AG"] = 0;
                }

                decimal _dLumpSum = 0;
                decimal _dOthers = 0;
                decimal _dTotalIR8A = 0;

                // The lump sum is built from the gratuity, notice pay, ex-gratia and other
                // amounts. Compensation is not part of it and is reported separately under MOA
                // 373.
                _dLumpSum = CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["GRATUITY_AMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["NOTICEPAY_AMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["EX_GRATIA_AMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["OTHERS_AMT"]), 3);

                // "Others" adds commission, pension, transport, entertainment, other allowances,
                // the lump sum, ACCRUED_2, employer-paid fund, excess voluntary contributions,
                // profit and AG. The PROFIT and AG ternaries fall back to "0" for blank values,
                // though the defaults above already cover that.
                _dOthers = CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["COMMISSIONAMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["PENSIONAMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["TRANSAMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["ENTERAMT"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["OTHERAMT"]), 3)
                                         + _dLumpSum
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["ACCRUED_2"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["FUND_PAID_EMPLOYER"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["EREXCESSVOL"]), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal((_drs[0]["PROFIT"].ToString() != string.Empty) ? _drs[0]["PROFIT"].ToString().Trim() : "0"), 3)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal((_drs[0]["AG"].ToString() != string.Empty) ? _drs[0]["AG"].ToString().Trim() : "0"), 3);

                // Only whole dollars are kept. Example: components summing to 1234.56 give
                // _dOthers = 1234, and that truncated figure feeds both MOA 275 and the total.
                _dOthers = Math.Truncate(_dOthers);

                // The total adds gross wage, bonus and director fee, each passed through
                // RoundNumber with 0, to the truncated others figure. Example: 3000 + 500 + 0 +
                // 1234 = 4734, which is written as MOA 128.
                _dTotalIR8A = CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["GROSSWAGE"]), 0)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["BONUS"]), 0)
                                         + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["DIRECTORFEE"]), 0)
                                         + _dOthers;

                _dTotalIR8A = Math.Truncate(_dTotalIR8A);

                // LIN numbers run 1, 2, 3 and so on over the employees actually written, after
                // zero-salary removal.
                iLinCount++;

                // The indicator is set from ADDRESSTYPE again here because the shared variable
                // still holds the last value set during validation. Types 1, 6 and 2 map to L, C
                // and F, and an empty type maps to an empty indicator.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    _sOverSeasInd = "L";
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    _sOverSeasInd = "C";
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    _sOverSeasInd = "F";
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                {
                    _sOverSeasInd = "";
                }

                // Each employee block opens with a LIN segment numbered by iLinCount, followed by
                // the fixed RFF AWJ record marker "1".
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "LIN"));
                _sbVHF.Append(_adpe.SpaceFill(6, 9, (iLinCount).ToString()));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWJ"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, "1"));
                _sbVHF.Append("\r\n");

                // Without an NRIC, a work permit number gives ID type "4". Otherwise a flagged
                // employee gets the type GetIDType derives from the passport number. If neither
                // applies, no AWM segment is written.
                if (dr["NEW_IC"].ToString().Trim() == string.Empty)
                {
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWM"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 11, "4"));
                        _sbVHF.Append("\r\n");
                    }
                    else if (_bL8OutPut)
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWM"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 11, _adpe.GetIDType(dr["PASSPORT_NO"].ToString().Trim())));
                        _sbVHF.Append("\r\n");
                        // The ID type text, the tax-borne code, the occupation, the name, the
                        // address and the fund description are collected for this employee's
                        // non-ASCII check.
                        _sbCheckChars.Append(_adpe.GetIDType(dr["PASSPORT_NO"].ToString().Trim()));
                    }
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWM"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, _adpe.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    _sbVHF.Append("\r\n");
                    _sbCheckChars.Append(_adpe.GetIDType(dr["NEW_IC"].ToString().Trim()));
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWO"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, dr["IRAS_NAL_CODE"].ToString()));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWP"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, dr["GENDER"].ToString()));
                _sbVHF.Append("\r\n");

                if (_drs[0]["AG"] != null)
                {
                    // A non-zero AG writes "Y" to RFF AWQ, and a zero AG leaves the field blank.
                    if (Convert.ToDecimal(_drs[0]["AG"]) != 0)
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWQ"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 11, "Y"));
                        _sbVHF.Append("\r\n");
                    }
                    else
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWQ"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 11, ""));
                        _sbVHF.Append("\r\n");
                    }
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWQ"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, "N"));
                    _sbVHF.Append("\r\n");
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWR"));

                // S45 is written to RFF AWR according to _bL8OutPut. For flagged employees a blank
                // becomes "N"; for others "N" becomes blank. Example: S45 "N" writes "N" when
                // flagged and blank otherwise.
                string _rtype = _drs[0]["S45"].ToString().Trim();
                if (_bL8OutPut)
                {
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, (_rtype == "") ? "N" : _rtype));
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, (_rtype == "N") ? "" : _rtype));
                }

                _sbVHF.Append("\r\n");

                // The tax-borne code is written as stored, and a blank code still produces an AWS
                // segment with an empty field.
                if (!string.IsNullOrEmpty(_drs[0]["INCOME_TAX_TAX"].ToString()))
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWS"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, _drs[0]["INCOME_TAX_TAX"].ToString()));
                    _sbVHF.Append("\r\n");
                    _sbCheckChars.Append(_drs[0]["INCOME_TAX_TAX"].ToString().Trim());
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWS"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, ""));
                    _sbVHF.Append("\r\n");
                }

                // RFF AWT is "Y" whenever the lump sum computed above is non-zero.
                if (_dLumpSum != 0)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWT"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, "Y"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWT"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, ""));
                    _sbVHF.Append("\r\n");
                }

                // The compensation indicator is "Y" when retrenchment is approved or a
                // compensation amount exists. Example: RETRENCH_APPROVED "N" with COMPENSATION_AMT
                // 2000 gives "Y". The indicator also controls RFF AWD, MOA 373 and DTM 163.
                string _sCompInd = "N";

                //Retrenchment indicator
                _sCompInd = _drs[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y" ? "Y" : "N";

                if (_sCompInd == "N" && Convert.ToDecimal(_drs[0]["COMPENSATION_AMT"]) != 0)
                {
                    _sCompInd = "Y";
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWU"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, _sCompInd));
                _sbVHF.Append("\r\n");

                //deceased record
                string _sDeceInd = "";
                if ((dr["TERMINATION_DATE"].ToString() != string.Empty)
                    && (Convert.ToDateTime(dr["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01")))
                {
                    if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        _sDeceInd = "Y";
                    }
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWV"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, _sDeceInd));
                _sbVHF.Append("\r\n");

                string _sLumpsumInd = "";

                // RFF AWW is "Y" when the excess voluntary contributions or VOLEMPEE is positive.
                if (Convert.ToDouble(_drs[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(_drs[0]["VOLEMPEE"]) > 0)
                {
                    _sLumpsumInd = "Y";
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWW"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, _sLumpsumInd));
                _sbVHF.Append("\r\n");

                // The commission payment code from the master row is written only when there is
                // commission. Otherwise a single space is written.
                if (_drs[0]["COMMISSIONAMT"] != null && Convert.ToDouble(_drs[0]["COMMISSIONAMT"]) != 0)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWX"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, dr["COMM_PAYMENT"].ToString()));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWX"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, " "));
                    _sbVHF.Append("\r\n");
                }

                // RFF AWB carries the address indicator resolved above for this employee.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWB"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, _sOverSeasInd));
                _sbVHF.Append("\r\n");

                // Compares text, so only an exempt income whose text is exactly "0", such as the 0
                // written by the defaults, blanks the AWC field. Any other value writes
                // EXEMPT_IND.
                if (_drs[0]["EXEMPT_INCOME"].ToString() == "0")
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWC"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, ""));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWC"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 11, _drs[0]["EXEMPT_IND"].ToString().Trim()));
                    _sbVHF.Append("\r\n");
                }

                //Retrenchment indicator
                string _sRetrenchInd = "N";

                // The retrenchment date counts only if present and later than the fixed cutoff in
                // the code. Convert.ToDateTime throws on non-date text.
                if (_drs[0]["RETRENCH_APPR_DATE"] != null
                    && _drs[0]["RETRENCH_APPR_DATE"].ToString().Trim() != string.Empty
                    && Convert.ToDateTime(_drs[0]["RETRENCH_APPR_DATE"]) > Convert.ToDateTime("1900-01-01"))
                {
                    _sRetrenchInd = "Y";
                }

                // Without compensation, RFF AWD is written empty instead of "N". The result is "Y"
                // for a valid approval date, "N" without one, and blank when there is no
                // compensation.
                if (_sCompInd != "Y")
                {
                    _sRetrenchInd = "";
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWD"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, _sRetrenchInd));
                _sbVHF.Append("\r\n");

                // The BANK_ID value is written as stored after Trim, and a blank value produces an
                // empty field.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWE"));
                _sbVHF.Append(_adpe.SpaceFill(9, 11, dr["BANK_ID"].ToString().Trim()));
                _sbVHF.Append("\r\n");

                // The NAD PE ID is the NRIC when present. Otherwise flagged employees give the
                // passport when GetIDType returns "6", and everyone else gives the work permit
                // number.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "NAD"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "PE"));
                if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    _sbVHF.Append(_adpe.SpaceFill(9, 20, dr["NEW_IC"].ToString().Trim()));
                }
                else if (_bL8OutPut)
                {
                    if (_adpe.GetIDType(dr["PASSPORT_NO"].ToString().Trim()) == "6")
                    {
                        _sbVHF.Append(_adpe.SpaceFill(9, 20, dr["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        _sbVHF.Append(_adpe.SpaceFill(9, 20, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(9, 20, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                }

                // The occupation sits at its fixed range with blank padding on both sides before
                // the address fields begin.
                _sbVHF.Append(_adpe.SpaceFill(21, 49, " "));
                _sbVHF.Append(_adpe.SpaceFill(50, 79, dr["OCCUPATION"].ToString().Trim()));
                _sbVHF.Append(_adpe.SpaceFill(80, 119, " "));
                _sbCheckChars.Append(dr["OCCUPATION"].ToString().Trim());

                // Local addresses fill separate positional fields for name, block, street, level,
                // unit and postal code, with blank gaps between them. Their values also go into
                // the non-ASCII check.
                if (_sOverSeasInd == "L")
                {
                    _sbVHF.Append(_adpe.SpaceFill(120, 224, ""));
                    _sbVHF.Append(_adpe.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                    _sbVHF.Append(_adpe.SpaceFill(305, 402, ""));            //optional field here
                    _sbVHF.Append(_adpe.SpaceFill(403, 412, dr["BLOCKNO"].ToString().Trim()));
                    _sbVHF.Append(_adpe.SpaceFill(413, 437, ""));
                    _sbVHF.Append(_adpe.SpaceFill(438, 469, dr["STREETNAME"].ToString().Trim()));
                    _sbVHF.Append(_adpe.SpaceFill(470, 507, ""));
                    _sbVHF.Append(_adpe.SpaceFill(508, 510, dr["LEVEL"].ToString().Trim()));
                    _sbVHF.Append(_adpe.SpaceFill(511, 542, "")); //optional field
                    _sbVHF.Append(_adpe.SpaceFill(543, 547, dr["UNIT"].ToString().Trim()));
                    _sbVHF.Append(_adpe.SpaceFill(548, 586, ""));
                    _sbVHF.Append(_adpe.SpaceFill(587, 592, dr["POSTAL"].ToString().Trim()));

                    _sbCheckChars.Append(dr["EMP_NAME"].ToString().Trim());
                    _sbCheckChars.Append(dr["BLOCKNO"].ToString().Trim());
                    _sbCheckChars.Append(dr["STREETNAME"].ToString().Trim());
                    _sbCheckChars.Append(dr["LEVEL"].ToString().Trim());
                    _sbCheckChars.Append(dr["UNIT"].ToString().Trim());
                    _sbCheckChars.Append(dr["POSTAL"].ToString().Trim());
                }
                else if (_sOverSeasInd == "C" || _sOverSeasInd == "F")
                {
                    #region L8 address

                    if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                    {
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    }
                    else
                    {
                        if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        {
                            dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                        else
                        {
                            dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();
                        }
                    }

                    // The three address lines are joined with spaces. A blank line adds an extra
                    // space but still contributes its separator.
                    string _sAd = (dr["ADDRESS1"].ToString().Trim() + " " + dr["ADDRESS2"].ToString().Trim() + " " + dr["ADDRESS3"].ToString().Trim());
                    string[] rowsWrap1;

                    // WordWrap breaks the joined address at 30 characters and marks breaks with
                    // '$'. Splitting on '$' gives one piece per output line.
                    rowsWrap1 = IRAS_eSubmission.WordWrap(_sAd, 30).Split('$');
                    _sbCheckChars.Append(_sAd);

                    // Only the first three pieces are written, into 30-position fields. Any
                    // further pieces of a long address are not written to the file.
                    if (rowsWrap1.Length >= 3)
                    {
                        _sbVHF.Append(_adpe.SpaceFill(120, 149, rowsWrap1[0].ToString()));
                        _sbVHF.Append(_adpe.SpaceFill(150, 154, ""));
                        _sbVHF.Append(_adpe.SpaceFill(155, 184, rowsWrap1[1].ToString()));
                        _sbVHF.Append(_adpe.SpaceFill(185, 189, ""));
                        _sbVHF.Append(_adpe.SpaceFill(190, 219, rowsWrap1[2].ToString().Trim()));
                    }
                    else if (rowsWrap1.Length == 2)
                    {
                        _sbVHF.Append(_adpe.SpaceFill(120, 149, rowsWrap1[0].ToString()));
                        _sbVHF.Append(_adpe.SpaceFill(150, 154, ""));
                        _sbVHF.Append(_adpe.SpaceFill(155, 184, rowsWrap1[1].ToString()));
                        _sbVHF.Append(_adpe.SpaceFill(185, 219, ""));
                    }
                    else
                    {
                        // A single piece fills the first address field, and the remaining
                        // positions up to the name field are padded.
                        _sbVHF.Append(_adpe.SpaceFill(120, 149, rowsWrap1[0].ToString()));
                        _sbVHF.Append(_adpe.SpaceFill(150, 219, ""));
                    }
                    #endregion

                    // The employee name follows the address at the same range used for local
                    // addresses, and the postal code closes the address part.
                    _sbVHF.Append(_adpe.SpaceFill(220, 224, ""));
                    _sbVHF.Append(_adpe.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                    _sbVHF.Append(_adpe.SpaceFill(305, 586, ""));
                    _sbVHF.Append(_adpe.SpaceFill(587, 592, dr["POSTAL"].ToString().Trim()));
                }

                // The country code is written only for overseas addresses, after the address
                // fields on the same NAD line.
                if (_sOverSeasInd == "F")
                {
                    _sbVHF.Append(_adpe.SpaceFill(593, 595, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(593, 595, ""));
                }

                _sbVHF.Append("\r\n");

                // The MOA amount segments follow the NAD line. MOA 128 carries the truncated total
                // computed above.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "128"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, ((object)_dTotalIR8A).ToInt().ToString(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "367"));
                // FUND1 and FUND2 are passed to RoundNumber with 1 rather than 0, and that same
                // rounding feeds their trailer totals.
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["FUND1"]), 1).ToString(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "368"));
                // EECONTRIBUTE is written as the trimmed text already in the row, without
                // RoundNumber.
                _sbVHF.Append(_adpe.ZeroFill(9, 21, _drs[0]["EECONTRIBUTE"].ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "67"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["LIPD"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "776"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["GROSSWAGE"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "369"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["BONUS"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "340"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["DIRECTORFEE"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "275"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, _dOthers.ToString().ToString(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "265"));
                // These allowance and lump-sum amounts use the ZeroFill overload with an extra
                // argument of 2, while the earlier whole-amount fields use the shorter overload.
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "341"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["PENSIONAMT"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "342"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["TRANSAMT"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "343"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["ENTERAMT"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "344"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["OTHERAMT"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "345"));
                // The lump sum written to MOA 345 is the same figure that set RFF AWT.
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(_dLumpSum, 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "346"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["ACCRUED_1"]), 0).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "347"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["ACCRUED_2"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "348"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "349"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, _drs[0]["EREXCESSVOL"].ToString(), 2, false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "350"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["PROFIT"]), 3).ToString(), 2, false));
                _sbVHF.Append("\r\n");

                // A non-zero AG is written with ZeroFill. A zero AG writes the text "0" through
                // SpaceFill instead.
                if (Convert.ToDecimal(_drs[0]["AG"]) != 0)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "351"));
                    _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["AG"]), 3).ToString(), 2, false));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "351"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 21, "0"));
                    _sbVHF.Append("\r\n");
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "352"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["VOLEMPEE"]), 0).ToString(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "366"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["FUND2"]), 1).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "370"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["EXEMPT_INCOME"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "371"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["INC_BORNE_ER"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "372"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["INC_BORNE_EE"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                // The compensation amount is written only when the compensation indicator is "Y".
                // Otherwise ZeroFill is given a single space.
                if (_sCompInd == "Y")
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "373"));
                    _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["COMPENSATION_AMT"]), 0).ToString(), 2, false));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "373"));
                    _sbVHF.Append(_adpe.ZeroFill(9, 21, " ", false));
                    _sbVHF.Append("\r\n");
                }

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "374"));
                _sbVHF.Append(_adpe.ZeroFill(9, 21, CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), false));
                _sbVHF.Append("\r\n");

                // Date segments are written with qualifier "102", and GetDateTimeString converts
                // the stored date text.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));//Date Of Birth
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "329"));
                _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["DOB"].ToString().Trim())));
                _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "155"));
                _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                _sbVHF.Append("\r\n");

                _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "156"));
                _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["TODATE"].ToString().Trim())));
                _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                _sbVHF.Append("\r\n");

                if (_sDeceInd == "Y")
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "157"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["HIRED_DATE"].ToString())));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    // The hire date goes into DTM 157 only when its year equals the report year in
                    // item.sYear. Otherwise the date field is empty. Convert.ToDateTime throws if
                    // HIRED_DATE is not a date.
                    if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "157"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["HIRED_DATE"].ToString())));
                        _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                        _sbVHF.Append("\r\n");
                    }
                    else
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "157"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 16, ""));
                        _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                        _sbVHF.Append("\r\n");
                    }
                }

                if (_sDeceInd == "Y")
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "158"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["TERMINATION_DATE"].ToString())));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else if (string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()) == false)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "158"));
                    if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["TERMINATION_DATE"].ToString())));
                    }
                    else
                    {
                        _sbVHF.Append(_adpe.SpaceFill(9, 16, ""));
                    }

                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "158"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, ""));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }

                // Commission period dates are written only for positive commission. The two
                // GetDateTimeString calls pass false for the start and true for the end.
                if (Convert.ToDecimal(_drs[0]["COMMISSIONAMT"]) > 0)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "159"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["COMMISSION_FROM"].ToString(), false)));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");

                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "160"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(dr["COMMISSION_TO"].ToString(), true)));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "159"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 19, " "));
                    _sbVHF.Append("\r\n");

                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "160"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 19, " "));
                    _sbVHF.Append("\r\n");
                }

                // Any non-zero bonus writes 31 December of the report year as the bonus date. The
                // date is built from item.sYear, not read from the data.
                if (Convert.ToDouble(_drs[0]["BONUS"]) == 0)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "161"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, " "));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "161"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31").ToShortDateString())));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }

                // The director-fee approval date comes from DIRECTOR_APPROVAL only when a director
                // fee exists.
                if (Convert.ToDouble(_drs[0]["DIRECTORFEE"]) == 0)
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "162"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, " "));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "162"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(_drs[0]["DIRECTOR_APPROVAL"].ToString())));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }

                // The retrenchment approval date is written only with compensation, matching MOA
                // 373 and RFF AWD.
                if (_sCompInd == "Y")
                {
                    //Compensation retrenchment approval date
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "163"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, _adpe.GetDateTimeString(_drs[0]["RETRENCH_APPR_DATE"].ToString())));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "163"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 16, ""));
                    _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                    _sbVHF.Append("\r\n");
                }

                // DTM 164 is always written with a blank date.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "DTM"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "164"));
                _sbVHF.Append(_adpe.SpaceFill(9, 16, " "));
                _sbVHF.Append(_adpe.SpaceFill(17, 19, "102"));
                _sbVHF.Append("\r\n");

                // The fund description is written as stored and also added to the non-ASCII check.
                _sbVHF.Append(_adpe.SpaceFill(1, 5, "FTX"));
                _sbVHF.Append(_adpe.SpaceFill(6, 8, "AEV"));
                _sbVHF.Append(_adpe.SpaceFill(9, 34, " "));
                _sbVHF.Append(_adpe.SpaceFill(35, 94, _drs[0]["FUND_DESC"].ToString()));
                _sbVHF.Append("\r\n");
                _sbCheckChars.Append(_drs[0]["FUND_DESC"].ToString().Trim());

                // With employee contributions, dropdown value "0" writes a fixed fund name. Any
                // other choice writes the selected item's text. Without contributions, the AEW
                // name field is blank.
                if (Convert.ToDouble(_drs[0]["EECONTRIBUTE"]) != 0)
                {
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "FTX"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "AEW"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 34, " "));
                        _sbVHF.Append(_adpe.SpaceFill(35, 94, "CENTRAL PROVIDENT FUND"));
                        _sbVHF.Append("\r\n");
                    }
                    else
                    {
                        _sbVHF.Append(_adpe.SpaceFill(1, 5, "FTX"));
                        _sbVHF.Append(_adpe.SpaceFill(6, 8, "AEW"));
                        _sbVHF.Append(_adpe.SpaceFill(9, 34, " "));
                        _sbVHF.Append(_adpe.SpaceFill(35, 94, ddlNameofCpf.SelectedItem.Text));
                        _sbVHF.Append("\r\n");
                    }
                }
                else
                {
                    _sbVHF.Append(_adpe.SpaceFill(1, 5, "FTX"));
                    _sbVHF.Append(_adpe.SpaceFill(6, 8, "AEW"));
                    _sbVHF.Append(_adpe.SpaceFill(9, 34, " "));
                    _sbVHF.Append(_adpe.SpaceFill(35, 94, " "));
                    _sbVHF.Append("\r\n");
                }

                // The totals add the same rounded figures written to this employee's MOA segments,
                // so the trailer sums match the body.
                _mTotalGross = _mTotalGross + CommonAdapter.RoundNumber(_dTotalIR8A, 0);
                _mTotalSalary = _mTotalSalary + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["GROSSWAGE"]), 0);
                _mTotalBonus = _mTotalBonus + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["BONUS"]), 0);
                _mTotalDirectorFee = _mTotalDirectorFee + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["DIRECTORFEE"]), 0);
                _mTotalOthers = _mTotalOthers + CommonAdapter.RoundNumber(_dOthers, 0);

                _mTotalFund1 = _mTotalFund1 + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["FUND1"]), 1);
                _mTotalEeContribute = _mTotalEeContribute + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["EECONTRIBUTE"]), 0);
                _mTotalLIPD = _mTotalLIPD + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["LIPD"]), 0);
                _mTotalFund2 = _mTotalFund2 + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["FUND2"]), 1);
                _mTotalExemptIncome = _mTotalExemptIncome + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["EXEMPT_INCOME"]), 0);
                _mTotalBorneEr = _mTotalBorneEr + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["INC_BORNE_ER"]), 0);
                _mTotalBorneEe = _mTotalBorneEe + CommonAdapter.RoundNumber(Convert.ToDecimal(_drs[0]["INC_BORNE_EE"]), 0);

                // ASCII counts one byte per character, while UTF-8 uses two or more bytes for any
                // non-ASCII character. Example: "José" counts 4 in ASCII and 5 in UTF-8, so the
                // employee is listed in the non-ASCII report.
                int _iEmpLen = Encoding.ASCII.GetByteCount(_sbCheckChars.ToString());
                int _iEmpLenTc = Encoding.UTF8.GetByteCount(_sbCheckChars.ToString());

                if (_iEmpLen != _iEmpLenTc)
                {
                    _bHasUnicode = true;
                    sbUnicode.Append(_adpe.SpaceFill(0, 10, iZeroCount.ToString()));
                    sbUnicode.Append(_adpe.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                    sbUnicode.Append(_adpe.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                    sbUnicode.Append("\r\n");
                }

                _iEmpLenTc = 0;

                // A fresh builder stops one employee's text from being tested again with the next
                // employee.
                _sbCheckChars = new StringBuilder();
            }

            #endregion

            //total security count
            _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
            // The trailer opens with RFF AWJ "2" after the last employee block.
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWJ"));
            _sbVHF.Append(_adpe.SpaceFill(9, 14, "2"));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "RFF"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "AWY"));
            // The employee count is the master table's row count after zero-salary removal, which
            // equals the number of LIN blocks written.
            _sbVHF.Append(_adpe.SpaceFill(9, 14, _dtEmpMaster.Rows.Count.ToString()));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "353"));
            // Convert.ToInt64 on a decimal rounds to the nearest integer, with halves going to the
            // even number. Example: a FUND1 total of 10.5 is written as 10 and 11.5 as 12.
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalGross).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "354"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalSalary).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "355"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalBonus).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "356"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalDirectorFee).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "357"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalOthers).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "358"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalFund1).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "359"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalEeContribute).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "360"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalLIPD).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "361"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalFund2).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "362"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalExemptIncome).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "363"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalBorneEr).ToString(), false));
            _sbVHF.Append("\r\n");

            _sbVHF.Append(_adpe.SpaceFill(1, 5, "MOA"));
            _sbVHF.Append(_adpe.SpaceFill(6, 8, "364"));
            _sbVHF.Append(_adpe.ZeroFill(9, 21, Convert.ToInt64(_mTotalBorneEe).ToString(), false));
            _sbVHF.Append("\r\n");

            // RES ZZ closes the file content.
            _sbVHF.Append(_adpe.SpaceFill(1, 5, "RES"));
            _sbVHF.Append(_adpe.SpaceFill(6, 7, "ZZ"));
            _sbVHF.Append("\r\n");

            // The file is queued only when at least one employee remains. With none, the built
            // text is discarded and no side report is queued either.
            if (_dtEmpMaster != null && _dtEmpMaster.Rows.Count > 0)
            {
                // sbList and fileNameLsit are parallel lists, so each builder must be added
                // together with its file name, at the same position in both. The main file uses
                // the name typed in txtIR8A.
                sbList.Add(_sbVHF);
                fileNameLsit.Add(txtIR8A.Text);

                // The zero-salary report is queued only when zero rows were found and the checkbox
                // is ticked. Its footer adds the total count.
                if (iZeroCount > 0 && chkGeneratePayZero.Checked)
                {
                    sbZero.Append("----------------------------------------------------------------------");
                    sbZero.Append("\r\n");
                    sbZero.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());

                    sbList.Add(sbZero);
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                }

                // The non-ASCII report is queued when any written employee had non-ASCII text, so
                // the user can find the records affected.
                if (_bHasUnicode)
                {
                    sbUnicode.Append("----------------------------------------------------------------------");
                    sbList.Add(sbUnicode);
                    fileNameLsit.Add("UnicodeCharacterFound.txt");
                }
            }
            else
            {
                _sbVHF.Clear();
            }

            // Stores the employee count for other pages or later requests to read. It is set even
            // when the count is zero.
            Session["total_ir8a"] = _dtEmpMaster.Rows.Count.ToString();

            #endregion

            // Reaching here means validation passed. The output was queued only when employees
            // remained.
            return true;
        }
    }
}
