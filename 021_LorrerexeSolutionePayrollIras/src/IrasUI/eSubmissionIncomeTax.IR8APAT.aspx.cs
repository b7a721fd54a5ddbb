/*
 * Checks an employer's header rows and each employee's records for the IR8A return, then writes
 * the whole return as one fixed-width text of tagged records. The employer rows come from
 * report.GeteSubmissionHeader. The employee tables dt_IR8E_MAIN, dt_IR8E_INCOME and the optional
 * dtAppendix must already be loaded into DbConn.dbDataSet before the call. Employees whose income
 * adds up to zero are removed first, and every failed check goes through ErrorLog, so one run
 * reports all problems. Output is written only when no check failed: header records, one LIN block
 * per employee, then a trailer of totals. The finished builders and their file names go into the
 * page-level sbList and fileNameLsit, and the page fields iZeroCount and iLinCount carry the
 * counts.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

#endregion

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region PAT2005

        /// <summary>
        /// Returns false when the header cannot be loaded or when any header or employee check
        /// fails, and true otherwise, including when no employee rows are left. The item argument
        /// supplies the IR8A year through sYear, which is compared with hire, termination and bonus
        /// dates, and the batch indicator through sBatchIndicator, which decides whether
        /// zero-income employees are kept. Employee rows are edited in place: blanks become zero,
        /// overseas postal codes are rewritten, and ADDRESS3 gets the country added, so later
        /// readers of the same DataSet see the changed values.
        /// </summary>
        private bool GetIR8APAT2005(CommonClass item)
        {
            // commonClass is the helper used for every SpaceFill and ZeroFill layout call, for the
            // ID format checks and for the ID-type lookups below. WordWrap is called on the type
            // itself rather than on this instance.
            var report = new IRAS_REPORT();
            var commonClass = new IRAS_eSubmission();
            var salCode = string.Empty;
            // isValid is set to true by every failed check, header or employee. While it is true,
            // the method returns false at the two checkpoints below, so in practice it marks that
            // errors were found.
            var isValid = false;
            var isneg = item.IsNegative;
            // Gathers, for one employee at a time, the ID type, tax-borne flag, occupation,
            // overseas address and fund description written to the file. Its ASCII and UTF-8 byte
            // counts are compared at the end of each employee to spot non-ASCII text, and it is
            // replaced with a new builder before the next employee.
            var sbLogForAccount = new StringBuilder();

            var dtHeader = new DataTable();
            // Fills dtHeader with the employer rows. On failure the error is shown, the
            // connection closed and false returned.
            bResult = report.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);

            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }

            // Despite its name, sb_head receives the entire return: header records, every employee
            // block and the trailer. It is what gets registered under the file name typed in
            // txtIR8A.
            var sb_head = new StringBuilder();

            // Each header check logs under APPENDIX8A with the key "HEADER" and then continues, so
            // a header row with several problems reports all of them before the method gives up.
            foreach (DataRow dr in dtHeader.Rows)
            {
                // Only the trimmed values 1, 4, 5, 6 and 9 pass this check. A blank or any other
                // value logs the source error.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other",
                        "HEADER", "2");

                    isValid = true;
                }

                // Only an upper bound is enforced. If the current year is N, a YEAR of N+1 passes
                // and N+2 fails, while older years are not checked here. A value that is not
                // numeric makes Convert.ToInt16 throw instead of logging.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Year can be 2 back years, 1 current and 1 advance year", "HEADER");
                    isValid = true;
                }

                // Because && binds tighter than ||, this reads as "not one of 7, 8, A, I, G, U" or
                // "blank". Any trimmed value outside that set logs the organisation ID type error.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" &&
                    dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" &&
                    dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" ||
                    dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isValid = true;
                }

                // The registration number fails only when it is blank after trimming.
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Company registration number cannot be blank and must not have preceding spaces(s)",
                        "HEADER");
                    isValid = true;
                }

                // The Trim check runs first, so Substring(0, 1) only ever sees a non-empty string.
                // The leading-space test is made on the untrimmed value, so " ACME" fails while
                // "ACME " passes.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER");
                    isValid = true;
                }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A,
                        "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER");
                    isValid = true;
                }


            }

            // Header errors stop the run here, before any employee table is read. Employee errors
            // therefore only appear in a later run, once the header passes.
            if (isValid)
            {

                return false;

            }

            // Both tables are looked up by name in the shared DbConn DataSet. A missing table
            // yields null, and the loops below use these tables without a null check.
            var dt_IR8E_Main = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            var dt_IR8E_Income = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

            // hc holds the address-type letter written into the RFF AWB record. It is set from
            // ADDRESSTYPE in the check loop and set again per employee in the output loop.
            var hc = string.Empty; //HoldedCode
            // result holds the income rows whose EMP_NO matches the current main row. Only
            // result[0] is used, in both the check loop and the output loop.
            DataRow[] result = null;
            // sbPayCheck becomes ZeroSalaryEmployee.txt. Its column heading is written only when
            // the checkbox is ticked, and it is added to the output only under that same
            // condition.
            var sbPayCheck = new StringBuilder();
            // Despite its name, this builder lists employees whose written fields contain
            // non-ASCII text and becomes UnicodeCharacterFound.txt. Its heading is always written,
            // but the report is emitted only when emptyExemptIncomeFound is set.
            var sbDetailsForZeroSalary = new StringBuilder();
            // Set when any employee's logged fields fail the ASCII comparison near the end of the
            // output loop. It is the only thing that decides whether the non-ASCII report is
            // added.
            var emptyExemptIncomeFound = false;

            // The three SpaceFill ranges (0–10, 15–30, 35–200) lay out the serial, employee number
            // and name columns. The listing lines appended later use the same starting positions.
            if (chkGeneratePayZero.Checked)
            {
                sbPayCheck.Append(commonClass.SpaceFill(0, 10, "SRNO"));
                sbPayCheck.Append(commonClass.SpaceFill(15, 30, "EMP NO"));
                sbPayCheck.Append(commonClass.SpaceFill(35, 200, "EMP NAME"));
                sbPayCheck.Append("\r\n");
                sbPayCheck.Append("----------------------------------------------------------------------");
                sbPayCheck.Append("\r\n");
                sbPayCheck.Append("\r\n");
            }

            sbDetailsForZeroSalary.Append(commonClass.SpaceFill(0, 10, "SRNO"));
            sbDetailsForZeroSalary.Append(commonClass.SpaceFill(15, 30, "EMP NO"));
            sbDetailsForZeroSalary.Append(commonClass.SpaceFill(35, 200, "EMP NAME"));



            sbDetailsForZeroSalary.Append("\r\n");
            sbDetailsForZeroSalary.Append("----------------------------------------------------------------------");
            sbDetailsForZeroSalary.Append("\r\n");
            sbDetailsForZeroSalary.Append("\r\n");



            // dtMine is the same DataTable object as dt_IR8E_Main, so the removals made just below
            // also shrink the set of rows the check loop walks.
            var dtMine = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];

            // Main rows of zero-income employees are gathered here and removed only after the scan
            // of the income table has finished.
            var listToBeRemoved = new List<DataRow>();
            // dtAppendix may be absent, in which case the indexer returns null. Employees listed
            // in it skip both the blank-to-zero defaults and the zero-income test below.
            var dtAppendix = DbConn.dbDataSet.Tables["dtAppendix"];


            foreach (DataRow row in dt_IR8E_Income.Rows)
            {
                if (dtAppendix != null)
                {
                    if (dtAppendix.Rows.Count > 0)
                    {
                        // The Select filter compares trimmed EMP_NO text. Any match, even several
                        // rows, is enough to skip this income row.
                        var drApppendixResult = dtAppendix.Select(string.Format("EMP_NO='{0}'", row["EMP_NO"].ToString().Trim()));
                        if (drApppendixResult != null && drApppendixResult.Length != 0)
                        {
                            continue;
                        }
                    }
                }

                if (row["AG"].ToString() == string.Empty)
                    row["AG"] = 0;

                if (row["GRATUITY_AMT"].ToString() == string.Empty)
                    row["GRATUITY_AMT"] = 0;

                if (row["COMPENSATION_AMT"].ToString() == string.Empty)
                    row["COMPENSATION_AMT"] = 0;

                if (row["NOTICEPAY_AMT"].ToString() == string.Empty)
                    row["NOTICEPAY_AMT"] = 0;


                if (row["EX_GRATIA_AMT"].ToString() == string.Empty)
                    row["EX_GRATIA_AMT"] = 0;

                if (row["OTHERS_AMT"].ToString() == string.Empty)
                    row["OTHERS_AMT"] = 0;

                if (row["COMMISSIONAMT"].ToString() == string.Empty)
                    row["COMMISSIONAMT"] = 0;

                if (row["EREXCESSVOL"].ToString() == string.Empty)
                    row["EREXCESSVOL"] = 0;

                if (row["PENSIONAMT"].ToString() == string.Empty)
                    row["PENSIONAMT"] = 0;

                if (row["TRANSAMT"].ToString() == string.Empty)
                    row["TRANSAMT"] = 0;

                if (row["ENTERAMT"].ToString() == string.Empty)
                    row["ENTERAMT"] = 0;

                if (row["OTHERAMT"].ToString() == string.Empty)
                    row["OTHERAMT"] = 0;

                if (row["ACCRUED_2"].ToString() == string.Empty)
                    row["ACCRUED_2"] = 0;

                if (row["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
                    row["FUND_PAID_EMPLOYER"] = 0;

                if (row["AG"].ToString() == string.Empty)
                    row["AG"] = 0;

                if (row["GROSSWAGE"].ToString() == string.Empty)
                    row["GROSSWAGE"] = 0;

                if (row["BONUS"].ToString() == string.Empty)
                    row["BONUS"] = 0;

                if (row["DIRECTORFEE"].ToString() == string.Empty)
                    row["DIRECTORFEE"] = 0;

                if (row["PROFIT"].ToString() == string.Empty)
                    row["PROFIT"] = 0;


                if (row["FUND1"].ToString() == string.Empty)
                    row["FUND1"] = 0;

                if (row["FUND2"].ToString() == string.Empty)
                    row["FUND2"] = 0;

                if (row["LIPD"] == null || row["LIPD"].ToString() == string.Empty)
                    row["LIPD"] = 0;

                if (row["EECONTRIBUTE"] == null || row["EECONTRIBUTE"].ToString() == string.Empty)
                    row["EECONTRIBUTE"] = 0;

                if (row["EXEMPT_INCOME"].ToString() == string.Empty)
                    row["EXEMPT_INCOME"] = 0;

                // Adds 23 amount columns as doubles, so values can cancel out. For example, a
                // BONUS of 100 and an OTHERAMT of -100 with everything else zero gives a total of
                // exactly 0, and the employee is treated as zero-income.
                var total = Convert.ToDouble(row["GRATUITY_AMT"]) +
                            Convert.ToDouble(row["COMPENSATION_AMT"]) +
                            Convert.ToDouble(row["NOTICEPAY_AMT"]) +
                            Convert.ToDouble(row["EX_GRATIA_AMT"]) +
                            Convert.ToDouble(row["OTHERS_AMT"]) +
                            Convert.ToDouble(row["COMMISSIONAMT"]) +
                            Convert.ToDouble(row["EREXCESSVOL"]) +
                            Convert.ToDouble(row["PENSIONAMT"]) +
                            Convert.ToDouble(row["TRANSAMT"]) +
                            Convert.ToDouble(row["ENTERAMT"]) +
                            Convert.ToDouble(row["OTHERAMT"]) +
                            Convert.ToDouble(row["ACCRUED_2"]) +
                            Convert.ToDouble(row["FUND_PAID_EMPLOYER"]) +
                            Convert.ToDouble(row["AG"]) +

                            Convert.ToDouble(row["GROSSWAGE"]) +
                            Convert.ToDouble(row["BONUS"]) +
                            Convert.ToDouble(row["PROFIT"]) +
                            Convert.ToDouble(row["EXEMPT_INCOME"]) +
                            Convert.ToDouble(row["DIRECTORFEE"]) +
                            Convert.ToDouble(row["LIPD"]) +
                            Convert.ToDouble(row["EECONTRIBUTE"]) +
                            Convert.ToDouble(row["FUND1"]) +
                            Convert.ToDouble(row["FUND2"]);

                // With batch indicator "A", zero-income employees are kept. Otherwise iZeroCount
                // is raised for every zero-total income row, even one with no main row. Such a row
                // adds to the count shown in the report total without producing a listing line.
                if (total==0 && item.sBatchIndicator!="A")
                {
                    iZeroCount++;
                    // Finds the main rows of the same employee. Only when at least one exists is
                    // the employee listed and queued for removal.
                    var drTemp = dt_IR8E_Main.Select(string.Format("EMP_NO='{0}'",
                                                                   row["EMP_NO"].ToString().Trim()));

                    if (drTemp.Length != 0)
                    {
                        sbPayCheck.Append(commonClass.SpaceFill(0, 10, iZeroCount.ToString()));
                        sbPayCheck.Append(commonClass.SpaceFill(15, 30, row["EMP_NO"].ToString().Trim()));
                        sbPayCheck.Append(commonClass.SpaceFill(35, 100, row["EMP_NAME"].ToString().Trim()));
                        sbPayCheck.Append("\r\n");

                        // Every matching main row is queued, so duplicates of an employee all
                        // leave the return. The income row itself stays in dt_IR8E_Income.
                        for (var row_loop = 0; row_loop < drTemp.Length; row_loop++)
                            listToBeRemoved.Add(drTemp[row_loop]);
                    }
                }
            }
            if (listToBeRemoved.Count > 0)
            {
                foreach (var row in listToBeRemoved)
                {
                    // Removing from dt_IR8E_Main here means these employees are neither checked
                    // nor written, and are not counted in the Session total.
                    dt_IR8E_Main.Rows.Remove(row);
                }
            }

            // Each check in this loop logs with the employee number as key and sets isValid
            // without stopping. A single pass therefore collects every employee error before the
            // decision at the end.
            foreach (DataRow drIAS in dtMine.Rows)
            {
                // Any employee without an income row leaves result empty; its main-row checks run,
                // and it is skipped before the first result[0].
                result = dt_IR8E_Income.Select(string.Format("EMP_NO='{0}'", drIAS["EMP_NO"]));

                #region EmployeeIDCheck

                // Logs only when NEW_IC, PASSPORT_NO and EMP_PASS_AC_NO are all blank after
                // trimming. Having any one of them is enough to pass.
                if (drIAS["NEW_IC"].ToString().Trim() == "" &&
                    (drIAS["PASSPORT_NO"].ToString().Trim() == "" &&
                     drIAS["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty))
                {
                    ErrorLog(ErrorModule.IR8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.",
                             drIAS["EMP_NO"].ToString(), "NAD-10");
                    isValid = true;
                }

                #endregion

                #region ID_VALIDATION

                // The ID field used is chosen in order. A non-blank NEW_IC is checked as an NRIC.
                // Otherwise a work permit number is checked with ValidateWp. Only when both are
                // blank is the passport rule applied.
                if (drIAS["NEW_IC"].ToString().Trim() == "")
                {
                    var isEnglish = false;
                    if (drIAS["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        //1.WorkPerMit
                        var isTrue = commonClass.ValidateWp(drIAS["EMP_PASS_AC_NO"].ToString().Trim());
                        // A work permit that ValidateWp rejects logs a format error. The passport
                        // and occupation rule is not checked for this employee.
                        if (!isTrue)
                        {
                            ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]",
                                     drIAS["EMP_NO"].ToString(), "3");
                            isValid = true;
                        }
                    }
                    else if (drIAS["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // The passport rule is skipped when OCCUPATION is blank. Tracing the two
                        // flags, an error is logged only when the occupation contains neither
                        // "DIRECTOR" nor "SEAMAN", ignoring case. So "SALES MANAGER" fails, while
                        // "SEAMAN" or "MANAGING DIRECTOR" pass.
                        if (drIAS["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!drIAS["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                isEnglish = true;
                            }
                            if (isEnglish)
                            {
                                isEnglish = false;
                                if (!drIAS["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    isEnglish = true;
                                }
                            }
                            if (isEnglish)
                            {
                                ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8A,
                                         "ID Type (Passport - 6) for non-resident director and seaman only.",
                                         drIAS["EMP_NO"].ToString(), "NAD-10");
                                isValid = true;
                            }
                        }
                    }
                }
                else
                {
                    //2.NRIC
                    var isTrue = commonClass.ValidateNRIC(drIAS["NEW_IC"].ToString().Trim());
                    // An NRIC that ValidateNRIC rejects logs the prefix error. The work permit and
                    // passport rules are not checked for this employee.
                    if (!isTrue)
                    {
                        ErrorLog(eSubmissionIncomeTax.ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }
                }

                #endregion

                #region ErrorValidation

                // The name fails only when it is blank after trimming.
                if (drIAS["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A,
                             "Employee Name cannot be blank or with preceding space(s)",
                             drIAS["EMP_NO"].ToString(), "NAD-10");
                    isValid = true;
                }

                if (drIAS["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A,
                             "Nationality cannot be blank (EMS-Detail Page)",
                             drIAS["EMP_NO"].ToString(), "NAD-10");
                    isValid = true;
                }

                #region AddressValidation

                // A trimmed POSTAL of exactly five characters, or "000000" or "999999", turns the
                // employee into an overseas address. ADDRESSTYPE becomes "2", IRAS_COUNTRY_CODE
                // becomes "304", POSTAL is cleared and hc becomes "F". These edits stay in the
                // row, so the local-address checks are skipped, the overseas checks see a filled
                // country code, and the output loop writes the address as overseas.
                Boolean isPostalCodeInvalid = false;

                if (drIAS["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (drIAS["POSTAL"].ToString().Trim().Length == 5)
                        isPostalCodeInvalid = true;
                }

                if (drIAS["POSTAL"].ToString().Trim() == "000000" ||
                    drIAS["POSTAL"].ToString().Trim() == "999999" || isPostalCodeInvalid)
                {
                    drIAS["ADDRESSTYPE"] = "2";
                    drIAS["IRAS_COUNTRY_CODE"] = "304";
                    hc = "F";
                    drIAS["POSTAL"] = "";
                }

                // A blank or "0" address type sets hc to "N" here and also triggers the "Address
                // cannot be blank" error further down.
                if (drIAS["ADDRESSTYPE"].ToString().Trim() == string.Empty ||
                    drIAS["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    hc = "N";
                }

                // Rules for a local address. POSTAL_CODE must be non-blank, exactly six characters
                // after trimming, and not "000000" or "999999". Only the length is checked, not
                // whether the characters are digits. Block and street are required, and unit and
                // level must be both filled or both blank.
                if (drIAS["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    hc = "L";
                    if (drIAS["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Postal code should cannot be blank if address type local.",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }
                    else
                    {
                        if (!(drIAS["POSTAL_CODE"].ToString().Trim().Length == 6))
                        {
                            ErrorLog(ErrorModule.IR8A,
                                     "Postal code should be 6 digit if address type local.",
                                     drIAS["EMP_NO"].ToString(), "NAD-10");
                            isValid = true;
                        }
                        else
                        {
                            if (drIAS["POSTAL_CODE"].ToString().Trim() == "000000" ||
                                drIAS["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A,
                                         "If Address type local, postabl code cannot be '000000' or '999999'.",
                                         drIAS["EMP_NO"].ToString(), "NAD-10");
                                isValid = true;
                            }
                        }
                    }

                    if (drIAS["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "If Address type local, block no cannot be blank",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }

                    if (drIAS["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "If Address type local, street cannot be blank",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }

                    if (drIAS["UNIT"].ToString().Trim() != string.Empty &&
                        drIAS["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Level cannot be blank if unit number is not blank.",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }

                    if (drIAS["LEVEL"].ToString().Trim() != string.Empty &&
                        drIAS["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Unit number cannot be blank if level is not blank.",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }
                }

                // Rules for address type "6". ADDRESS1 is required, and a filled ADDRESS2 under a
                // blank ADDRESS1 logs a second error. ADDRESS3 is cleared whenever ADDRESS2 is
                // blank. POSTAL is compared untrimmed for the blank test but trimmed for the
                // "000000" and "999999" test.
                if (drIAS["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    hc = "";
                    if (drIAS["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Address Line 1 cannot be blank.",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;

                        if (drIAS["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A,
                                     "Address Line 2 Must be blank when address line 1 is blank.",
                                     drIAS["EMP_NO"].ToString(), "NAD-10");
                            isValid = true;
                        }
                    }
                    if (drIAS["ADDRESS2"].ToString().Trim() == "")
                    {
                        drIAS["ADDRESS3"] = string.Empty;
                    }

                    if (drIAS["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Postal Code cannot be blank if addresses type = C.",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }
                    if (drIAS["POSTAL"].ToString().Trim() == "000000" ||
                        drIAS["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Postal code cannot be '000000' or '999999'",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }
                }

                // Rules for an overseas address. IRAS_COUNTRY_CODE must be non-blank, and the
                // value "301" is rejected. Rows rewritten above to type "2" with code "304" pass
                // both tests.
                if (drIAS["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    hc = "F";
                    if (drIAS["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Country code cannot be blank if (Address Type) is Oversea.",
                                 drIAS["EMP_NO"].ToString(), "NAD-10");
                        isValid = true;
                    }
                    else
                    {
                        if (drIAS["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A,
                                     "Country code cannot be '301' or '999'.",
                                     drIAS["EMP_NO"].ToString(), "NAD-10");
                            isValid = true;
                        }
                    }
                }
                if (drIAS["ADDRESSTYPE"].ToString().Trim() == string.Empty ||
                    drIAS["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    ErrorLog(ErrorModule.IR8A,
                             "Address cannot be blank.",
                             drIAS["EMP_NO"].ToString());
                    isValid = true;
                }



                #endregion

                // The error key joins EMP_NO and NATIONAL_CODE with a hyphen, so the logged key
                // shows which nationality value has no matching IRAS code.
                if (drIAS["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A,
                             "National code cannot be blank. Please see the complete list from IRAS website.",
                             drIAS["EMP_NO"].ToString().Trim() + "-" +
                             drIAS["NATIONAL_CODE"].ToString().Trim(), "NAD-10");
                    isValid = true;
                }

                // Only a blank gender is caught. Other values are not compared against F or M
                // here.
                if (drIAS["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.",
                             drIAS["EMP_NO"].ToString(), "NAD-10");
                    isValid = true;
                }

                if (drIAS["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.",
                             drIAS["EMP_NO"].ToString(), "NAD-10");
                    isValid = true;
                }
                if (String.IsNullOrEmpty(drIAS["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.",
                             drIAS["EMP_NO"].ToString(), "DTM-12");
                    isValid = true;
                }
                if (String.IsNullOrEmpty(drIAS["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.",
                             drIAS["EMP_NO"].ToString(), "DTM-12");
                    isValid = true;
                }
                // The order of the dates is compared only when both are present, so a missing date
                // logs just the blank-date error above.
                if (!(String.IsNullOrEmpty(drIAS["FROMDATE"].ToString().Trim())) &&
                    !(String.IsNullOrEmpty(drIAS["TODATE"].ToString().Trim())))
                {
                    if (Convert.ToDateTime(drIAS["FROMDATE"]) > Convert.ToDateTime(drIAS["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "[From date] must be earlier than or equal to the [To Date] .",
                                 drIAS["EMP_NO"].ToString(), "DTM-12");
                        isValid = true;
                    }
                }

                // Main rows without an income row stop here after their ID, name, address and date
                // checks. Every check below reads result[0].
                if (result.Length == 0)
                    continue;

                #region RFF-8

                // Applies when EXEMPT_IND is non-blank and IsExampTrue accepts it. Then
                // EXEMPT_INCOME must be non-blank and non-zero. Because the scan above turned a
                // blank EXEMPT_INCOME into 0 for employees not in dtAppendix, a missing amount
                // usually fails the zero test rather than the blank test.
                if (result[0]["EXEMPT_IND"].ToString().Trim() != string.Empty && IsExampTrue(result[0]["EXEMPT_IND"].ToString().Trim()))
                {
                    if (!string.IsNullOrEmpty(result[0]["EXEMPT_INCOME"].ToString()))
                    {
                        if (Convert.ToDouble(result[0]["EXEMPT_INCOME"].ToString()) == 0)
                        {
                            ErrorLog(ErrorModule.IR8A,
                                     "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA",
                                     drIAS["EMP_NO"].ToString(), "MOA-11");
                            isValid = true;
                        }
                    }
                    else
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA",
                                 drIAS["EMP_NO"].ToString(), "MOA-11");
                        isValid = true;
                    }
                }

                #endregion

                #region RFF-9

                // Tax-borne rules, keyed on the trimmed INCOME_TAX_TAX. "P" needs INC_BORNE_ER to
                // be non-blank, and a value of 0 passes. "F" or "H" need INC_BORNE_ER to be blank
                // or zero. "H" needs INC_BORNE_EE to be non-blank. "F" or "P" need INC_BORNE_EE to
                // be blank or zero.
                if (result[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (result[0]["INC_BORNE_ER"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Amount of employment income for which tax is borne by employer must not be blank or zero if [RFF-9] is 'P'.",
                                 drIAS["EMP_NO"].ToString(), "MOA-11");
                        isValid = true;
                    }
                }
                if (result[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" ||
                    result[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(result[0]["INC_BORNE_ER"].ToString()))
                    {
                        if (!(Convert.ToDouble(result[0]["INC_BORNE_ER"]) == 0))
                        {
                            ErrorLog(ErrorModule.IR8A,
                                     "Amount of employment income for which tax is borne by employer must be blank or zero if [RFF-9] is 'F or H'.",
                                     drIAS["EMP_NO"].ToString(), "MOA-11");
                            isValid = true;
                        }
                    }
                }

                if (result[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (result[0]["INC_BORNE_EE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A,
                                 "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if [RFF-9] is 'H'.",
                                 drIAS["EMP_NO"].ToString(), "MOA-11");
                        isValid = true;
                    }
                }
                if (result[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" ||
                    result[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (!string.IsNullOrEmpty(result[0]["INC_BORNE_EE"].ToString().Trim()))
                    {
                        if (!(Convert.ToDouble(result[0]["INC_BORNE_EE"]) == 0))
                        {
                            ErrorLog(ErrorModule.IR8A,
                                     "Amount of employment income for which tax is borne by employer must be blank or zero if [RFF-9] is 'F or P'.",
                                     drIAS["EMP_NO"].ToString(), "MOA-11");
                            isValid = true;
                        }
                    }
                }

                #endregion

                #endregion

            }

            // Runs over the main rows left after the removals, and only for columns to which
            // ColumnNameCheckingForUniCode gives a non-empty label. That label is used in the
            // message. ASCII encoding always counts one byte per character, while UTF-8 counts two
            // to four bytes for a non-ASCII character, so any such character makes the counts
            // differ. For example, "José" gives 4 and 5 bytes.
            foreach (DataRow row in dt_IR8E_Main.Rows)
            {
                foreach (DataColumn column in dt_IR8E_Main.Columns)
                {
                    if (ColumnNameCheckingForUniCode(column.ColumnName) != string.Empty)
                    {
                        var value = row[column].ToString().Trim();
                        var asciiByteCount = Encoding.ASCII.GetByteCount(value.ToString());
                        var unicodeByteCount = Encoding.UTF8.GetByteCount(value.ToString());

                        if (!(asciiByteCount == unicodeByteCount))
                        {
                            ErrorLog(ErrorModule.IR8A, "invalid character found in " + ColumnNameCheckingForUniCode(column.ColumnName) + " : [ " + value + " ]",
                                row["EMP_NO"].ToString());
                            isValid = true;

                        }
                    }
                }
            }
            

            // Nothing is written when any employee or character check failed. ErrorLog holds all
            // the messages gathered in both loops.
            if (isValid) { return false; }
            // This local copy of the dropdown value is written only into the RFF AWZ record, with
            // "J" mapped to "A". item.sBatchIndicator, used earlier for the zero-income rule, is
            // not changed.
            var ddlBatchIndi = this.ddlBatchIndi.SelectedValue;

            if (ddlBatchIndi == "J")
                ddlBatchIndi = "A";

            // One block of employer records is written per header row. Each record is one line,
            // and SpaceFill lays each value into the column range it is given.
            foreach (DataRow row in dtHeader.Rows)
            {
                sb_head.Append(commonClass.SpaceFill(1, 5, "UNB"));
                sb_head.Append(commonClass.SpaceFill(6, 156, ""));
                sb_head.Append(commonClass.SpaceFill(157, 162, "IR8A"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "UNH"));
                sb_head.Append(commonClass.SpaceFill(6, 19, ""));
                sb_head.Append(commonClass.SpaceFill(20, 25, "IREERN"));
                sb_head.Append(commonClass.SpaceFill(26, 28, "011"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "BGM"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "938"));
                sb_head.Append("\r\n");

                // The RFF AWM value in the header is the employer's PAYER_ID, already checked
                // above against the allowed set.
                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWJ"));
                sb_head.Append(commonClass.SpaceFill(9, 10, "0"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWL"));
                sb_head.Append(commonClass.SpaceFill(9, 10, "08"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWM"));
                sb_head.Append(commonClass.SpaceFill(9, 10, row["PAYER_ID"].ToString().Trim()));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWZ"));
                sb_head.Append(commonClass.SpaceFill(9, 10, ddlBatchIndi));
                sb_head.Append("\r\n");


                // The DTM 441 record carries the header YEAR. The next DTM 416 record carries the
                // current date, converted by GetDateTimeString.
                sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "441"));
                sb_head.Append(commonClass.SpaceFill(9, 16, row["YEAR"].ToString().Trim()));
                sb_head.Append(commonClass.SpaceFill(17, 19, "602"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "416"));
                sb_head.Append(commonClass.SpaceFill(9, 16, commonClass.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                sb_head.Append("\r\n");

                // The employer NAD record places the registration number in columns 9–20, the
                // company name in 260–319 and the email address in 330–379, with blank fill
                // between them up to column 419.
                sb_head.Append(commonClass.SpaceFill(1, 5, "NAD"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "SE"));
                sb_head.Append(commonClass.SpaceFill(9, 20, row["REGISTRATIONNUMBER"].ToString().Trim()));
                sb_head.Append(commonClass.SpaceFill(21, 259, ""));
                sb_head.Append(commonClass.SpaceFill(260, 319, row["COMPANYNAME"].ToString().Trim()));
                sb_head.Append(commonClass.SpaceFill(320, 329, ""));
                sb_head.Append(commonClass.SpaceFill(330, 379, row["EMAIL_ADDR"].ToString().Trim()));
                sb_head.Append(commonClass.SpaceFill(380, 389, ""));
                sb_head.Append(commonClass.SpaceFill(390, 419, ""));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "COM"));
                sb_head.Append(commonClass.SpaceFill(6, 25, row["PHONENUMBER"].ToString().Trim()));
                sb_head.Append("\r\n");
            }

            // Twelve running totals for the trailer MOA 353–364 records. Each adds the rounded
            // per-employee value written in the employee's MOA records. CPFLOWLIMIT adds
            // INC_BORNE_ER and UPPERLIMIT adds INC_BORNE_EE.
            var TOT_GROSSAMT = new decimal(0);
            var GROSS_AMT_SEC1 = new decimal(0);
            var BONUSAMT = new decimal(0);
            var DIRECTORFEE_AMT = new decimal(0);
            var OTHER_GROSS_AMT = new decimal(0);
            var FUNDELIGIBLE = new decimal(0);
            var EECONTRIBUTE = new decimal(0);
            var LIPD = new decimal(0);
            var TOT_CPFFUNDAMT = new decimal(0);
            var EXEMPT_INCOME = new decimal(0);
            var CPFLOWLIMIT = new decimal(0);
            var UPPERLIMIT = new decimal(0);

            // iLinCount numbers the employee blocks and rises only for employees that have an
            // income row. For example, three main rows of which one has no income row give LIN 1
            // and 2 and a trailer AWY count of 2. The Session total at the end still reports 3.
            iLinCount = 0;

            foreach (DataRow row in dt_IR8E_Main.Rows)
            {
                result = dt_IR8E_Income.Select(string.Format("EMP_NO='{0}'", row["EMP_NO"]));
                if (result.Length == 0)
                    continue;

                if (result[0]["DIRECTORFEE"].ToString().Trim() == string.Empty)
                    result[0]["DIRECTORFEE"] = 0;

                // isDirector controls the ID type written and which ID goes into NAD PE. If the
                // occupation contains "DIRECTOR", it is true when there is no NEW_IC but a
                // passport. With an S or T NRIC and national code "301", it needs a non-zero
                // director fee. Any other non-blank NEW_IC needs a national code other than "301".
                // A non-director occupation becomes a director only through a non-zero
                // DIRECTORFEE.
                var isDirector = false;
                if (row["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                {
                    if (row["NEW_IC"].ToString().Trim() == "" &&
                        row["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        isDirector = true;
                    }
                    else if (row["NEW_IC"].ToString().Trim() != "" &&
                             row["IRAS_NAL_CODE"].ToString().Trim() == "301" &&
                             (row["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" ||
                              row["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                    {
                        // DIRECTORFEE was set to 0 if blank just before this block, so the
                        // conversion never sees a blank value.
                        if (Convert.ToDecimal(result[0]["DIRECTORFEE"]) != 0)
                        {
                            isDirector = true;
                        }
                    }
                    else if (row["NEW_IC"].ToString().Trim() != "" ||
                             row["NEW_IC"].ToString().Trim().StartsWith("S") ||
                             row["NEW_IC"].ToString().Trim().StartsWith("T"))
                    {
                        if (row["IRAS_NAL_CODE"].ToString().Trim() != "301")
                            isDirector = true;
                    }
                }
                else
                {
                    if (Convert.ToDecimal(result[0]["DIRECTORFEE"]) != 0)
                    {
                        isDirector = true;
                    }
                }


                // Blank output fields are defaulted before the Convert.ToDecimal calls below.
                // FUND1 and FUND2 get the string "0" and the rest get the number 0. The other
                // amount columns read below depend on the defaults already set in the scan of the
                // income table.
                if (result[0]["FUND1"].ToString().Trim() == string.Empty)
                    result[0]["FUND1"] = "0";
                if (result[0]["FUND2"].ToString().Trim() == string.Empty)
                    result[0]["FUND2"] = "0";

                if (result[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty)
                    result[0]["PROFIT_BEFORE_2003"] = 0;

                if (result[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty)
                    result[0]["PROFIT_AFTER_2003"] = 0;

                if (result[0]["BONUS"].ToString().Trim() == string.Empty)
                    result[0]["BONUS"] = 0;

                if (result[0]["DIRECTORFEE"].ToString().Trim() == string.Empty)
                    result[0]["DIRECTORFEE"] = 0;

                if (result[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty)
                    result[0]["LIFE_INSURANCE"] = 0;

                if (result[0]["VOLEMPEE"].ToString().Trim() == string.Empty)
                    result[0]["VOLEMPEE"] = 0;

                if (result[0]["NSP"].ToString().Trim() == string.Empty)
                    result[0]["NSP"] = 0;

                if (result[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty)
                    result[0]["INC_BORNE_ER"] = 0;

                if (result[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty)
                    result[0]["INC_BORNE_EE"] = 0;

                if (result[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty)
                    result[0]["OTHER_CPFEE"] = 0;

                if (result[0]["OTHER_CPFER"].ToString().Trim() == string.Empty)
                    result[0]["OTHER_CPFER"] = 0;

                if (result[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty)
                    result[0]["OVERSEA_CONT_EE"] = 0;

                if (result[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty)
                    result[0]["DIRECTOR_FEE_IRDX8A"] = 0;

                if (result[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty)
                    result[0]["EXEMPT_INCOME"] = 0;


                if (result[0]["PROFIT"].ToString().Trim() == string.Empty)
                    result[0]["PROFIT"] = 0;

                if (result[0]["AG"].ToString().Trim() == string.Empty)
                    result[0]["AG"] = 0;



                decimal OtherGrossSec2L = 0;
                decimal RetrenchSec2G = 0;
                decimal OtherGross = 0;

                // The first subtotal adds gratuity, notice pay, ex gratia and others, each passed
                // through RoundNumber with 3. It is written on its own as MOA 345 and also added
                // into RetrenchSec2G.
                OtherGrossSec2L =
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["GRATUITY_AMT"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["NOTICEPAY_AMT"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["EX_GRATIA_AMT"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["OTHERS_AMT"]), 3);

                // RetrenchSec2G adds commission, transport, entertainment, other allowances, the
                // subtotal above, ACCRUED_2, FUND_PAID_EMPLOYER, EREXCESSVOL, PROFIT and AG.
                // Math.Truncate then drops the fraction, rounding toward zero. For example, 100.75
                // + 50.50 = 151.25 becomes 151, and -10.6 becomes -10. COMPENSATION_AMT and
                // PENSIONAMT are not part of this sum.
                RetrenchSec2G =
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["COMMISSIONAMT"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["TRANSAMT"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["ENTERAMT"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["OTHERAMT"]), 3) +
                    OtherGrossSec2L +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["ACCRUED_2"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["FUND_PAID_EMPLOYER"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["EREXCESSVOL"]), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["PROFIT"].ToString() != string.Empty ? result[0]["PROFIT"].ToString().Trim() : "0"), 3) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["AG"].ToString() != string.Empty ? result[0]["AG"].ToString().Trim() : "0"), 3);

                RetrenchSec2G = Math.Truncate(RetrenchSec2G);

                // OtherGross is gross wage, bonus and director fee, each passed through
                // RoundNumber with 0, plus RetrenchSec2G, then truncated. With whole-number inputs
                // of 30000, 5000 and 0 and a RetrenchSec2G of 151, it comes to 35151. This figure
                // is written as MOA 128 and added to the MOA 353 total.
                OtherGross =
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["GROSSWAGE"]), 0) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["BONUS"]), 0) +
                    CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["DIRECTORFEE"]), 0) +
                    RetrenchSec2G;

                OtherGross = Math.Truncate(OtherGross);

                iLinCount++;

                // hc is worked out again from ADDRESSTYPE for the output. Rows rewritten to type
                // "2" in the check loop come out as "F" here.
                if (row["ADDRESSTYPE"].ToString().Trim() == "1")
                    hc = "L";

                if (row["ADDRESSTYPE"].ToString().Trim() == "6")
                    hc = "";

                if (row["ADDRESSTYPE"].ToString().Trim() == "2")
                    hc = "F";

                if (row["ADDRESSTYPE"].ToString().Trim() == string.Empty)
                    hc = "";

                // LIN opens the employee block. Every record until the next LIN or the trailer
                // belongs to this employee.
                sb_head.Append(commonClass.SpaceFill(1, 5, "LIN"));
                sb_head.Append(commonClass.SpaceFill(6, 9, iLinCount.ToString()));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWJ"));
                sb_head.Append(commonClass.SpaceFill(9, 11, "1"));
                sb_head.Append("\r\n");

                // The RFF AWM ID type comes from GetIDType(NEW_IC) when NEW_IC is present. Without
                // it, a work permit gives "4", and a director gives GetIDType(PASSPORT_NO). If
                // none of these applies, no AWM record is written, so the number of lines in an
                // employee block can vary.
                if (row["NEW_IC"].ToString().Trim() == string.Empty)
                {
                    if (row["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                        sb_head.Append(commonClass.SpaceFill(6, 8, "AWM"));
                        sb_head.Append(commonClass.SpaceFill(9, 11, "4"));
                        sb_head.Append("\r\n");
                    }
                    else if (isDirector == true)
                    {
                        sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                        sb_head.Append(commonClass.SpaceFill(6, 8, "AWM"));
                        sb_head.Append(commonClass.SpaceFill(9, 11,
                                                        commonClass.GetIDType(row["PASSPORT_NO"].ToString().Trim())));
                        sb_head.Append("\r\n");

                        sbLogForAccount.Append(commonClass.GetIDType(row["PASSPORT_NO"].ToString().Trim()));
                    }
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "AWM"));
                    sb_head.Append(commonClass.SpaceFill(9, 11,
                                                    commonClass.GetIDType(row["NEW_IC"].ToString().Trim())));
                    sb_head.Append("\r\n");


                    sbLogForAccount.Append(commonClass.GetIDType(row["NEW_IC"].ToString().Trim()));
                }

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWP"));
                sb_head.Append(commonClass.SpaceFill(9, 11, row["GENDER"].ToString()));
                sb_head.Append("\r\n");

                // RFF AWR takes S45 trimmed. For directors the value is written as is. For
                // everyone else "N" is written as blank.
                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWR"));
                var temp = result[0]["S45"].ToString().Trim();

                if (isDirector == true)
                    sb_head.Append(commonClass.SpaceFill(9, 11, temp == "" ? "" : temp));
                else
                    sb_head.Append(commonClass.SpaceFill(9, 11, temp == "N" ? "" : temp));
                sb_head.Append("\r\n");

                // RFF AWS is always written. It holds INCOME_TAX_TAX with "N" shown as blank, or
                // is blank when the field is empty. The same value is added to the non-ASCII log.
                if (!string.IsNullOrEmpty(result[0]["INCOME_TAX_TAX"].ToString()))
                {
                    var rff9HData = result[0]["INCOME_TAX_TAX"].ToString().Trim();
                    sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "AWS"));
                    sb_head.Append(commonClass.SpaceFill(9, 11, rff9HData == "N" ? "" : rff9HData));
                    sb_head.Append("\r\n");

                    sbLogForAccount.Append(rff9HData == "N" ? "" : rff9HData);
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "AWS"));
                    sb_head.Append(commonClass.SpaceFill(9, 11, ""));
                    sb_head.Append("\r\n");
                }

                #region RFF *AWU & AWB

                var rtDate = "";

                // cRef becomes "Y" when RETRENCH_APPROVED is "Y" or COMPENSATION_AMT is non-zero.
                // It fills RFF AWU and decides whether MOA 373 carries the compensation amount.
                var cRef = result[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y" ? "Y" : "";

                if (cRef == "")
                {
                    if (Convert.ToDecimal(result[0]["COMPENSATION_AMT"]) != 0)
                    {
                        cRef = "Y";
                    }
                }

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWU"));
                sb_head.Append(commonClass.SpaceFill(9, 11, cRef));
                sb_head.Append("\r\n");

                // rtDate becomes "Y" only for an employee terminated in the item.sYear year and
                // hired before 1969-01-01. The hire date is formatted as yyyy-MM-dd and parsed
                // back, so the comparison ignores the time of day. This flag forces the hire and
                // termination dates into DTM 157 and 158.
                if (row["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    if (Convert.ToDateTime(row["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") && Convert.ToDateTime(row["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        rtDate = "Y";
                }

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWB"));
                sb_head.Append(commonClass.SpaceFill(9, 11, hc));
                sb_head.Append("\r\n");

                #endregion

                // The exempt indicator is left blank only when the string form of EXEMPT_INCOME is
                // exactly "0". Any other form writes EXEMPT_IND, with "N" shown as blank.
                if (result[0]["EXEMPT_INCOME"].ToString() == "0")
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "AWC"));
                    sb_head.Append(commonClass.SpaceFill(9, 11, ""));
                    sb_head.Append("\r\n");
                }
                else
                {
                    var rff8Data = result[0]["EXEMPT_IND"].ToString().Trim();
                    sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "AWC"));
                    sb_head.Append(commonClass.SpaceFill(9, 11, rff8Data == "N" ? "" : rff8Data));
                    sb_head.Append("\r\n");
                }

                sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "AWE"));
                sb_head.Append(commonClass.SpaceFill(9, 12, row["BANK_ID"].ToString().Trim()));
                sb_head.Append("\r\n");


                // The NAD PE identity is NEW_IC when present. Otherwise a director whose passport
                // gives ID type "6" gets the passport number, and everyone else gets
                // EMP_PASS_AC_NO. The occupation follows in columns 50–79.
                sb_head.Append(commonClass.SpaceFill(1, 5, "NAD"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "PE"));
                if (row["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    sb_head.Append(commonClass.SpaceFill(9, 20, row["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    if (isDirector == true)
                    {
                        if (commonClass.GetIDType(row["PASSPORT_NO"].ToString().Trim()) == "6")
                            sb_head.Append(commonClass.SpaceFill(9, 20, row["PASSPORT_NO"].ToString().Trim()));
                        else
                            sb_head.Append(commonClass.SpaceFill(9, 20, row["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                    else
                    {
                        sb_head.Append(commonClass.SpaceFill(9, 20, row["EMP_PASS_AC_NO"].ToString().Trim()));
                    }
                }
                sb_head.Append(commonClass.SpaceFill(21, 49, " "));
                sb_head.Append(commonClass.SpaceFill(50, 79, row["OCCUPATION"].ToString().Trim()));
                sb_head.Append(commonClass.SpaceFill(80, 119, " "));

                sbLogForAccount.Append(row["OCCUPATION"].ToString().Trim());

                // The address block is written only when hc is "C" or "F". For any other hc the
                // line ends after column 119, so neither the address nor EMP_NAME is written on
                // this record.
                if (hc == "C" || hc == "F")
                {
                    // ADDRESS3 is changed in the row itself. A blank value becomes the country. A
                    // value equal to the country, ignoring case, is replaced by the country's own
                    // casing. Any other value gets ",country" added, so "Central" with country
                    // "Japan" becomes "Central,Japan".
                    if (row["ADDRESS3"].ToString().Trim() == string.Empty)
                        row["ADDRESS3"] = row["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (row["ADDRESS3"].ToString().Trim().ToUpper() ==
                             row["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        row["ADDRESS3"] = row["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        row["ADDRESS3"] = row["ADDRESS3"].ToString().Trim() + "," +
                                          row["ADDRESS_COUNTRY"].ToString().Trim();

                    var sWRK =
                        row["ADDRESS1"].ToString().Trim() + " " +
                        row["ADDRESS2"].ToString().Trim() + " " +
                        row["ADDRESS3"].ToString().Trim();

                    // The three address lines are joined with spaces and wrapped at 30 characters.
                    // The wrapped text is then split on '$', so each part fills one address slot.
                    var sWRKOUT = IRAS_eSubmission.WordWrap(sWRK, 30);
                    var arrWRKOUT = sWRKOUT.Split('$');

                    sbLogForAccount.Append(sWRK);

                    // Up to three wrapped parts fill the slots at columns 120–159, 165–204 and
                    // 210–249. Any fourth part is not written, and missing parts are written as
                    // blank fill.
                    if (arrWRKOUT.Length >= 3)
                    {
                        sb_head.Append(commonClass.SpaceFill(120, 159, arrWRKOUT[0].ToString()));
                        sb_head.Append(commonClass.SpaceFill(160, 164, ""));
                        sb_head.Append(commonClass.SpaceFill(165, 204, arrWRKOUT[1].ToString()));
                        sb_head.Append(commonClass.SpaceFill(205, 209, ""));
                        sb_head.Append(commonClass.SpaceFill(210, 249, arrWRKOUT[2].ToString().Trim()));
                    }
                    else if (arrWRKOUT.Length == 2)
                    {
                        sb_head.Append(commonClass.SpaceFill(120, 159, arrWRKOUT[0].ToString()));
                        sb_head.Append(commonClass.SpaceFill(160, 164, ""));
                        sb_head.Append(commonClass.SpaceFill(165, 204, arrWRKOUT[1].ToString()));
                        sb_head.Append(commonClass.SpaceFill(205, 249, ""));
                    }
                    else
                    {
                        sb_head.Append(commonClass.SpaceFill(120, 159, arrWRKOUT[0].ToString()));
                        sb_head.Append(commonClass.SpaceFill(160, 249, ""));
                    }

                    sb_head.Append(commonClass.SpaceFill(250, 254, ""));
                    // The postal code goes into columns 255–260 and the country code into 261–263,
                    // but only for "F". The employee name follows in columns 270–369.
                    sb_head.Append(commonClass.SpaceFill(255, 260, row["POSTAL"].ToString().Trim()));

                    if (hc == "F")
                        sb_head.Append(commonClass.SpaceFill(261, 263, row["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    else
                        sb_head.Append(commonClass.SpaceFill(261, 263, ""));
                    sb_head.Append(commonClass.SpaceFill(264, 269, ""));
                    sb_head.Append(commonClass.SpaceFill(270, 369, row["EMP_NAME"].ToString().Trim()));

                }
                sb_head.Append("\r\n");

                // MOA 128 carries the truncated OtherGross figure, turned into an integer by the
                // ToInt extension before zero-filling.
                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "128"));
                sb_head.Append(commonClass.ZeroFill(9, 21, OtherGross.ToInt().ToString(), false));
                sb_head.Append("\r\n");

                // FUND1 is passed through RoundNumber with 1. EECONTRIBUTE, on the next record, is
                // written as its raw text without rounding.
                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "367"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["FUND1"]), 1).ToString(), false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "368"));
                sb_head.Append(commonClass.ZeroFill(9, 21, result[0]["EECONTRIBUTE"].ToString().Trim(), false));
                sb_head.Append("\r\n");

                // LIPD, gross wage, bonus and director fee are each passed through RoundNumber
                // with 0 before being written. The same rounded values go into the trailer totals.
                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "67"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["LIPD"]), 0)
                                                   .ToString().Trim(), false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "776"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["GROSSWAGE"]), 0).ToString().Trim(),
                                               false));
                sb_head.Append("\r\n");


                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "369"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["BONUS"]), 0).ToString().Trim(), false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "340"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["DIRECTORFEE"]),
                                                   0).ToString().Trim(), false));
                sb_head.Append("\r\n");


                // MOA 275 carries RetrenchSec2G as already truncated, so it matches the part added
                // into OtherGross and OTHER_GROSS_AMT.
                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "275"));
                sb_head.Append(commonClass.ZeroFill(9, 21, RetrenchSec2G.ToString().ToString(), false));
                sb_head.Append("\r\n");


                // The allowance records from 265 to 350 use RoundNumber with 3 and the ZeroFill
                // call that takes the extra argument 2. EREXCESSVOL at 349 is the exception: it is
                // written from its raw text without RoundNumber.
                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "265"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["COMMISSIONAMT"]), 3).ToString().Trim(),
                                               2, false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "342"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["TRANSAMT"]), 3).ToString(), 2, false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "343"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["ENTERAMT"]), 3).ToString(), 2, false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "344"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["OTHERAMT"]), 3).ToString(), 2, false));
                sb_head.Append("\r\n");


                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "345"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(OtherGrossSec2L, 3).ToString(),
                                               2, false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "347"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["ACCRUED_2"]), 3).ToString(), 2, false));
                sb_head.Append("\r\n");


                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "348"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["FUND_PAID_EMPLOYER"]), 3).ToString()
                                               , 2, false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "349"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               result[0]["EREXCESSVOL"].ToString()
                                               , 2, false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "350"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["PROFIT"]), 3).ToString(), 2, false));
                sb_head.Append("\r\n");

                // A non-zero AG is zero-filled like the other amounts. A zero AG is written
                // through SpaceFill as the text "0".
                if (Convert.ToDecimal(result[0]["AG"]) != 0)
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "351"));
                    sb_head.Append(commonClass.ZeroFill(9, 21,
                                                   CommonAdapter.RoundNumber(
                                                       Convert.ToDecimal(result[0]["AG"]), 3).ToString(), 2, false));
                    sb_head.Append("\r\n");
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "351"));
                    sb_head.Append(commonClass.SpaceFill(9, 21, "0"));
                    sb_head.Append("\r\n");
                }

                // FUND2 is passed through RoundNumber with 1. Exempt income and the two tax-borne
                // amounts that follow use RoundNumber with 0, matching what is added to the
                // trailer totals.
                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "366"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["FUND2"]), 1).ToString().Trim(), false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "370"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["EXEMPT_INCOME"]), 0)
                                                   .ToString().Trim(), false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "371"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["INC_BORNE_ER"]), 0)
                                                   .ToString().Trim(), false));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "372"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["INC_BORNE_EE"]), 0)
                                                   .ToString().Trim(), false));
                sb_head.Append("\r\n");

                // When cRef is "Y" the compensation amount is written, and this includes a "Y"
                // from RETRENCH_APPROVED with a compensation of 0. Otherwise ZeroFill is given a
                // single space.
                if (cRef == "Y")
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "373"));
                    sb_head.Append(commonClass.ZeroFill(9, 21,
                                                   CommonAdapter.RoundNumber(
                                                       Convert.ToDecimal(result[0]["COMPENSATION_AMT"]), 0).ToString(),
                                                   2, false));
                    sb_head.Append("\r\n");
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "373"));
                    sb_head.Append(commonClass.ZeroFill(9, 21, " ", false));
                    sb_head.Append("\r\n");
                }

                sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "374"));
                sb_head.Append(commonClass.ZeroFill(9, 21,
                                               CommonAdapter.RoundNumber(
                                                   Convert.ToDecimal(result[0]["PROFIT_BEFORE_2003"]), 0)
                                                   .ToString().Trim(), false));
                sb_head.Append("\r\n");

                // The birth, from and to dates are each converted by GetDateTimeString and written
                // with the 102 qualifier in columns 17–19.
                sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "329"));
                sb_head.Append(commonClass.SpaceFill(9, 16, commonClass.GetDateTimeString(row["DOB"].ToString().Trim())));
                sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "155"));
                sb_head.Append(commonClass.SpaceFill(9, 16,
                                                commonClass.GetDateTimeString(
                                                    row["FROMDATE"].ToString().Trim())));
                sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                sb_head.Append("\r\n");

                sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                sb_head.Append(commonClass.SpaceFill(6, 8, "156"));
                sb_head.Append(commonClass.SpaceFill(9, 16,
                                                commonClass.GetDateTimeString(
                                                    row["TODATE"].ToString().Trim())));
                sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                sb_head.Append("\r\n");


                // DTM 157 is always written. It holds the hire date when rtDate is "Y" or when the
                // hire year equals item.sYear, and is blank otherwise.
                if (rtDate == "Y")
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "157"));
                    sb_head.Append(commonClass.SpaceFill(9, 16,
                                                    commonClass.GetDateTimeString(
                                                        row["HIRED_DATE"].ToString())));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }
                else if ((Convert.ToDateTime(row["HIRED_DATE"])).Year == Convert.ToInt16(item.sYear))
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "157"));
                    sb_head.Append(commonClass.SpaceFill(9, 16,
                                                    commonClass.GetDateTimeString(
                                                        row["HIRED_DATE"].ToString())));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "157"));
                    sb_head.Append(commonClass.SpaceFill(9, 16, ""));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }



                // DTM 158 is always written. rtDate "Y" writes the termination date. Any other
                // termination date is written only when it falls in item.sYear and is blank for
                // other years. No termination date leaves it blank.
                if (rtDate == "Y")
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "158"));
                    sb_head.Append(commonClass.SpaceFill(9, 16,
                                                    commonClass.GetDateTimeString(
                                                        row["TERMINATION_DATE"].ToString())));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }
                else if (!string.IsNullOrEmpty(row["TERMINATION_DATE"].ToString().Trim()))
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "158"));

                    if (Convert.ToDateTime(row["TERMINATION_DATE"]).Year ==
                        System.Convert.ToInt16(item.sYear))
                    {
                        sb_head.Append(commonClass.SpaceFill(9, 16,
                                                        commonClass.GetDateTimeString(
                                                            row["TERMINATION_DATE"].ToString())));
                    }
                    else
                    {
                        sb_head.Append(commonClass.SpaceFill(9, 16, ""));
                    }

                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "158"));
                    sb_head.Append(commonClass.SpaceFill(9, 16, ""));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }


                // A zero bonus leaves DTM 161 blank. Otherwise the date is 31 December of
                // item.sYear, built as text, parsed and then converted by GetDateTimeString.
                if (Convert.ToDouble(result[0]["BONUS"]) == 0)
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "161"));
                    sb_head.Append(commonClass.SpaceFill(9, 16, " "));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "161"));
                    sb_head.Append(commonClass.SpaceFill(9, 16,
                                                    commonClass.GetDateTimeString(
                                                        Convert.ToDateTime(
                                                            Convert.ToInt16(item.sYear) + "-12-31")
                                                            .ToShortDateString())));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }

                // A zero director fee leaves DTM 162 blank. Otherwise DIRECTOR_APPROVAL from the
                // income row is converted by GetDateTimeString.
                if (Convert.ToDouble(result[0]["DIRECTORFEE"]) == 0)
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "162"));
                    sb_head.Append(commonClass.SpaceFill(9, 16, " "));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "DTM"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "162"));
                    sb_head.Append(commonClass.SpaceFill(9, 16,
                                                    commonClass.GetDateTimeString(
                                                        result[0]["DIRECTOR_APPROVAL"].ToString())));
                    sb_head.Append(commonClass.SpaceFill(17, 19, "102"));
                    sb_head.Append("\r\n");
                }

                // The fund description is added only to the non-ASCII log. It is not written to
                // sb_head.
                sbLogForAccount.Append(result[0]["FUND_DESC"].ToString().Trim());

                // FTX AEW names the fund only when EECONTRIBUTE is non-zero. Dropdown value "0"
                // writes the fixed name, any other selection writes the item's text, and a zero
                // contribution leaves both fields blank.
                if (Convert.ToDouble(result[0]["EECONTRIBUTE"]) != 0)
                {
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        sb_head.Append(commonClass.SpaceFill(1, 5, "FTX"));
                        sb_head.Append(commonClass.SpaceFill(6, 8, "AEW"));
                        sb_head.Append(commonClass.SpaceFill(9, 34, " "));
                        sb_head.Append(commonClass.SpaceFill(35, 94, "CENTRAL PROVIDENT FUND"));
                        sb_head.Append("\r\n");
                    }
                    else
                    {
                        sb_head.Append(commonClass.SpaceFill(1, 5, "FTX"));
                        sb_head.Append(commonClass.SpaceFill(6, 8, "AEW"));
                        sb_head.Append(commonClass.SpaceFill(9, 34, " "));
                        sb_head.Append(commonClass.SpaceFill(35, 94, ddlNameofCpf.SelectedItem.Text));
                        sb_head.Append("\r\n");
                    }
                }
                else
                {
                    sb_head.Append(commonClass.SpaceFill(1, 5, "FTX"));
                    sb_head.Append(commonClass.SpaceFill(6, 8, "AEW"));
                    sb_head.Append(commonClass.SpaceFill(9, 34, " "));
                    sb_head.Append(commonClass.SpaceFill(35, 94, " "));
                    sb_head.Append("\r\n");
                }

                // Totals add the same rounded values written in this employee's MOA records. FUND1
                // and FUND2 keep one decimal place until the trailer converts them.
                TOT_GROSSAMT = TOT_GROSSAMT +
                               CommonAdapter.RoundNumber(Convert.ToDecimal(OtherGross), 0);
                GROSS_AMT_SEC1 = GROSS_AMT_SEC1 +
                                 CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["GROSSWAGE"]), 0);
                BONUSAMT = BONUSAMT +
                           CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["BONUS"]), 0);
                DIRECTORFEE_AMT = DIRECTORFEE_AMT +
                                  CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["DIRECTORFEE"]), 0);
                OTHER_GROSS_AMT = OTHER_GROSS_AMT +
                                  CommonAdapter.RoundNumber(Convert.ToDecimal(RetrenchSec2G), 0);

                TOT_CPFFUNDAMT = TOT_CPFFUNDAMT +
                                 CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["FUND1"]), 1);
                EECONTRIBUTE = EECONTRIBUTE +
                               CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["EECONTRIBUTE"]), 0);
                LIPD = LIPD +
                       CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["LIPD"]), 0);
                FUNDELIGIBLE = FUNDELIGIBLE +
                               CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["FUND2"]), 1);
                EXEMPT_INCOME = EXEMPT_INCOME +
                                CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["EXEMPT_INCOME"]),
                                                          0);
                CPFLOWLIMIT = CPFLOWLIMIT +
                              CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["INC_BORNE_ER"]), 0);
                UPPERLIMIT = UPPERLIMIT +
                             CommonAdapter.RoundNumber(Convert.ToDecimal(result[0]["INC_BORNE_EE"]), 0);

                // Any non-ASCII character in the logged ID type, tax flag, occupation, overseas
                // address or fund description makes the byte counts differ and lists the employee
                // in the non-ASCII report. The SRNO column takes the current iZeroCount, which
                // this loop does not change.
                var logAccuracy = Encoding.ASCII.GetByteCount(sbLogForAccount.ToString());
                var logAccuracy2 = Encoding.UTF8.GetByteCount(sbLogForAccount.ToString());

                if (!(logAccuracy == logAccuracy2))
                {
                    emptyExemptIncomeFound = true;
                    sbDetailsForZeroSalary.Append(commonClass.SpaceFill(0, 10, iZeroCount.ToString()));
                    sbDetailsForZeroSalary.Append(commonClass.SpaceFill(15, 30, row["EMP_NO"].ToString().Trim()));
                    sbDetailsForZeroSalary.Append(commonClass.SpaceFill(35, 100, row["EMP_NAME"].ToString().Trim()));
                    sbDetailsForZeroSalary.Append("\r\n");
                }
                // The counters and the log builder are reset so the next employee's comparison
                // covers only that employee's fields.
                logAccuracy = 0;
                logAccuracy2 = 0;
                sbLogForAccount = new StringBuilder();
            }

            // The trailer opens with RFF AWJ "2", and RFF AWY carries the number of LIN blocks
            // written.
            sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "AWJ"));
            sb_head.Append(commonClass.SpaceFill(9, 14, "2"));
            sb_head.Append("\r\n");

            sb_head.Append(commonClass.SpaceFill(1, 5, "RFF"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "AWY"));
            sb_head.Append(commonClass.SpaceFill(9, 14, iLinCount.ToString()));
            sb_head.Append("\r\n");



            // Convert.ToInt64 on a decimal rounds to the nearest whole number, with halves going
            // to the even neighbour. A fund total of 10.5 becomes 10 and 11.5 becomes 12, while
            // the totals built from whole numbers pass through unchanged.
            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "353"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(TOT_GROSSAMT).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "354"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(GROSS_AMT_SEC1).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "355"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(BONUSAMT).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "356"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(DIRECTORFEE_AMT).ToString(), false));
            sb_head.Append("\r\n");

            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "357"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(OTHER_GROSS_AMT).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "358"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(TOT_CPFFUNDAMT).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "359"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(EECONTRIBUTE).ToString(), false));
            sb_head.Append("\r\n");

            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "360"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(LIPD).ToString(), false));
            sb_head.Append("\r\n");

            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "361"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(FUNDELIGIBLE).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "362"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(EXEMPT_INCOME).ToString(), false));
            sb_head.Append("\r\n");


            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "363"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(CPFLOWLIMIT).ToString(), false));
            sb_head.Append("\r\n");

            sb_head.Append(commonClass.SpaceFill(1, 5, "MOA"));
            sb_head.Append(commonClass.SpaceFill(6, 8, "364"));
            sb_head.Append(commonClass.ZeroFill(9, 21, Convert.ToInt64(UPPERLIMIT).ToString(), false));
            sb_head.Append("\r\n");

            // RES ZZ is the last record of the return.
            sb_head.Append(commonClass.SpaceFill(1, 5, "RES"));
            sb_head.Append(commonClass.SpaceFill(6, 7, "ZZ"));
            sb_head.Append("\r\n");


            // sbList and fileNameLsit are filled in step, so each builder sits at the same index
            // as its file name. The main return is named from txtIR8A.
            if (dt_IR8E_Main != null && dt_IR8E_Main.Rows.Count > 0)
            {
                sbList.Add(sb_head);
                fileNameLsit.Add(txtIR8A.Text);

                // The zero-income listing is added only when at least one employee was counted and
                // the checkbox is ticked. Lines appended while the box is unticked are discarded.
                if (iZeroCount>0 && chkGeneratePayZero.Checked)
                {
                    sbPayCheck.Append("----------------------------------------------------------------------");
                    sbPayCheck.Append("\r\n");
                    sbPayCheck.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());
                    sbList.Add(sbPayCheck);
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                }
                // The non-ASCII listing is added when any employee was recorded in the output
                // loop, whatever the checkbox state.
                if (emptyExemptIncomeFound)
                {
                    sbDetailsForZeroSalary.Append(
                        "----------------------------------------------------------------------");
                    sbList.Add(sbDetailsForZeroSalary);
                    fileNameLsit.Add("UnicodeCharacterFound.txt");
                }

            }
            else
            {
                // With no employee rows left, the employer records already written are cleared and
                // nothing is registered, yet the method still returns true.
                sb_head.Clear();
            }

            // The Session value counts the main rows left after the zero-income removals,
            // including rows that had no income row and no LIN block.
            Session["total_ir8a"] = dt_IR8E_Main.Rows.Count.ToString();

            return true;
        }
        #endregion

    }
}
