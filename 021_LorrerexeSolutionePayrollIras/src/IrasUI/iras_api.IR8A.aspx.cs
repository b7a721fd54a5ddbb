/*
 * Validates payer and employee data for an annual IR8A tax submission and, when everything passes,
 * builds a fixed-width text file of 1200-column records: one header record per payer row, one
 * detail record per reported employee, and a trailer of totals. GetIR8A2015 drives the whole flow.
 * It pulls payer and employee tables through the report adapter into the page's shared DbConn data
 * set and logs each problem through ErrorLog before deciding whether to stop. Validation must
 * finish with no errors before anything is written. Employees with nothing to report are then
 * dropped, the records are appended to one StringBuilder, and the result is handed back through
 * page-level lists, summary tables and Session keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Xml.Linq;

using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
  
        /// <summary>
        /// Returns false after a header-load failure, a parameter-load failure or any validation
        /// error, and true otherwise, even when no employee remains. Callers read the output from
        /// sbList, fileNameLsit, dtSummary, dtIrasData, dtIrasDataEmpNo and Session, not from the
        /// return value. dtSummary must be supplied because a row is created on it for every
        /// employee in the writing loop. dtIrasData and dtIrasDataEmpNo must be supplied when
        /// sFormat is EINCOMETAXAPI. Rows in the loaded tables are edited in place, so blank
        /// amounts set to zero and adjusted addresses persist in DbConn.dbDataSet after the call.
        /// </summary>
        private bool GetIR8A2015(CommonClass item, DataTable dtSummary = null, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            //Get Report Filter
            item.sEmployeeList = Api_IR8A_All;
            // The filters are set on item before the report adapter reads it; the same
            // all-employee value fills both sEmployeeList and sEmp2.
            item.sEmp2 = Api_IR8A_All;
            item.sEmpAll_SP = Api_IR8A;


            // Replaces the shared data set so that dt_IR8E_MAIN, dt_IR8E_INCOME and dtAppendix,
            // looked up later by name, come only from this run's GetIR8AParameter call and not
            // from tables left by an earlier run on the page.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT rpt = new IRAS_REPORT();
            IRAS_eSubmission irasV200 = new IRAS_eSubmission();

            // sAddressType is shared by the validation loop and the writing loop; the writing loop
            // recomputes it for each employee from ADDRESSTYPE before using it in a record.
            string sAddressType = string.Empty;

            // bError only accumulates: each check sets it and carries on, so one run logs every
            // problem in a table before the method gives up.
            bool bError = false;


            // The IsNegative flag from item is passed unchanged to every ZeroFill call here,
            // trailer totals included.
            bool bIsNegative = item.IsNegative;

            /* Creating Appendix 8A record - Mandatory */

            DataTable dtPayerAppendix8A = new DataTable();
            // Fills dtPayerAppendix8A with the payer header rows; bResult is a page member that
            // the later parameter load reuses.
            bResult = rpt.GeteSubmissionHeader(ref DbConn, false, item, ref dtPayerAppendix8A);
            // On a load failure the database message is shown, the connection is closed and
            // nothing is written.
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg); //'e-5
                CloseDB();
                return false;
            }

            StringBuilder sbUtf8 = new StringBuilder();
            StringBuilder sbUniCode = new StringBuilder();

            // Header checks: each payer row is tested field by field, and errors are logged under
            // APPENDIX8A with section HEADER without stopping at the first failure.
            foreach (DataRow dr in dtPayerAppendix8A.Rows)
            {
                #region Add Validate Value Before Generate File

                //COMPANY_TYPE chcking 
                if ((dr["COMPANY_TYPE"].ToString().Trim() != "1")
                   && (dr["COMPANY_TYPE"].ToString().Trim() != "4")
                   && (dr["COMPANY_TYPE"].ToString().Trim() != "5")
                   && (dr["COMPANY_TYPE"].ToString().Trim() != "6")
                    && (dr["COMPANY_TYPE"].ToString().Trim() != "9")
                   )
                {
                    // After trimming, the accepted COMPANY_TYPE codes are exactly 1, 4, 5, 6 and
                    // 9; a blank value fails as well.
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");

                    bError = true;
                }

                //YEAR chcking 
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    // YEAR must convert to a 16-bit integer. Only an upper limit is enforced here:
                    // with the clock in year Y, any YEAR up to Y+1 passes and Y+2 is logged.
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");

                    bError = true;
                }

                //PAYER_ID chcking 
                if ((dr["PAYER_ID"].ToString().Trim() != "7")
                   && (dr["PAYER_ID"].ToString().Trim() != "8")
                   && (dr["PAYER_ID"].ToString().Trim() != "A")
                   && (dr["PAYER_ID"].ToString().Trim() != "I")
                   && (dr["PAYER_ID"].ToString().Trim() != "G")
                   && (dr["PAYER_ID"].ToString().Trim() != "U")
                    || (dr["PAYER_ID"].ToString().Trim() == "")
                   )
                {
                    // Because && binds tighter than ||, the test fails a PAYER_ID that is outside
                    // 7, 8, A, I, G and U, or one that trims to empty.
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");

                    bError = true;
                }

                //REGISTRATIONNUMBER chcking 
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");

                    bError = true;
                }

                //AUTHORISED_PERSON chcking 
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    // The Trim test runs first and short-circuits, so Substring(0, 1) only runs on
                    // a value with at least one character. " Tan" passes the blank test but fails
                    // on its leading space.
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");

                    bError = true;
                }

                //COMPANYNAME chcking 
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    // Uses the same two-part rule as the authorised person: not blank, and the
                    // untrimmed first character must not be a space.
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");

                    bError = true;
                }

                //PHONENUMBER chcking 
                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    // Phone here, and email below, only need to be non-blank; no format is checked
                    // for either.
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");

                    bError = true;
                }

                //EMAIL_ADDR chcking 
                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");

                    bError = true;
                }

                #endregion
            }

            // Stops after the whole header table has been checked, so all header errors are logged
            // together; no employee data has been loaded yet.
            if (bError)
            {
                return false;
            }


            //Get Data for IR8A
            TotalCount iTotalCount = new TotalCount();
            // Loads the employee and income tables into DbConn.dbDataSet and fills iTotalCount,
            // ZerorizeList and CheckList8A by reference.
            bResult = rpt.GetIR8AParameter(ref DbConn, false, item, ref iTotalCount, ref this.ZerorizeList, ref this.CheckList8A);

            // On failure the message is both shown to the user and logged before the connection is
            // closed.
            if (bResult == false)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                ErrorLog(ErrorModule.APPENDIX8A, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // dtMain holds one row per employee. dtIncome holds income rows keyed by EMP_NO, and
            // only the first match for an employee is used later.
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            DataTable dtIncome = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];

            DataRow[] drIncome = null;

            // Fields passed through CheckValidChars for every employee; a non-empty return is the
            // error text to log for that field.
            List<string> lstBeEmpty = new List<string>() {  "EMP_NAME",
                                                            "BLOCKNO", 
                                                            "STREETNAME", 
                                                            "UNIT",
                                                            "LEVEL",
                                                            "ADDRESS1",
                                                            "ADDRESS2",
                                                            "ADDRESS3",
                                                            "OCCUPATION"
                                                        };

            // Employee checks: each rule logs under IR8A with the employee number and keeps going,
            // so one employee can produce several log entries.
            foreach (DataRow dr in dtMain.Rows)
            {

                #region Check if nothing Can Be Empty

                foreach (String ls in lstBeEmpty)
                {
                    string result = CheckValidChars(ls, dr[ls].ToString());

                    if (!String.IsNullOrEmpty(result))
                    {
                        ErrorLog(ErrorModule.IR8A, result, dr["EMP_NO"].ToString(), "0");
                        bError = true;
                    }
                }

                #endregion

                // The income rows are looked up now but only used after the personal and address
                // checks, so an employee with no income row still gets those checks.
                drIncome = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");


                //ID_TYPE chcking 
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    // At least one of NRIC, work pass number or passport number must be present.
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");

                    bError = true;
                }


                //NEW_IC chcking 
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    // When NEW_IC is blank, the work pass number takes priority over the passport;
                    // the passport branch is reached only when the work pass number is blank too.
                    bool bIsDirector = false;

                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        // The work pass number is judged by ValidateWp; the format shown in the
                        // message is what the user sees on failure.
                        bool bWpChecked = irasV200.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());

                        if (!bWpChecked)
                        {
                            ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");

                            bError = true;
                        }
                    }
                    else if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {

                        if (dr["OCCUPATION"].ToString().Trim() != String.Empty)
                        {

                            // bIsDirector ends true, and an error is logged, when a passport-only
                            // employee's upper-cased occupation contains neither "DIRECTOR" nor
                            // "SEAMAN". "SALES MANAGER" is logged, while "NON-EXECUTIVE DIRECTOR"
                            // and "SEAMAN" pass. A blank occupation skips this test.
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                bIsDirector = true;
                            }

                            if (bIsDirector)
                            {
                                bIsDirector = false;


                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    bIsDirector = true;
                                }

                            }

                            if (bIsDirector)
                            {
                                ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");

                                bError = true;
                            }

                        }

                    }
                }
                else //nric imply ignore others
                {
                    //validate icnum prefix if STFG
                    bool bCheckPrefix = irasV200.ValidateNRIC(dr["NEW_IC"].ToString().Trim());

                    // With an NRIC present, the work pass and passport numbers are not validated
                    // at all; ValidateNRIC alone decides whether the NRIC is accepted.
                    if (!bCheckPrefix)
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");

                        bError = true;
                    }
                }

                //EMP_NAME chcking 
                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");

                    bError = true;
                }

                //NATIONAL_CODE chcking 
                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    // NATIONAL_CODE is tested here and IRAS_NAL_CODE separately below; both must
                    // be non-blank.
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");

                    bError = true;
                }

                // A five-character POSTAL, or the value 000000 or 999999, marks the address as
                // foreign. The non-short-circuit | evaluates both sides; for "12345" the flag is
                // true and the row is converted.
                bool bIsNumeric = false;
                if (dr["POSTAL"].ToString().Trim() != String.Empty)
                {
                    if (dr["POSTAL"].ToString().Trim().Length == 5)
                        bIsNumeric = true;
                }

                if ((dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999") | bIsNumeric)
                {
                    // The row is edited in place: ADDRESSTYPE becomes "2", the country code is set
                    // to 304 and POSTAL is blanked. The foreign-address checks below and the
                    // writing loop both see the converted values.
                    dr["ADDRESSTYPE"] = "2";
                    dr["IRAS_COUNTRY_CODE"] = "304";
                    sAddressType = "F";
                    dr["POSTAL"] = "";
                }

                //ADDRESSTYPE chcking 
                if (dr["ADDRESSTYPE"].ToString().Trim() == String.Empty || dr["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    // An address type that is blank or "0" is an error; other codes that none of
                    // the branches below handle pass here without a check.
                    ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", dr["EMP_NO"].ToString(), "");

                    bError = true;
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    sAddressType = "L";

                    // The local branch checks the POSTAL_CODE column, while the detail record
                    // writes the POSTAL column.
                    if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e");

                        bError = true;
                    }
                    else
                    {
                        // POSTAL_CODE must be six characters and must not be 000000 or 999999;
                        // "12345" logs the length error only.
                        if (dr["POSTAL_CODE"].ToString().Trim().Length != 6)
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e");

                            bError = true;
                        }
                        if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                        {
                            ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e");

                            bError = true;
                        }
                    }

                    if (dr["BLOCKNO"].ToString().Trim() == String.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a");

                        bError = true;
                    }

                    if (dr["STREETNAME"].ToString().Trim() == String.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b");

                        bError = true;
                    }

                    // Level and unit must come as a pair: unit "05" with a blank level, or level
                    // "12" with a blank unit, each log one error.
                    if (dr["UNIT"].ToString().Trim() != String.Empty && dr["LEVEL"].ToString().Trim() == String.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c");

                        bError = true;
                    }

                    if (dr["LEVEL"].ToString().Trim() != String.Empty && dr["UNIT"].ToString().Trim() == String.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d");

                        bError = true;
                    }
                }

                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    sAddressType = "C";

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

                    // Clearing ADDRESS3 when ADDRESS2 is blank changes the row itself, so the
                    // address written later has only the country as its third part.
                    if (dr["ADDRESS2"].ToString().Trim() == "")
                    {
                        dr["ADDRESS3"] = string.Empty;
                    }

                    //postal code
                    if (dr["POSTAL"].ToString() == "")
                    {
                        // For a complex address, POSTAL is tested untrimmed for emptiness and
                        // trimmed against 000000 and 999999.
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i");

                        bError = true;
                    }
                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i");

                        bError = true;
                    }
                }


                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    sAddressType = "F";

                    // A foreign address needs a country code, and code 301 is rejected.
                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == String.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J");

                        bError = true;
                    }
                    else
                    {
                        if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J");

                            bError = true;
                        }
                    }
                }


                //NATIONAL_CODE chcking 
                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    // The error key joins employee number and nationality code, for example
                    // "E001-XYZ", so the log shows which nationality lacks a mapped code.
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");

                    bError = true;
                }

                //GENDER chcking 
                if (dr["GENDER"].ToString().Trim() == String.Empty)
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");

                    bError = true;
                }

                //DOB chcking 
                if (dr["DOB"].ToString().Trim() == String.Empty)
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");

                    bError = true;
                }


                //FROMDATE chcking 
                if (String.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    // FROMDATE and TODATE are each required; the ordering test below runs only
                    // when both are present.
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");

                    bError = true;
                }

                //TODATE chcking 
                if (String.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");

                    bError = true;
                }

                if (!String.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !String.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    //FROMDATE chcking 
                    if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                    {
                        // Both values must convert with Convert.ToDateTime. A From date of
                        // 2015-12-01 with a To date of 2015-11-30 is logged.
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");

                        bError = true;
                    }

                }

                // With no income row, the income rules below are skipped for this employee; the
                // writing loop skips the same employee for the same reason.
                if (drIncome == null || drIncome.Length == 0)
                {
                    // Missing Data in Table Of Income
                    continue;
                }

                // When the exemption indicator is set and IsExampTrue accepts it, EXEMPT_INCOME
                // must be present and must not convert to zero; a blank value and "0" both log
                // code 20.
                if ((drIncome[0]["EXEMPT_IND"].ToString().Trim() != String.Empty) && IsExampTrue(drIncome[0]["EXEMPT_IND"].ToString().Trim()))
                {
                    //EXEMPT_INCOME chcking 
                    if (!String.IsNullOrEmpty(drIncome[0]["EXEMPT_INCOME"].ToString()))
                    {
                        if (Convert.ToDouble(drIncome[0]["EXEMPT_INCOME"].ToString()) == 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");

                            bError = true;
                        }
                    }
                    else
                    {
                        ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");

                        bError = true;
                    }
                }

                // INCOME_TAX_TAX drives paired rules on the two borne amounts. With "P",
                // INC_BORNE_ER must not be blank and INC_BORNE_EE must be blank or zero. With "H",
                // INC_BORNE_EE must not be blank and INC_BORNE_ER must be blank or zero. With "F",
                // both must be blank or zero. For "P", a value of "0" passes the not-blank test,
                // since only the empty string is rejected.
                if (drIncome[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    //INC_BORNE_ER chcking 
                    if (drIncome[0]["INC_BORNE_ER"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", dr["EMP_NO"].ToString(), "21");

                        bError = true;
                    }
                }

                if (drIncome[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || drIncome[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    //INC_BORNE_ER chcking 
                    if (!String.IsNullOrEmpty(drIncome[0]["INC_BORNE_ER"].ToString()))
                    {
                        if (Convert.ToDouble(drIncome[0]["INC_BORNE_ER"]) != 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", dr["EMP_NO"].ToString(), "21");

                            bError = true;
                        }
                    }
                }

                if (drIncome[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    //INC_BORNE_EE chcking 
                    if (drIncome[0]["INC_BORNE_EE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", dr["EMP_NO"].ToString(), "22");

                        bError = true;
                    }
                }

                if (drIncome[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || drIncome[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (!String.IsNullOrEmpty(drIncome[0]["INC_BORNE_EE"].ToString().Trim()))
                    {
                        if (Convert.ToDouble(drIncome[0]["INC_BORNE_EE"]) != 0)
                        {
                            //INC_BORNE_ER chcking 
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", dr["EMP_NO"].ToString(), "22");

                            bError = true;
                        }
                    }
                }
            }

            //Check illegal characters in all field
            foreach (DataRow dr in dtMain.Rows)
            {
                // Second pass over all employees and all columns. ColumnNameCheckingForUniCode
                // returns a display label for columns to check and an empty string for columns to
                // skip.
                foreach (DataColumn dc in dtMain.Columns)
                {
                    if (ColumnNameCheckingForUniCode(dc.ColumnName) != string.Empty)
                    {
                        string value = dr[dc].ToString().Trim();

                        if (value == string.Empty)
                        {
                            continue;
                        }
                        // ASCII encoding counts one byte per character, while UTF-8 needs two or
                        // more bytes per non-ASCII character. The counts therefore differ only
                        // when the value holds a non-ASCII character: "JOSÉ" counts 4 against 5
                        // and is logged.
                        int utf8Count = Encoding.ASCII.GetByteCount(value.ToString());
                        int unicodeCount = Encoding.UTF8.GetByteCount(value.ToString());
                        if (utf8Count != unicodeCount)
                        {
                            ErrorLog(ErrorModule.IR8A, "invalid character found in " + ColumnNameCheckingForUniCode(dc.ColumnName) + " : [ " + value + " ]", dr["EMP_NO"].ToString(), "");

                            bError = true;
                        }

                    }

                }

            }

            // Nothing has been written yet, so returning here leaves sbUtf8 unused and no file
            // queued.
            if (bError)
            {
                return false;
            }

            /*
             * appendix 8A (PER EMPLOYER) -start 
             * INDICATOR : 
                A => Application for new Employer No. and e-submission with new Employer No. 
                D => Application for new Employer No. and e-submission with existing Employer No. 
                E => Amend company name in IRAS record and e-submission 
                J => Amend appendix details (Appendix 8A) and e-submission
             */

            string sBatchIndi = ddlBatchIndi.SelectedValue;

            // Batch indicator J is written to the header as A. The detail logic uses
            // item.sBatchIndicator instead, which is not remapped.
            if (sBatchIndi == "J") sBatchIndi = "A";

            // One header record per payer row. Each SpaceFill writes a value padded to its column
            // span (for example, columns 10 to 21 give the registration number twelve positions),
            // and the last fill pads the record to column 1200.
            foreach (DataRow dr in dtPayerAppendix8A.Rows)
            {
                sbUtf8.Append(irasV200.SpaceFill(1, 1, "0"));
                sbUtf8.Append(irasV200.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                // A constant written as given into columns 7 and 8.
                sbUtf8.Append(irasV200.SpaceFill(7, 8, "08"));
                sbUtf8.Append(irasV200.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(222, 222, sBatchIndi));
                // Today's date, reformatted by GetDateTimeString from the short date string, fills
                // the eight-column date field.
                sbUtf8.Append(irasV200.SpaceFill(223, 230, irasV200.GetDateTimeString(System.DateTime.Now.ToShortDateString())));
                sbUtf8.Append(irasV200.SpaceFill(231, 260, ""));
                sbUtf8.Append(irasV200.SpaceFill(261, 270, "IR8A"));
                sbUtf8.Append(irasV200.SpaceFill(271, 1200, ""));

                // For EINCOMETAXAPI the record ends with the four text characters backslash, r,
                // backslash, n, not with real control characters; other formats end with an actual
                // CRLF. The same rule is applied after each detail record and after the trailer.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sbUtf8.Append("\\r\\n");
                else
                    sbUtf8.Append("\r\n");
            }

            /*appendix 8A (PER EMPLOYER) -end*/


            /* Create IR8A -Start*/

            StringBuilder sbZeroSalary = new StringBuilder();
            // Collects employees whose text fields held non-ASCII characters; hasErr records that
            // at least one line was added.
            StringBuilder sbZeroSalaryUC = new StringBuilder();
            bool hasErr = false;

            // The column heading is written only when the checkbox is ticked. Zero-amount rows are
            // appended below either way, but the text is stored only when the box is ticked.
            if (chkGeneratePayZero.Checked)
            {
                sbZeroSalary.Append(irasV200.SpaceFill(0, 10, "SRNO"));
                sbZeroSalary.Append(irasV200.SpaceFill(15, 30, "EMP NO"));
                sbZeroSalary.Append(irasV200.SpaceFill(35, 100, "EMP NAME"));
                sbZeroSalary.Append("\r\n");
                sbZeroSalary.Append("----------------------------------------------------------------------\r\n\r\n");
            }

            // dtEmployee is the same DataTable object as dtMain, so rows removed through it
            // disappear from the writing loop and from the trailer count.
            DataTable dtEmployee = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            List<DataRow> lstRemovedRow = new List<DataRow>();

            //remove appendix8a data in ir8a generation

            DataTable dtA8App = DbConn.dbDataSet.Tables["dtAppendix"];

            // Zero-pay pass over the income rows: employees with no reportable amount are listed
            // and removed before any detail record is written.
            foreach (DataRow dr in dtIncome.Rows)
            {

                // Employees with rows in dtAppendix skip the zero-amount test, so they always
                // remain in dtMain.
                if (dtA8App != null && dtA8App.Rows.Count > 0)
                {
                    System.Data.DataRow[] drs = dtA8App.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                    if (drs != null && drs.Length != 0)
                    {
                        continue;
                    }

                }


                #region Ini Variable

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

                // Sum of every income amount for the employee. With all of them zero the sum is 0,
                // and the employee is treated as zero-pay unless the batch rules below change
                // that.
                double dAmt = Convert.ToDouble(dr["GRATUITY_AMT"]) +
                            Convert.ToDouble(dr["COMPENSATION_AMT"])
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
                            + Convert.ToDouble(dr["DIRECTORFEE"]);

                // For batch indicators A and J, the deductions LIPD, EECONTRIBUTE, FUND1 and FUND2
                // count as well. An employee with only LIPD 500 sums to 500 under J and is kept;
                // under another indicator the same row sums to 0.
                if (item.sBatchIndicator == "A" || item.sBatchIndicator == "J")
                {
                    dAmt = dAmt + Convert.ToDouble(dr["LIPD"])
                            + Convert.ToDouble(dr["EECONTRIBUTE"])
                            + Convert.ToDouble(dr["FUND1"])
                            + Convert.ToDouble(dr["FUND2"]);
                }

                #endregion
                
                

                //skip if nothing to be report
                if (dAmt == 0 && item.sBatchIndicator != "A")
                {
                    // With batch indicator A this block is never entered, so no one is removed.
                    // Otherwise a zero total looks up the employee's dtMain rows to list and
                    // remove.
                    DataRow[] drsEmp = dtEmployee.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");

                    // Income rows without a matching employee row are passed over without being
                    // numbered or listed.
                    if (drsEmp.Length == 0)
                    {
                        continue;
                    }

                    // iZeroCount is a page member. It numbers the zero-pay lines and later decides
                    // whether the zero-pay report is kept.
                    iZeroCount++;
                    sbZeroSalary.Append(irasV200.SpaceFill(0, 10, iZeroCount.ToString()));
                    sbZeroSalary.Append(irasV200.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                    sbZeroSalary.Append(irasV200.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                    sbZeroSalary.Append("\r\n");

                    // Every dtMain row with this EMP_NO is queued for removal, and the rows are
                    // removed only after the income loop ends.
                    for (int i = 0; i < drsEmp.Length; i++)
                    {
                        lstRemovedRow.Add(drsEmp[i]);
                    }


                    continue;
                }

            }


            if (lstRemovedRow.Count > 0)
            {
                foreach (DataRow dr in lstRemovedRow)
                {
                    dtEmployee.Rows.Remove(dr);
                }
            }



            // drIncome is reused for the per-employee income lookup in the writing loop.
            drIncome = null;

            // Running totals for the trailer record. Each is built from the same rounded values
            // written into the detail records, so the trailer matches the details.
            decimal decIR8ATotalWage = 0;
            decimal decIR8ATotalWagePresquicite = 0;
            decimal decIR8ATotalBonus = 0;
            decimal decIR8ATotalDirectorFee = 0;
            decimal decIR8ATotalBenefit = 0;
            decimal decIR8ATotalExcempt = 0;
            decimal decIR8ATotalEmployer = 0;
            decimal decIR8ATotalEmployee = 0;
            decimal decIR8ATotalCPF = 0;
            decimal decIR8ATotalLIPD = 0;
            decimal decIR8ATotalDonation = 0;
            decimal decIR8ATotalMBF = 0;


            // Writing pass: one detail record per remaining employee, followed by adding to the
            // totals, a summary row and, for EINCOMETAXAPI, an employee index row.
            foreach (DataRow dr in dtMain.Rows)
            {
                /* For Summary Report -Start*/

                DataRow drns = dtSummary.NewRow();

                /* For Summary Report - End */


                drIncome = dtIncome.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                // Employees without an income row produce no detail record and no summary row.
                if (drIncome == null || drIncome.Length == 0)
                {
                    // Missing Data in Table Of Income
                    continue;
                }


                #region Calculate Value

                // Sets blank income fields to zero on the row, so the decimal conversions and the
                // raw-text amount fields written below get "0" instead of an empty value.
                if (drIncome[0]["FUND1"].ToString().Trim() == string.Empty) drIncome[0]["FUND1"] = "0";
                if (drIncome[0]["FUND2"].ToString().Trim() == string.Empty) drIncome[0]["FUND2"] = "0";

                if (drIncome[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty) drIncome[0]["PROFIT_BEFORE_2003"] = 0;
                if (drIncome[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty) drIncome[0]["PROFIT_AFTER_2003"] = 0;
                if (drIncome[0]["BONUS"].ToString().Trim() == string.Empty) drIncome[0]["BONUS"] = 0;
                if (drIncome[0]["DIRECTORFEE"].ToString().Trim() == string.Empty) drIncome[0]["DIRECTORFEE"] = 0;
                if (drIncome[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty) drIncome[0]["LIFE_INSURANCE"] = 0;
                if (drIncome[0]["VOLEMPEE"].ToString().Trim() == string.Empty) drIncome[0]["VOLEMPEE"] = 0;
                if (drIncome[0]["NSP"].ToString().Trim() == string.Empty) drIncome[0]["NSP"] = 0;
                if (drIncome[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty) drIncome[0]["INC_BORNE_ER"] = 0;
                if (drIncome[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty) drIncome[0]["INC_BORNE_EE"] = 0;
                if (drIncome[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty) drIncome[0]["OTHER_CPFEE"] = 0;
                if (drIncome[0]["OTHER_CPFER"].ToString().Trim() == string.Empty) drIncome[0]["OTHER_CPFER"] = 0;
                if (drIncome[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty) drIncome[0]["OVERSEA_CONT_EE"] = 0;
                if (drIncome[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty) drIncome[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                if (drIncome[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty) drIncome[0]["EXEMPT_INCOME"] = 0;

                if (drIncome[0]["PROFIT"].ToString().Trim() == string.Empty) drIncome[0]["PROFIT"] = 0;

                if (drIncome[0]["AG"].ToString().Trim() == string.Empty) drIncome[0]["AG"] = 0;

                decimal decTObenefits;
                decimal decTempPrequiste = 0M;
                decimal decPresquiste = 0;
                decTObenefits = 0;

                // Lump-sum subtotal of gratuity, notice pay, ex gratia and other lump sums, each
                // rounded at 3 places. Compensation is not part of it; it is written separately,
                // and only for an approved retrenchment.
                decTempPrequiste = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["GRATUITY_AMT"]), 3)
                                 + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["NOTICEPAY_AMT"]), 3)
                                 + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EX_GRATIA_AMT"]), 3)
                                 + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["OTHERS_AMT"]), 3);

                // Other benefits: commission, pension, allowances, the lump-sum subtotal, accrued
                // amounts, fund payments, excess voluntary contributions, PROFIT and AG. Each is
                // rounded at 3 places before the whole is rounded at 0.
                decPresquiste = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["COMMISSIONAMT"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PENSIONAMT"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["TRANSAMT"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ENTERAMT"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["OTHERAMT"]), 3)
                              + decTempPrequiste
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ACCRUED_2"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND_PAID_EMPLOYER"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EREXCESSVOL"]), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PROFIT"].ToString() != string.Empty ? drIncome[0]["PROFIT"].ToString().Trim() : "0"), 3)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["AG"].ToString() != string.Empty ? drIncome[0]["AG"].ToString().Trim() : "0"), 3);

                decPresquiste = CommonAdapter.RoundNumber(decPresquiste, 0);

                // Total income for the record, built from whole-unit parts. GROSSWAGE 1000.4,
                // BONUS 200, DIRECTORFEE 0 and other benefits of 50.2 and 30.1 give 1000 + 200 + 0
                // + 80 = 1280.
                decTObenefits = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["GROSSWAGE"]), 0)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0)
                              + CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["DIRECTORFEE"]), 0)
                              + decPresquiste;

                decTObenefits = CommonAdapter.RoundNumber(decTObenefits, 0);

                // Decides whether the employee is reported as a director, which changes the ID
                // fields and column 383. With "DIRECTOR" in the occupation: a passport without an
                // NRIC yields true; an NRIC starting with S or T plus nationality 301 yields true
                // only when DIRECTORFEE is non-zero; any other NRIC yields true unless the
                // nationality is 301. Without "DIRECTOR" in the occupation, a non-zero DIRECTORFEE
                // alone makes it true.
                bool bTobeDIRECTORIND = false;

                if (dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                {
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        bTobeDIRECTORIND = true;
                    }
                    else if (dr["NEW_IC"].ToString().Trim() != "" && dr["IRAS_NAL_CODE"].ToString().Trim() == "301" && (dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                    {
                        if (Convert.ToDecimal(drIncome[0]["DIRECTORFEE"]) != 0)
                        {
                            bTobeDIRECTORIND = true;
                        }
                    }

                    else if (dr["NEW_IC"].ToString().Trim() != "")
                    {
                        if (dr["IRAS_NAL_CODE"].ToString().Trim() != "301") bTobeDIRECTORIND = true;
                    }
                }
                else
                {
                    if (Convert.ToDecimal(drIncome[0]["DIRECTORFEE"]) != 0)
                    {
                        bTobeDIRECTORIND = true;
                    }
                }



                #endregion

                #region Writing Record File For IR8A

                //[ TYPE 1 ]
                //Detail Record specifications 
                //[REF NUMBER 1 : 1] RECORD TYPE - Mandatory
                //1 = Detail Record( fixed) 

                sbUtf8.Append(irasV200.SpaceFill(1, 1, "1"));
                // sbUniCode mirrors only the free-text fields of the current employee and is used
                // solely for the non-ASCII check after the record is written.
                sbUniCode.Append(irasV200.SpaceFill(1, 1, "1"));


                //[REF NUMBER 2 : 2-14] IDENTIFICATION NUMBER - Mandatory
                //NRIC/FIN/WP/PP 
                //SPACE FILL (PADDING-RIGHT)

                if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    //NRIC or FIN
                    sbUtf8.Append(irasV200.SpaceFill(2, 2, irasV200.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    // An NRIC takes precedence: GetIDType on it fills column 2 and the number
                    // fills columns 3 to 14.
                    sbUtf8.Append(irasV200.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));

                    sbUniCode.Append(irasV200.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    // Without an NRIC, a director whose passport GetIDType maps to 6 is written as
                    // a passport. Every other case is written as type 4 with the work pass number.
                    if (bTobeDIRECTORIND)
                    {

                        if (irasV200.GetIDType(dr["PASSPORT_NO"].ToString().Trim()) == "6")
                        {
                            sbUtf8.Append(irasV200.SpaceFill(2, 2, "6"));
                            sbUtf8.Append(irasV200.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));

                            sbUniCode.Append(irasV200.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                        else
                        {
                            //Work Pass 
                            sbUtf8.Append(irasV200.SpaceFill(2, 2, "4"));
                            sbUtf8.Append(irasV200.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));

                            sbUniCode.Append(irasV200.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));

                        }
                    }
                    else
                    {
                        //Work Pass 
                        sbUtf8.Append(irasV200.SpaceFill(2, 2, "4"));
                        sbUtf8.Append(irasV200.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));

                        sbUniCode.Append(irasV200.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                    }
                }

                // The address letter is recomputed for each employee from ADDRESSTYPE, which
                // validation may have set to "2": 1 gives L, 6 gives C, 2 gives F and blank gives
                // N.
                string sAddressTypeCode = dr["ADDRESSTYPE"].ToString().Trim();
                if (sAddressTypeCode == "1") sAddressType = "L";
                if (sAddressTypeCode == "6") sAddressType = "C";
                if (sAddressTypeCode == "2") sAddressType = "F";
                if (sAddressTypeCode == string.Empty) sAddressType = "N";


                //[REF NUMBER 3 : 15-94] NAME - Mandatory 
                //SPACE FILL (PADDING-RIGHT)
                sbUtf8.Append(irasV200.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                sbUniCode.Append(irasV200.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));


                //[REF NUMBER 4 : 95-95] ADDRESS TYPE- Mandatory
                //'L' = Local Address
                //'F' = Foreign Address 
                //'C' = Complex Address 

                sbUtf8.Append(irasV200.SpaceFill(95, 95, sAddressType));


                // Local addresses use fixed positions for block, street, level, unit and POSTAL,
                // then blank the columns through 247 that the complex and foreign layout uses.
                if (sAddressType == "L")
                {
                    sbUtf8.Append(irasV200.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                    sbUtf8.Append(irasV200.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));

                    sbUtf8.Append(irasV200.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                    sbUtf8.Append(irasV200.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));

                    sbUtf8.Append(irasV200.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                    sbUtf8.Append(irasV200.SpaceFill(152, 247, ""));


                    sbUniCode.Append(irasV200.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                    sbUniCode.Append(irasV200.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));

                    sbUniCode.Append(irasV200.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                    sbUniCode.Append(irasV200.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));

                    sbUniCode.Append(irasV200.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));


                }
                else if (sAddressType == "C" || sAddressType == "F")
                {
                    // Complex and foreign addresses leave the local columns 96 to 151 blank and
                    // write up to three wrapped lines instead.
                    sbUtf8.Append(irasV200.SpaceFill(96, 151, ""));

                    if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();


                    // ADDRESS3 has just been merged with ADDRESS_COUNTRY on the row: blank gives
                    // the country, a case-insensitive match gives the country, otherwise
                    // "addr3,country". The three parts are then joined with single spaces, and
                    // blank parts still add their space.
                    string sFullAddress = dr["ADDRESS1"].ToString().Trim() + " "
                                        + dr["ADDRESS2"].ToString().Trim() + " "
                                        + dr["ADDRESS3"].ToString().Trim();

                    // WordWrap with width 30 returns lines separated by '$'. Three or more pieces
                    // fill all three address lines and any further pieces are not written. Two
                    // pieces leave line three blank, and one piece leaves lines two and three
                    // blank.
                    string swordWrap = IRAS_eSubmission.WordWrap(sFullAddress, 30);
                    string[] sArrAddress = swordWrap.Split('$');

                    if (sArrAddress.Length >= 3)
                    {
                        sbUtf8.Append(irasV200.SpaceFill(152, 181, sArrAddress[0].ToString()));
                        sbUtf8.Append(irasV200.SpaceFill(182, 211, sArrAddress[1].ToString()));
                        sbUtf8.Append(irasV200.SpaceFill(212, 241, sArrAddress[2].ToString().Trim()));

                        sbUniCode.Append(irasV200.SpaceFill(152, 181, sArrAddress[0].ToString()));
                        sbUniCode.Append(irasV200.SpaceFill(182, 211, sArrAddress[1].ToString()));
                        sbUniCode.Append(irasV200.SpaceFill(212, 241, sArrAddress[2].ToString().Trim()));

                    }
                    else if (sArrAddress.Length == 2)
                    {
                        sbUtf8.Append(irasV200.SpaceFill(152, 181, sArrAddress[0].ToString()));
                        sbUtf8.Append(irasV200.SpaceFill(182, 211, sArrAddress[1].ToString()));
                        sbUtf8.Append(irasV200.SpaceFill(212, 241, " "));

                        sbUniCode.Append(irasV200.SpaceFill(152, 181, sArrAddress[0].ToString()));
                        sbUniCode.Append(irasV200.SpaceFill(182, 211, sArrAddress[1].ToString()));

                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(152, 181, sArrAddress[0].ToString()));
                        sbUtf8.Append(irasV200.SpaceFill(182, 211, ""));
                        sbUtf8.Append(irasV200.SpaceFill(212, 241, ""));

                        sbUniCode.Append(irasV200.SpaceFill(152, 181, sArrAddress[0].ToString()));
                    }

                    // Foreign addresses leave the postal columns 242 to 247 blank; complex
                    // addresses write POSTAL there.
                    if (sAddressType == "F")
                    {
                        sbUtf8.Append(irasV200.SpaceFill(242, 247, ""));
                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));

                        sbUniCode.Append(irasV200.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                    }
                }

                // The country code goes into columns 248 to 250 only for foreign addresses; every
                // other type gets a blank.
                if (sAddressType == "F")
                {
                    sbUtf8.Append(irasV200.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));

                    sbUniCode.Append(irasV200.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(248, 250, " "));
                }

                // Nationality code, gender and date of birth follow, with the date reformatted by
                // GetDateTimeString into eight columns. The total income from above is then
                // rounded again at 0 and zero-filled into nine columns.
                sbUtf8.Append(irasV200.SpaceFill(251, 253, dr["IRAS_NAL_CODE"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(254, 254, dr["GENDER"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(255, 262, irasV200.GetDateTimeString(dr["DOB"].ToString().Trim())));


                //calculating how many total summation
                sbUtf8.Append(irasV200.ZeroFill(263, 271, CommonAdapter.RoundNumber(decTObenefits, 0).ToString(), true, bIsNegative));
                sbUtf8.Append(irasV200.SpaceFill(272, 279, irasV200.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                sbUtf8.Append(irasV200.SpaceFill(280, 287, irasV200.GetDateTimeString(dr["TODATE"].ToString().Trim())));


                // FUND2 and FUND1 are rounded at 1 place, unlike the whole-unit amounts that
                // follow, and FUND2 comes first in the record.
                sbUtf8.Append(irasV200.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND2"]), 1).ToString().Trim(), true, bIsNegative));

                sbUtf8.Append(irasV200.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND1"]), 1).ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EECONTRIBUTE"].ToString().Trim()), 0).ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["LIPD"]), 0).ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["GROSSWAGE"]), 0).ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0).ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["DIRECTORFEE"]), 0).ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(337, 345, CommonAdapter.RoundNumber(decPresquiste, 0).ToString().ToString(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), true, bIsNegative));
                // EXEMPT_INCOME and the two borne amounts are written as their trimmed text
                // without rounding; the blank-to-zero defaults above make sure each has a value.
                sbUtf8.Append(irasV200.ZeroFill(355, 363, drIncome[0]["EXEMPT_INCOME"].ToString().Trim(), true, bIsNegative));


                sbUtf8.Append(irasV200.ZeroFill(364, 372, drIncome[0]["INC_BORNE_ER"].ToString().Trim(), true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(373, 381, drIncome[0]["INC_BORNE_EE"].ToString().Trim(), true, bIsNegative));

                // Column 382 is "Y" when AG, already set to 0 if it was blank, is non-zero, and
                // blank otherwise.
                if (drIncome[0]["AG"] != null)
                {
                    if (Convert.ToDecimal(drIncome[0]["AG"]) != 0)
                    {
                        sbUtf8.Append(irasV200.SpaceFill(382, 382, "Y"));
                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(382, 382, ""));
                    }
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(382, 382, ""));
                }


                // Column 383: a director with a blank S45 gets "N", and a non-director's "N" is
                // written as blank. "Y" is kept as "Y" in both cases.
                string s45 = drIncome[0]["S45"].ToString().Trim();
                if (bTobeDIRECTORIND)
                    sbUtf8.Append(irasV200.SpaceFill(383, 383, s45 == "" ? "N" : s45));
                else
                    sbUtf8.Append(irasV200.SpaceFill(383, 383, s45 == "N" ? "" : s45));

                // Tax-borne code "N" is written as blank; any other value, including empty, is
                // written as it is.
                string tax = drIncome[0]["INCOME_TAX_TAX"].ToString().Trim();
                if (tax == "N")
                    sbUtf8.Append(irasV200.SpaceFill(384, 384, ""));
                else
                    sbUtf8.Append(irasV200.SpaceFill(384, 384, tax));

                // Column 385 is "Y" whenever the lump-sum subtotal is non-zero; a gratuity of 500
                // on its own is enough.
                if (decTempPrequiste != 0)
                    sbUtf8.Append(irasV200.SpaceFill(385, 385, "Y"));
                else
                    sbUtf8.Append(irasV200.SpaceFill(385, 385, ""));

                // Columns 386 to 395 describe retrenchment. "Y" in RETRENCH_APPROVED gives "Y" in
                // 386 and 387 and the approval date in 388 to 395. "N" gives a blank 386, "N" in
                // 387 and no date. Any other value leaves all three fields blank.
                string sRetrench = "";
                if (drIncome[0]["RETRENCH_APPROVED"].ToString().Trim() != String.Empty)
                {
                    if (drIncome[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                        sRetrench = "Y";
                }

                sbUtf8.Append(irasV200.SpaceFill(386, 386, sRetrench));
                if (drIncome[0]["RETRENCH_APPROVED"].ToString().Trim() != String.Empty)
                {
                    if (drIncome[0]["RETRENCH_APPROVED"].ToString().Trim() != "N" && drIncome[0]["RETRENCH_APPROVED"].ToString().Trim() != "Y")
                        sbUtf8.Append(irasV200.SpaceFill(387, 387, ""));
                    else
                        sbUtf8.Append(irasV200.SpaceFill(387, 387, drIncome[0]["RETRENCH_APPROVED"].ToString().Trim()));
                }
                else
                {
                    if (sRetrench == "Y")
                    {
                        sbUtf8.Append(irasV200.SpaceFill(387, 387, "Y"));
                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(387, 387, ""));
                    }
                }


                if (drIncome[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                {
                    sbUtf8.Append(irasV200.SpaceFill(388, 395, irasV200.GetDateTimeString(drIncome[0]["RETRENCH_APPR_DATE"].ToString())));
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(388, 395, ""));
                }
                string sEmployeePreHire = "";

                // Column 396 is "Y" for an employee hired before 1969-01-01 whose termination date
                // falls in the report year. Hired 1965-03-01 and terminated 2015-06-30, with sYear
                // 2015, gives "Y". FIXED_HIRED_DATE must convert whenever TERMINATION_DATE is
                // present.
                if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    if (Convert.ToDateTime(Convert.ToDateTime(dr["FIXED_HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") &&
                        Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        sEmployeePreHire = "Y";
                    }
                }
                sbUtf8.Append(irasV200.SpaceFill(396, 396, sEmployeePreHire));

                // Column 397 is "Y" if either the excess voluntary employer contribution or the
                // voluntary employee contribution is non-zero.
                if (Convert.ToDouble(drIncome[0]["EREXCESSVOL"]) != 0)
                {
                    sbUtf8.Append(irasV200.SpaceFill(397, 397, "Y"));
                }
                else if (Convert.ToDouble(drIncome[0]["VOLEMPEE"]) != 0)
                {
                    sbUtf8.Append(irasV200.SpaceFill(397, 397, "Y"));
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(397, 397, ""));
                }

                sbUtf8.Append(irasV200.SpaceFill(398, 398, drIncome[0]["EXEMPT_IND"].ToString().Trim() == String.Empty ? "" : drIncome[0]["EXEMPT_IND"].ToString().Trim()));
                //NSP is hardcoded
                sbUtf8.Append(irasV200.SpaceFill(399, 399, ""));
                // From here most itemised amounts use the ZeroFill overload with an extra argument
                // of 2, fed values rounded at 3 places instead of whole units.
                sbUtf8.Append(irasV200.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, true, bIsNegative));


                // Commission period and payment type are written only when there is a commission
                // amount. The from and to dates pass false and true to GetDateTimeString.
                if (Convert.ToDouble(drIncome[0]["COMMISSIONAMT"]) != 0)
                {
                    sbUtf8.Append(irasV200.SpaceFill(411, 418, irasV200.GetDateTimeString(dr["COMMISSION_FROM"].ToString().Trim(), false)));
                    sbUtf8.Append(irasV200.SpaceFill(419, 426, irasV200.GetDateTimeString(dr["COMMISSION_TO"].ToString().Trim(), true)));
                    sbUtf8.Append(irasV200.SpaceFill(427, 427, dr["COMM_PAYMENT"].ToString().Trim()));
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(411, 418, ""));
                    sbUtf8.Append(irasV200.SpaceFill(419, 426, ""));
                    sbUtf8.Append(irasV200.SpaceFill(427, 427, ""));
                }

                sbUtf8.Append(irasV200.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PENSIONAMT"]), 3).ToString(), 2, true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["TRANSAMT"]), 3).ToString(), 2, true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ENTERAMT"]), 3).ToString(), 2, true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["OTHERAMT"]), 3).ToString(), 2, true, bIsNegative));

                sbUtf8.Append(irasV200.ZeroFill(472, 482, CommonAdapter.RoundNumber(decTempPrequiste, 3).ToString().Trim(), 2, true, bIsNegative));

                // Compensation is written only for an approved retrenchment (sRetrench "Y");
                // otherwise the field is zero-filled from an empty value.
                if (sRetrench == "Y")
                {
                    sbUtf8.Append(irasV200.ZeroFill(483, 493, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["COMPENSATION_AMT"]), 0).ToString(), 2, true, bIsNegative));
                }
                else
                {
                    sbUtf8.Append(irasV200.ZeroFill(483, 493, "", true, bIsNegative));
                }

                sbUtf8.Append(irasV200.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ACCRUED_1"]), 3).ToString(), 2, true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ACCRUED_2"]), 3).ToString(), 2, true, bIsNegative));

                sbUtf8.Append(irasV200.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, true, bIsNegative));
                sbUtf8.Append(irasV200.ZeroFill(527, 537, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EREXCESSVOL"]), 3).ToString(), 2, true, bIsNegative));

                sbUtf8.Append(irasV200.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PROFIT"]), 3).ToString(), 2, true, bIsNegative));

                // AG is written from its raw text when non-zero; otherwise the field is
                // zero-filled from an empty value.
                if (Convert.ToDecimal(drIncome[0]["AG"]) != 0)
                {
                    sbUtf8.Append(irasV200.ZeroFill(549, 559, drIncome[0]["AG"].ToString().Trim(), 2, true, bIsNegative));
                }
                else
                {
                    sbUtf8.Append(irasV200.ZeroFill(549, 559, "", true, bIsNegative));
                }

                //'NSP IS DUPLICATED
                sbUtf8.Append(irasV200.ZeroFill(560, 566, "0", true, bIsNegative));


                // The occupation text is also copied into sbUniCode for the non-ASCII check.
                sbUtf8.Append(irasV200.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));

                sbUniCode.Append(irasV200.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));

                // Commencement date: employees with the column 396 flag always get their
                // HIRED_DATE. Others get it only when hired in the report year, for example hired
                // 2015-04-01 with sYear 2015. A null or earlier hire date leaves the field blank.
                if (sEmployeePreHire == "Y")
                {
                    sbUtf8.Append(irasV200.SpaceFill(597, 604, irasV200.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                }
                else if (dr["HIRED_DATE"] != System.DBNull.Value && Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                {
                    sbUtf8.Append(irasV200.SpaceFill(597, 604, irasV200.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(597, 604, ""));
                }


                // The cessation date follows the same rule: flagged employees always get it, and
                // others only when the termination year equals the report year.
                if (sEmployeePreHire == "Y")
                {
                    sbUtf8.Append(irasV200.SpaceFill(605, 612, irasV200.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                }
                else if (!String.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        sbUtf8.Append(irasV200.SpaceFill(605, 612, irasV200.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(605, 612, ""));
                    }

                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(605, 612, ""));
                }

                // Bonus approval date: no bonus leaves it blank. A missing date, or a year up to
                // 1900, is replaced by 31 December of the report year, for example "2015-12-31". A
                // year of 9999 is cleared to DBNull on the row and written blank. Any other date
                // is written as stored.
                if (Convert.ToDouble(drIncome[0]["BONUS"]) == 0)
                {
                    sbUtf8.Append(irasV200.SpaceFill(613, 620, ""));
                }
                else
                {
                    if (drIncome[0]["BONUS_APPROVAL"].ToString() == String.Empty || Convert.ToDateTime(drIncome[0]["BONUS_APPROVAL"]).Year <= 1900)
                    {
                        sbUtf8.Append(irasV200.SpaceFill(613, 620, irasV200.GetDateTimeString(Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31").ToShortDateString())));
                    }
                    else if (drIncome[0]["BONUS_APPROVAL"].ToString() != String.Empty && Convert.ToDateTime(drIncome[0]["BONUS_APPROVAL"]).Year == 9999)
                    {
                        drIncome[0]["BONUS_APPROVAL"] = System.DBNull.Value;
                        sbUtf8.Append(irasV200.SpaceFill(613, 620, ""));
                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(613, 620, irasV200.GetDateTimeString(drIncome[0]["BONUS_APPROVAL"].ToString().Trim())));
                    }
                }


                // The director fee approval date is written only when there is a director fee.
                if (Convert.ToDouble(drIncome[0]["DIRECTORFEE"]) == 0)
                {
                    sbUtf8.Append(irasV200.SpaceFill(621, 628, ""));
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(621, 628, irasV200.GetDateTimeString(drIncome[0]["DIRECTOR_APPROVAL"].ToString().Trim())));
                }

                sbUtf8.Append(irasV200.SpaceFill(629, 688, drIncome[0]["FUND_DESC"].ToString().Trim()));

                // The fund name is written only when employee contributions are non-zero. Dropdown
                // value "0" gives the fixed name "CENTRAL PROVIDENT FUND"; any other value uses
                // the selected item's text.
                if (Convert.ToDecimal(drIncome[0]["EECONTRIBUTE"]) != 0)
                {
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        sbUtf8.Append(irasV200.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                    }
                    else
                    {
                        sbUtf8.Append(irasV200.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                    }
                }
                else
                {
                    sbUtf8.Append(irasV200.SpaceFill(689, 748, ""));
                }



                sbUtf8.Append(irasV200.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));
                sbUtf8.Append(irasV200.SpaceFill(750, 1200, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sbUtf8.Append("\\r\\n");
                else
                    sbUtf8.Append("\r\n");


                #endregion

                /*Calculate Total Amounts for Record #2 -Start*/

                decIR8ATotalWage = decIR8ATotalWage + (CommonAdapter.RoundNumber(decTObenefits, 0));
                // Each total adds the same rounded value that was written into the record.
                // Donation and MBF keep one decimal place until the trailer converts them.
                decIR8ATotalWagePresquicite = decIR8ATotalWagePresquicite + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["GROSSWAGE"]), 0));
                decIR8ATotalBonus = decIR8ATotalBonus + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0));
                decIR8ATotalDirectorFee = decIR8ATotalDirectorFee + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["DIRECTORFEE"]), 0));
                decIR8ATotalBenefit = decIR8ATotalBenefit + (CommonAdapter.RoundNumber(decPresquiste, 0));
                decIR8ATotalExcempt = decIR8ATotalExcempt + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EXEMPT_INCOME"]), 0));
                decIR8ATotalEmployer = decIR8ATotalEmployer + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["INC_BORNE_ER"]), 0));
                decIR8ATotalEmployee = decIR8ATotalEmployee + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["INC_BORNE_EE"]), 0));
                decIR8ATotalDonation = decIR8ATotalDonation + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND1"]), 1));
                decIR8ATotalCPF = decIR8ATotalCPF + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EECONTRIBUTE"]), 0));
                decIR8ATotalLIPD = decIR8ATotalLIPD + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["LIPD"]), 0));
                decIR8ATotalMBF = decIR8ATotalMBF + (CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND2"]), 1));


                // The per-employee text buffer is compared in ASCII and UTF-8 byte counts, and any
                // difference lists the employee in the non-ASCII report. The buffer is then
                // replaced, so the next employee starts empty.
                int iByteCountUTF = Encoding.ASCII.GetByteCount(sbUniCode.ToString());
                int iLenthWithUniCode = Encoding.UTF8.GetByteCount(sbUniCode.ToString());

                if (iByteCountUTF != iLenthWithUniCode)
                {
                    hasErr = true;
                    sbZeroSalaryUC.Append(irasV200.SpaceFill(0, 10, iZeroCount.ToString()));
                    sbZeroSalaryUC.Append(irasV200.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                    sbZeroSalaryUC.Append(irasV200.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                    sbZeroSalaryUC.Append("\r\n");
                }

                iByteCountUTF = 0;
                iLenthWithUniCode = 0;
                sbUniCode = new StringBuilder();

                /*Calculate Total Amounts for Record #2 -End */

                //Prepare Summary Data
                /*TO BE SHOW IN SCREEN & GETTING & ONLY DISPLAY THE LAST RECORD -START*/
                string IDType = irasV200.GetIDType(dr["NEW_IC"].ToString().Trim());

                // The summary ID label comes from GetIDType on NEW_IC: codes 1, 2, 4 and 6 become
                // NRIC, FIN, WP and PP, and any other code is shown as returned.
                if (IDType == "1") IDType = "NRIC";
                if (IDType == "2") IDType = "FIN";
                if (IDType == "4") IDType = "WP";
                if (IDType == "6") IDType = "PP";


                drns["IDTYPE"] = IDType;
                drns["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                drns["SALARY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["GROSSWAGE"]), 0);
                drns["BONUS"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["BONUS"]), 0);
                drns["DIRECTORFEE"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["DIRECTORFEE"]), 0);
                drns["OTHERS"] = CommonAdapter.RoundNumber(decPresquiste, 0);
                drns["CPF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EECONTRIBUTE"]), 0);
                drns["DONATION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND1"]), 1);
                drns["MBF"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND2"]), 1);
                drns["PROFIT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PROFIT_BEFORE_2003"]), 0);
                drns["HIRED_DATE"] = dr["HIRED_DATE"];
                drns["TERMINATION_DATE"] = dr["TERMINATION_DATE"];

                // IR8S is "Y" when either voluntary contribution is positive, "N" under batch A,
                // and empty otherwise. A8A below follows the same pattern, with a non-zero AG.
                if (Convert.ToDouble(drIncome[0]["EREXCESSVOL"]) > 0 || Convert.ToDouble(drIncome[0]["VOLEMPEE"]) > 0)

                    drns["IR8S"] = "Y";
                else
                    if (item.sBatchIndicator == "A")
                    drns["IR8S"] = "N";
                else
                    drns["IR8S"] = string.Empty;

                if (drIncome[0]["AG"] != null)
                {
                    if (Convert.ToDecimal(drIncome[0]["AG"]) != 0)
                    {
                        drns["A8A"] = "Y";
                    }
                    else
                    {
                        if (item.sBatchIndicator == "A")
                            drns["A8A"] = "N";
                        else
                            drns["A8A"] = string.Empty;
                    }
                }
                else
                {
                    if (item.sBatchIndicator == "A")
                        drns["A8A"] = "N";
                    else
                        drns["A8A"] = string.Empty;
                }

                // IR8B is "Y" only for a positive PROFIT, whatever the batch indicator.
                if (Convert.ToDecimal(drIncome[0]["PROFIT"]) > 0)
                    drns["IR8B"] = "Y";
                else
                    drns["IR8B"] = "N";

                drns["OTHERS_ALWTRANSAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["TRANSAMT"]), 0);
                drns["OTHERS_ALWENTERAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ENTERAMT"]), 0);
                drns["OTHERS_ALWOTHERAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["OTHERAMT"]), 0);
                drns["OTHERS_COMMISSIONAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["COMMISSIONAMT"]), 0);
                drns["OTHERS_PENSIONAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PENSIONAMT"]), 0);

                drns["OTHERS_GRATUITY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["GRATUITY_AMT"]), 0);
                drns["OTHERS_COMPENSATION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["COMPENSATION_AMT"]), 0);
                drns["OTHERS_NOTICEPAY"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["NOTICEPAY_AMT"]), 0);
                drns["OTHERS_EXGRATIAAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EX_GRATIA_AMT"]), 0);
                drns["OTHERS_OTHERSAMT"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["OTHERS_AMT"]), 0);
                drns["OTHERS_LUMPSUM"] = CommonAdapter.RoundNumber(decTempPrequiste, 0);

                drns["OTHERS_ACCRUED2"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["ACCRUED_2"]), 0);
                drns["OTHERS_FUNDPAIDEMPLOYER"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["FUND_PAID_EMPLOYER"]), 0);
                drns["OTHERS_EREXCESSVOL"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["EREXCESSVOL"]), 0);
                drns["OTHERS_SHAREOPTION"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["PROFIT"].ToString() != string.Empty ? drIncome[0]["PROFIT"].ToString().Trim() : "0"), 0);
                drns["OTHERS_VALUEINKIND"] = CommonAdapter.RoundNumber(Convert.ToDecimal(drIncome[0]["AG"].ToString() != string.Empty ? drIncome[0]["AG"].ToString().Trim() : "0"), 0);

                // One summary row is added for each employee written, in dtMain order.
                dtSummary.Rows.Add(drns);

                // For the API format, each written employee also gets an index row tagged IR8A,
                // with ACTIVE "T" when the joined session and user query text is non-empty.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    DataRow drIras = dtIrasDataEmpNo.NewRow();
                    drIras["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                    drIras["ID"] = dr["NEW_IC"].ToString().Trim();
                    drIras["DOCUMENTID"] = "IR8A";

                    if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                        drIras["ACTIVE"] = "T";
                    else
                        drIras["ACTIVE"] = "F";

                    dtIrasDataEmpNo.Rows.Add(drIras);
                }
                /*TO BE SHOW IN SCREEN & GETTING & ONLY DISPLAY THE LAST RECORD -END*/

            }


            /* Writing Data Again Fro Record #2  -Start*/

            sbUtf8.Append(irasV200.SpaceFill(1, 1, "2"));
            // Trailer: record type 2, then the employee count, which is the size of dtMain after
            // zero-pay rows were removed.
            sbUtf8.Append(irasV200.SpaceFill(2, 7, dtMain.Rows.Count.ToString()));

            // Each total is converted with Convert.ToInt64, which rounds a decimal to the nearest
            // integer and sends halves to the even neighbour. Donation totals of 12.5 and 13.5
            // become 12 and 14, while whole-unit totals convert unchanged.
            sbUtf8.Append(irasV200.ZeroFill(8, 19, Convert.ToInt64(decIR8ATotalWage).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(20, 31, Convert.ToInt64(decIR8ATotalWagePresquicite).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(32, 43, Convert.ToInt64(decIR8ATotalBonus).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(44, 55, Convert.ToInt64(decIR8ATotalDirectorFee).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(56, 67, Convert.ToInt64(decIR8ATotalBenefit).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(68, 79, Convert.ToInt64(decIR8ATotalExcempt).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(80, 91, Convert.ToInt64(decIR8ATotalEmployer).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(92, 103, Convert.ToInt64(decIR8ATotalEmployee).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(104, 115, Convert.ToInt64(decIR8ATotalDonation).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(116, 127, Convert.ToInt64(decIR8ATotalCPF).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(128, 139, Convert.ToInt64(decIR8ATotalLIPD).ToString(), true, bIsNegative));
            sbUtf8.Append(irasV200.ZeroFill(140, 151, Convert.ToInt64(decIR8ATotalMBF).ToString(), true, bIsNegative));

            // Pads the trailer to column 1200, like every other record.
            sbUtf8.Append(irasV200.SpaceFill(152, 1200, ""));

            if (sFormat.ToUpper() == "EINCOMETAXAPI")
                sbUtf8.Append("\\r\\n");
            else
                sbUtf8.Append("\r\n");

            /* Writing Data Again Fro Record #2  -End*/


            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // The file is queued only when at least one employee remains: its text goes into
                // sbList and its name from txtIR8A into fileNameLsit, at matching positions.
                sbList.Add(sbUtf8);

                fileNameLsit.Add(txtIR8A.Text);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // For the API format, the whole file text, escaped line endings included, is
                    // also stored as one row with NAME "8" and the employee count.
                    DataRow drIras = dtIrasData.NewRow();
                    drIras["DATA"] = sbUtf8.ToString();
                    drIras["NAME"] = "8";
                    drIras["TOTAL"] = dtMain.Rows.Count;
                    dtIrasData.Rows.Add(drIras);
                }

                // The zero-pay file name is queued, and the report text, closed with a count line,
                // is stored in Session["session_zeropayemp"], only when some employee was zero-pay
                // and the checkbox is ticked.
                if (iZeroCount > 0 && chkGeneratePayZero.Checked)
                {
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                    if (iZeroCount > 0)
                    {
                        sbZeroSalary.Append("----------------------------------------------------------------------");
                        sbZeroSalary.Append("\r\n");
                        sbZeroSalary.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());

                        Session["session_zeropayemp"] = sbZeroSalary;
                    }
                    else
                    {
                        Session["session_zeropayemp"] = null;
                    }
                }

                // The non-ASCII list is queued as its own file whenever any employee was flagged.
                if (hasErr)
                {
                    sbZeroSalaryUC.Append("----------------------------------------------------------------------");
                    sbList.Add(sbZeroSalaryUC);
                    fileNameLsit.Add("UnicodeCharacterFound.txt");
                }

            }
            else
            {
                // With no employees left, the header text is discarded and nothing is queued,
                // though the method still returns true.
                sbUtf8.Clear();
            }

            // The count stored for the page is the employee count after zero-pay removal, or "0"
            // when none remain.
            Session["total_ir8a"] = dtMain.Rows.Count.ToString();

            return true;

           
        }

    }
}
