/*
 * Validates the employer header, employee and income tables held in DbConn.dbDataSet, then turns
 * them into a fixed-width IR8A submission text plus optional side listings. GetIR8A2015 works in
 * stages. It checks the header rows first, then runs a zero-salary pass that deletes rows from the
 * shared dt_IR8E_MAIN table. Next come per-employee field checks and a non-ASCII scan, and only
 * after all of these pass does it write anything. The output is one type 0 line per header row,
 * one type 1 line per employee with an income row, and one type 2 summary line. Problems are
 * reported through ErrorLog, and the finished texts go into the page-level sbList and
 * fileNameLsit, with the remaining employee count stored in Session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region 抽出来的函数
         #region 获取IR8A-2015
        /// <summary>
        /// Returns false when the header load fails, when any header check fails, or when any
        /// employee check fails. Otherwise it returns true, even when no text was queued because
        /// every employee was removed. It changes the rows of DbConn.dbDataSet as it goes: blank
        /// amounts become 0, zero-salary employees are deleted, and some address, ADDRESS3 and
        /// BONUS_APPROVAL values are rewritten. The fields iZeroCount, sbList and fileNameLsit are
        /// added to here and never cleared.
        /// </summary>
        private bool GetIR8A2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            IRAS_REPORT ir = new IRAS_REPORT();
            // eSub supplies all the formatting used below. SpaceFill and ZeroFill take a start and
            // an end column, and for each record type the ranges passed run back to back from
            // column 1 to column 1200.
            IRAS_eSubmission eSub = new IRAS_eSubmission();
            bool bHasError = false;
            // Read once from item and passed unchanged as the last argument of every ZeroFill
            // call, so all numeric fields of the output get the same flag.
            bool bNeg = item.IsNegative;
            System.Data.DataTable objTbl = new DataTable();
            // Loads the employer header rows into objTbl. A failed load shows the connection error,
            // closes the DB and returns false.
            bResult = ir.GeteSubmissionHeader(ref DbConn, false, item, ref objTbl);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
                return false;
            }
            StringBuilder sbH = new StringBuilder();
            StringBuilder sbEmpUnicodeError = new StringBuilder();
            // Each header row is checked on its own and every failure is logged before the method
            // decides. bHasError is only ever set to true in this method, so one failure anywhere
            // is enough to end the run.
            foreach (DataRow dr in objTbl.Rows)
            {
                // COMPANY_TYPE must trim to 1, 4, 5, 6 or 9; any other value, including blank, is
                // logged as header item 2.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5"
                    && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bHasError = true;
                }
                // Only an upper bound is tested. When run during calendar year Y, a YEAR of Y+1
                // passes and Y+2 is logged. Convert.ToInt16 throws on a blank or non-numeric YEAR
                // instead of logging it.
                if (Convert.ToInt16(dr["YEAR"]) > (DateTime.Now.Year + 1))
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bHasError = true;
                }
                // This fires when PAYER_ID is blank or outside the listed codes.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A"
                    && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U"
                    || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bHasError = true;
                }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bHasError = true;
                }
                // The || short-circuits, so Substring(0, 1) is reached only when the trimmed text
                // is non-empty, which means the string has at least one character. Without that
                // order, an empty value would throw here instead of being logged.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bHasError = true;
                }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bHasError = true;
                }
                // Either contact detail is enough; only a row with both the phone number and the
                // email address blank is rejected.
                if (dr["PHONENUMBER"].ToString().Trim() == string.Empty && dr["EMAIL_ADDR"].ToString().Trim() == string.Empty)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank if email address is blank, and vice versa.", "HEADER", "9/10");
                    bHasError = true;
                }
            }
            // Header errors end the run here, so employee-level problems are only reported in a
            // run where the header already passes.
            if (bHasError) { return false; }

            // dtIR8EMAIN and dtMain, fetched again below, are the same dt_IR8E_MAIN table. Rows
            // removed through dtMain therefore also disappear from every later loop over
            // dtIR8EMAIN.
            DataTable dtIR8EMAIN = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            DataTable dtIR8EINCOME = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
            // sbUnicodeText collects the zero-salary listing and sbUnicode the listing of
            // employees with non-ASCII text. bUnicode becomes true once the first such employee is
            // added.
            StringBuilder sbUnicodeText = new StringBuilder();
            StringBuilder sbUnicode = new StringBuilder();
            bool bUnicode = false;
            // The zero-salary listing gets its column heading only when the checkbox is ticked.
            // Zero-salary lines are appended to it either way, but it is queued as a file only
            // when the box is ticked.
            if (chkGeneratePayZero.Checked)
            {
                sbUnicodeText.Append(eSub.SpaceFill(0, 10, "SRNO"));
                sbUnicodeText.Append(eSub.SpaceFill(15, 30, "EMP NO"));
                sbUnicodeText.Append(eSub.SpaceFill(35, 100, "EMP NAME"));
                sbUnicodeText.Append("\r\n");
                sbUnicodeText.Append("----------------------------------------------------------------------\r\n\r\n");
            }
            // The non-ASCII listing always gets a heading, but it is queued only if bUnicode
            // becomes true.
            sbUnicode.Append(eSub.SpaceFill(0, 10, "SRNO"));
            sbUnicode.Append(eSub.SpaceFill(15, 30, "EMP NO"));
            sbUnicode.Append(eSub.SpaceFill(35, 100, "EMP NAME"));
            sbUnicode.Append("\r\n");
            sbUnicode.Append("----------------------------------------------------------------------\r\n\r\n");
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            // Main rows of zero-salary employees are collected during the scan and deleted
            // afterwards in a separate loop.
            List<DataRow> removeMainRow = new List<DataRow>();

            DataTable dtAppendix = DbConn.dbDataSet.Tables["dtAppendix"];
            foreach (DataRow dr in dtIR8EINCOME.Rows)
            {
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
                if (dr["EXEMPT_INCOME"].ToString().Trim() == string.Empty) dr["EXEMPT_INCOME"] = 0;

                // Some employee this year are retargeted with another module, need to check get employee with appendix column or not
                if (dtAppendix != null && dtAppendix.Rows.Count > 0)
                {
                    // Employees found in dtAppendix keep their defaulted blanks but are never
                    // counted as zero-salary or removed from the main table. The filter matches on
                    // the trimmed EMP_NO.
                    DataRow[] appendix_dr = dtAppendix.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (appendix_dr != null && appendix_dr.Length > 0)
                        continue;
                }

                // Adds every amount column of the income row, including compensation and exempt
                // income, which do not enter decTmp3_9 further down. Example: all columns 0 gives
                // 0. A row with GROSSWAGE 100 and OTHERAMT -100 also sums to 0 and is treated as
                // zero-salary.
                double dTotalSalaryAmt = Convert.ToDouble(dr["GRATUITY_AMT"]) + Convert.ToDouble(dr["COMPENSATION_AMT"]) + Convert.ToDouble(dr["NOTICEPAY_AMT"])
                                        + Convert.ToDouble(dr["EX_GRATIA_AMT"]) + Convert.ToDouble(dr["OTHERS_AMT"]) + Convert.ToDouble(dr["COMMISSIONAMT"])
                                        + Convert.ToDouble(dr["EREXCESSVOL"]) + Convert.ToDouble(dr["PENSIONAMT"]) + Convert.ToDouble(dr["TRANSAMT"])
                                        + Convert.ToDouble(dr["ENTERAMT"]) + Convert.ToDouble(dr["OTHERAMT"]) + Convert.ToDouble(dr["ACCRUED_2"])
                                        + Convert.ToDouble(dr["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(dr["AG"]) + Convert.ToDouble(dr["GROSSWAGE"]) + Convert.ToDouble(dr["BONUS"])
                                        + Convert.ToDouble(dr["PROFIT"])
                                        + Convert.ToDouble(dr["EXEMPT_INCOME"]) + Convert.ToDouble(dr["DIRECTORFEE"]) + Convert.ToDouble(dr["LIPD"])
                                        + Convert.ToDouble(dr["EECONTRIBUTE"]) + Convert.ToDouble(dr["FUND1"]) + Convert.ToDouble(dr["FUND2"]);

                // Zero-salary employees are dropped only when item.sBatchIndicator is not A. With
                // A they stay in the table and are written with zero amounts like any other
                // employee.
                if (dTotalSalaryAmt == 0 && item.sBatchIndicator != "A")
                {
                    // iZeroCount rises for each zero-salary income row, including rows with no
                    // matching main row. The running value is written as the serial number of each
                    // listed line.
                    iZeroCount++;
                    // Select returns every main row with this EMP_NO, and all of them are queued
                    // for removal.
                    DataRow[] aa = dtMain.Select("EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'");
                    if (aa.Length > 0)
                    {
                        sbUnicodeText.Append(eSub.SpaceFill(0, 10, iZeroCount.ToString()));
                        sbUnicodeText.Append(eSub.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                        sbUnicodeText.Append(eSub.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                        sbUnicodeText.Append("\r\n");

                        for (int i = 0; i < aa.Length; i++)
                        {
                            removeMainRow.Add(aa[i]);
                        }
                    }
                }
            }
            // After these deletions the main table holds only employees with some non-zero amount,
            // appendix employees, and employees with no income row at all.
            foreach (DataRow dr in removeMainRow)
            {
                dtMain.Rows.Remove(dr);
            }
            string addType = string.Empty;
            DataRow[] drInc = null;
            // Each of these main-table columns is passed to CheckValidChars. A non-empty return is
            // logged as the error text, under item 0.
            List<string> cols = new List<string>()
            {
                "EMP_NAME", "BLOCKNO", "STREETNAME", "UNIT", "LEVEL", "ADDRESS1", "ADDRESS2", "ADDRESS3","OCCUPATION"
            };
            // This loop logs every failure for every remaining employee without stopping early.
            // The method returns only after the non-ASCII scan that follows it.
            foreach (DataRow dr in dtIR8EMAIN.Rows)
            {
                foreach (var col in cols)
                {
                    string errMsg = CheckValidChars(col, dr[col].ToString());
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        ErrorLog(ErrorModule.IR8A, errMsg, dr["EMP_NO"].ToString(), "0");
                        bHasError = true;
                    }
                }
                // drInc[0] is read further down only for main rows that have at least one income
                // row with the same EMP_NO.
                drInc = dtIR8EINCOME.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                // Any one of NEW_IC, EMP_PASS_AC_NO or PASSPORT_NO is enough to pass this test.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", dr["EMP_NO"].ToString(), "2,3");
                    bHasError = true;
                }

                // Only one identifier is format-checked, in this order of preference: NEW_IC
                // through ValidateNRIC, else EMP_PASS_AC_NO through ValidateWp, else the passport
                // rule below.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    bool directorHasPassport = false;
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool workpermitresult = eSub.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!workpermitresult)
                        {
                            ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            bHasError = true;
                        }
                    }
                    else if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // With only a passport, the occupation must contain DIRECTOR or SEAMAN,
                        // compared in upper case, or item "2 and 3" is logged. Example: 'Sales
                        // Director' passes and 'Engineer' fails. A blank occupation skips the
                        // test.
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            {
                                directorHasPassport = true;
                            }
                            if (directorHasPassport)
                            {
                                directorHasPassport = false;
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    directorHasPassport = true;
                                }
                            }
                            if (directorHasPassport)
                            {
                                ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                bHasError = true;
                            }
                        }
                    }
                }
                else
                {
                    bool nricresult = eSub.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!nricresult)
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        bHasError = true;
                    }
                }
                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    bHasError = true;
                }

                if (dr["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                    bHasError = true;
                }
                // POSTAL values of exactly five characters, and the values 000000 and 999999, turn
                // the row into an overseas address before the address checks run. ADDRESSTYPE
                // becomes 2, IRAS_COUNTRY_CODE becomes 304 and POSTAL is cleared, all written into
                // the row. Example: POSTAL '12345' is converted this way and then validated by the
                // type 2 branch.
                bool postalIsInt = false;

                if (dr["POSTAL"].ToString().Trim() != string.Empty)
                {
                    if (dr["POSTAL"].ToString().Trim().Length == 5)
                        postalIsInt = true;
                }

                if ((dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999") | postalIsInt)
                {
                    dr["ADDRESSTYPE"] = "2";
                    dr["IRAS_COUNTRY_CODE"] = "304";
                    addType = "F";
                    dr["POSTAL"] = "";
                }

                // A blank or 0 address type is rejected. The branches below handle types 1, 6 and
                // 2, and any other value gets no address-specific check.
                if (dr["ADDRESSTYPE"].ToString().Trim() == string.Empty || dr["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", dr["EMP_NO"].ToString(), "");
                    bHasError = true;
                }
                // Type 1, written as L, needs block and street. POSTAL_CODE must be six characters
                // and not 000000 or 999999. Level and unit must be both filled or both blank.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    addType = "L";
                    if (dr["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", dr["EMP_NO"].ToString(), "6e");
                        bHasError = true;
                    }
                    else
                    {
                        if (!(dr["POSTAL_CODE"].ToString().Trim().Length == 6))
                        {
                            ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", dr["EMP_NO"].ToString(), "6e");
                            bHasError = true;
                        }
                        else
                        {
                            if (dr["POSTAL_CODE"].ToString().Trim() == "000000" || dr["POSTAL_CODE"].ToString().Trim() == "999999")
                            {
                                ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", dr["EMP_NO"].ToString(), "6e");
                                bHasError = true;
                            }
                        }
                    }
                    if (dr["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", dr["EMP_NO"].ToString(), "6a");
                        bHasError = true;
                    }
                    if (dr["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", dr["EMP_NO"].ToString(), "6b");
                        bHasError = true;
                    }
                    if (dr["UNIT"].ToString().Trim() != string.Empty && dr["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", dr["EMP_NO"].ToString(), "6c");
                        bHasError = true;
                    }
                    if (dr["LEVEL"].ToString().Trim() != string.Empty && dr["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", dr["EMP_NO"].ToString(), "6d");
                        bHasError = true;
                    }
                }
                // Type 6, written as C, requires ADDRESS1, and an ADDRESS2 given without ADDRESS1
                // logs a second error. A blank ADDRESS2 clears ADDRESS3 in the row, so a lone
                // third line never reaches the wrapped address built in record 1.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    addType = "C";
                    if (dr["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", dr["EMP_NO"].ToString(), "6G");
                        bHasError = true;
                        if (dr["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", dr["EMP_NO"].ToString(), "6H");
                            bHasError = true;
                        }
                    }
                    if (dr["ADDRESS2"].ToString().Trim() == "")
                    {
                        dr["ADDRESS3"] = string.Empty;
                    }
                    if (dr["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", dr["EMP_NO"].ToString(), "6i");
                        bHasError = true;
                    }
                    if (dr["POSTAL"].ToString().Trim() == "000000" || dr["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", dr["EMP_NO"].ToString(), "6i");
                        bHasError = true;
                    }
                }
                // Type 2, written as F, needs a country code other than 301. Rows converted above
                // arrive here with 304 and pass this check.
                if (dr["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    addType = "F";
                    if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", dr["EMP_NO"].ToString(), "6J");
                        bHasError = true;
                    }
                    else
                    {
                        if (dr["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                        {
                            ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", dr["EMP_NO"].ToString(), "6J");
                            bHasError = true;
                        }
                    }
                }
                // The log key joins EMP_NO and NATIONAL_CODE with a hyphen, so the message shows
                // which nationality has no IRAS_NAL_CODE.
                if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", dr["EMP_NO"].ToString().Trim() + "-" + dr["NATIONAL_CODE"].ToString().Trim(), "7");
                    bHasError = true;
                }
                // Only blank text is caught here; any non-blank gender value passes.
                if (dr["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", dr["EMP_NO"].ToString(), "8");
                    bHasError = true;
                }
                if (dr["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", dr["EMP_NO"].ToString(), "9");
                    bHasError = true;
                }
                if (string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", dr["EMP_NO"].ToString(), "11A");
                    bHasError = true;
                }
                if (string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", dr["EMP_NO"].ToString(), "11B");
                    bHasError = true;
                }
                // The two dates are compared only when both are present, and equal dates pass.
                // Convert.ToDateTime throws on text it cannot parse instead of logging it.
                if (!string.IsNullOrEmpty(dr["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(dr["TODATE"].ToString().Trim()))
                {
                    if (Convert.ToDateTime(dr["FROMDATE"]) > Convert.ToDateTime(dr["TODATE"]))
                    {
                        ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "11B");
                        bHasError = true;
                    }
                }
                // Employees without an income row skip the income checks below, and the record
                // writer skips them too.
                if (drInc.Length == 0) { continue; }
                // When EXEMPT_IND is set and IsExampTrue accepts it, the exempt income must be
                // non-zero. The first loop already turned a blank EXEMPT_INCOME into 0, so a blank
                // value arrives here as 0 and is caught by the zero test.
                if (drInc[0]["EXEMPT_IND"].ToString().Trim() != string.Empty && IsExampTrue(drInc[0]["EXEMPT_IND"].ToString().Trim()))
                {
                    if (!string.IsNullOrEmpty(drInc[0]["EXEMPT_INCOME"].ToString()))
                    {
                        if (Convert.ToDouble(drInc[0]["EXEMPT_INCOME"].ToString()) == 0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                            bHasError = true;
                        }
                    }
                    else
                    {
                        ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", dr["EMP_NO"].ToString(), "20");
                        bHasError = true;
                    }
                }
                // INCOME_TAX_TAX rules: P needs a non-blank INC_BORNE_ER, F or H need INC_BORNE_ER
                // blank or 0, H needs a non-blank INC_BORNE_EE, and F or P need INC_BORNE_EE blank
                // or 0. Example: H with INC_BORNE_ER 500 and a blank INC_BORNE_EE logs both item
                // 21 and item 22.
                if (drInc[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (drInc[0]["INC_BORNE_ER"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", dr["EMP_NO"].ToString(), "21");
                        bHasError = true;
                    }
                }
                if (drInc[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || drInc[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(drInc[0]["INC_BORNE_ER"].ToString().Trim()))
                    {
                        if (!(Convert.ToDouble(drInc[0]["INC_BORNE_ER"]) == 0))
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", dr["EMP_NO"].ToString(), "21");
                            bHasError = true;
                        }
                    }
                }
                if (drInc[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (drInc[0]["INC_BORNE_EE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", dr["EMP_NO"].ToString(), "22");
                        bHasError = true;
                    }
                }
                if (drInc[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || drInc[0]["INCOME_TAX_TAX"].ToString().Trim() == "P")
                {
                    if (!string.IsNullOrEmpty(drInc[0]["INC_BORNE_EE"].ToString().Trim()))
                    {
                        if (!(Convert.ToDouble(drInc[0]["INC_BORNE_EE"]) == 0))
                        {
                            ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", dr["EMP_NO"].ToString(), "22");
                            bHasError = true;
                        }
                    }
                }
            }

            // A column is scanned only when ColumnNameCheckingForUniCode returns a label, and that
            // label names the column in the message. Encoding.ASCII counts one byte per character,
            // while UTF-8 uses two or more bytes for a non-ASCII character, so the counts differ
            // whenever the text holds one. Example: 'José' is 4 ASCII bytes and 5 UTF-8 bytes, so
            // it is logged.
            foreach (DataRow dr in dtIR8EMAIN.Rows)
            {
                foreach (DataColumn col in dtIR8EMAIN.Columns)
                {
                    if (ColumnNameCheckingForUniCode(col.ColumnName) != string.Empty)
                    {
                        string textValue = dr[col].ToString().Trim();
                        if (textValue == string.Empty) { continue; }
                        int ascIILength = Encoding.ASCII.GetByteCount(textValue.ToString());
                        int unicodeLength = Encoding.UTF8.GetByteCount(textValue.ToString());
                        if (ascIILength != unicodeLength)
                        {
                            ErrorLog(ErrorModule.IR8A, "invalid character found in " + ColumnNameCheckingForUniCode(col.ColumnName) + " : [ " + textValue + " ]", dr["EMP_NO"].ToString(), "");
                            bHasError = true;
                        }
                    }
                }
            }

            // Errors from both employee loops are reported together before this return, and no
            // record text has been written yet.
            if (bHasError) { return false; }

            #region Record 1/ Record 2
            // The header batch indicator comes from the dropdown, with J written as A. The
            // zero-salary skip and column 382 use item.sBatchIndicator instead.
            string batchIndi = ddlBatchIndi.SelectedValue;
            if (batchIndi == "J") batchIndi = "A";
            foreach (DataRow dr in objTbl.Rows)                                     // Range 1 to 150
            {
                // Record type 0 is written once per header row. It puts the fixed text 08 at
                // columns 7-8 and IR8A at 261-270, and pads the rest to column 1200.
                sbH.Append(eSub.SpaceFill(1, 1, "0"));
                sbH.Append(eSub.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(7, 8, "08"));
                sbH.Append(eSub.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(222, 222, batchIndi));
                // The creation date is today's date as ToShortDateString formats it in the current
                // culture, converted by GetDateTimeString.
                sbH.Append(eSub.SpaceFill(223, 230, eSub.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sbH.Append(eSub.SpaceFill(231, 260, ""));
                sbH.Append(eSub.SpaceFill(261, 270, "IR8A"));
                sbH.Append(eSub.SpaceFill(271, 1200, ""));
                sbH.Append("\r\n");
            }

            // drInc is reused here to hold the income rows of the employee being written; only the
            // first of them is read.
            drInc = null;
            // One running total per summary column, written in declaration order from columns 8-19
            // through 140-151. Most totals add the same rounded value the detail line writes.
            // Exempt income and the two borne amounts are rounded for the total but written raw in
            // the detail line.
            decimal dec1_8 = 0, dec2_9 = 0, dec3_10 = 0, dec4_11 = 0, dec5_12 = 0, dec6_13 = 0, dec7_14 = 0, dec8_17 = 0, dec9_19 = 0, dec10_20 = 0, dec11_21 = 0, dec12_22 = 0;
            // Counts only detail lines actually written, so it excludes main rows with no income
            // row.
            int iEmpCount = 0;
            foreach (DataRow dr in dtIR8EMAIN.Rows)                                     // Range 2 to 150
            {
                drInc = dtIR8EINCOME.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                // Main rows with no income row are skipped here and not counted in the summary.
                if (drInc == null || drInc.Length == 0) { continue; }
                iEmpCount++;
                // A second round of defaults for columns read only by the writer. FUND1 and FUND2
                // get the text "0" and the others the number 0, so every Convert.ToDecimal below
                // has a value to parse.
                if (drInc[0]["FUND1"].ToString().Trim() == string.Empty) drInc[0]["FUND1"] = "0";
                if (drInc[0]["FUND2"].ToString().Trim() == string.Empty) drInc[0]["FUND2"] = "0";
                if (drInc[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty) drInc[0]["PROFIT_BEFORE_2003"] = 0;
                if (drInc[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty) drInc[0]["PROFIT_AFTER_2003"] = 0;
                if (drInc[0]["BONUS"].ToString().Trim() == string.Empty) drInc[0]["BONUS"] = 0;
                if (drInc[0]["DIRECTORFEE"].ToString().Trim() == string.Empty) drInc[0]["DIRECTORFEE"] = 0;
                if (drInc[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty) drInc[0]["LIFE_INSURANCE"] = 0;
                if (drInc[0]["VOLEMPEE"].ToString().Trim() == string.Empty) drInc[0]["VOLEMPEE"] = 0;
                if (drInc[0]["NSP"].ToString().Trim() == string.Empty) drInc[0]["NSP"] = 0;
                if (drInc[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty) drInc[0]["INC_BORNE_ER"] = 0;
                if (drInc[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty) drInc[0]["INC_BORNE_EE"] = 0;
                if (drInc[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty) drInc[0]["OTHER_CPFEE"] = 0;
                if (drInc[0]["OTHER_CPFER"].ToString().Trim() == string.Empty) drInc[0]["OTHER_CPFER"] = 0;
                if (drInc[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty) drInc[0]["OVERSEA_CONT_EE"] = 0;
                if (drInc[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty) drInc[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                if (drInc[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty) drInc[0]["EXEMPT_INCOME"] = 0;
                if (drInc[0]["PROFIT"].ToString().Trim() == string.Empty) drInc[0]["PROFIT"] = 0;
                if(drInc[0]["AG"].ToString().Trim() == string.Empty) drInc[0]["AG"] = 0;
                if (drInc[0]["ACCRUED_1"].ToString().Trim() == string.Empty) drInc[0]["ACCRUED_1"] = 0;


                // decTmp1_8 is the lump-sum group of gratuity, notice pay, ex gratia and others,
                // each passed through RoundNumber with 3. Example: if these come to 1000 and 500
                // with the rest 0, decTmp1_8 is 1500. That value sets column 385 to Y, is written
                // at 472-482, and is added into decTmp2_9.
                decimal decTmp1_8 = 0, decTmp2_9 = 0, decTmp3_9 = 0;

                decTmp1_8 = CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["GRATUITY_AMT"]), 3)
                      + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["NOTICEPAY_AMT"]), 3)
                      + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["EX_GRATIA_AMT"]), 3)
                      + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["OTHERS_AMT"]), 3);
                
                // decTmp2_9 adds commission, pension, transport, entertainment, other allowances,
                // decTmp1_8, ACCRUED_2, FUND_PAID_EMPLOYER, EREXCESSVOL, PROFIT and AG.
                // Compensation is not part of it; it is written on its own at 483-493. The sum is
                // then passed through RoundNumber with 0.
                decTmp2_9 = CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["COMMISSIONAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["PENSIONAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["TRANSAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["ENTERAMT"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["OTHERAMT"]), 3)
                            + decTmp1_8
                             + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["ACCRUED_2"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["FUND_PAID_EMPLOYER"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["EREXCESSVOL"]), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["PROFIT"].ToString() != string.Empty ? drInc[0]["PROFIT"].ToString().Trim() : "0"), 3)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["AG"].ToString() != string.Empty? drInc[0]["AG"].ToString().Trim() : "0"), 3);
                decTmp2_9 = CommonAdapter.RoundNumber(decTmp2_9, 0);
                // decTmp3_9 adds gross wage, bonus and director fee to decTmp2_9. Example: rounded
                // parts of 60000, 5000 and 0 with decTmp2_9 at 1500 give 66500. That figure is
                // written at 263-271 and added to dec1_8.
                decTmp3_9 = CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["GROSSWAGE"]), 0)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["BONUS"]), 0)
                            + CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["DIRECTORFEE"]), 0) + decTmp2_9;
                decTmp3_9 = CommonAdapter.RoundNumber(decTmp3_9, 0);
                // Decides the ID fallback and the column 383 default. A director with no NEW_IC
                // but a passport is flagged. A director with an S or T NEW_IC and IRAS_NAL_CODE
                // 301 is flagged only when the director fee is non-zero.
                bool isDirectorWithoutIc = false;
                if (dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                {
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        isDirectorWithoutIc = true;
                    }
                    else if (dr["NEW_IC"].ToString().Trim() != "" && dr["IRAS_NAL_CODE"].ToString().Trim() == "301"
                        && (dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "S" || dr["NEW_IC"].ToString().Trim().Substring(0, 1) == "T"))
                    {
                        if (Convert.ToDecimal(drInc[0]["DIRECTORFEE"]) != decimal.Zero)
                        {
                            isDirectorWithoutIc = true;
                        }
                    }
                    else if (dr["NEW_IC"].ToString().Trim() != "" || dr["NEW_IC"].ToString().Trim().StartsWith("S") || dr["NEW_IC"].ToString().Trim().StartsWith("T"))
                    {
                        if (dr["IRAS_NAL_CODE"].ToString().Trim() != "301")
                            isDirectorWithoutIc = true;
                    }
                }
                else
                {
                    // A non-director with any non-zero director fee is flagged as well.
                    if (Convert.ToDecimal(drInc[0]["DIRECTORFEE"]) != decimal.Zero)
                    {
                        isDirectorWithoutIc = true;
                    }
                }
                // Record type 1. sbEmpUnicodeError gathers the text fields of this line, without
                // column 2 or the amounts, for the non-ASCII test at the end of the loop.
                sbH.Append(eSub.SpaceFill(1, 1, "1"));
                sbEmpUnicodeError.Append(eSub.SpaceFill(1, 1, "1"));
                // A non-blank NEW_IC always wins, and its ID type comes from GetIDType.
                if (dr["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    sbH.Append(eSub.SpaceFill(2, 2, eSub.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    sbH.Append(eSub.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                }
                else
                {
                    // Without NEW_IC, a flagged employee uses the passport when GetIDType reports
                    // 6 for it. All other cases write type 4 with EMP_PASS_AC_NO.
                    if (isDirectorWithoutIc)
                    {
                        if (eSub.GetIDType(dr["PASSPORT_NO"].ToString().Trim()) == "6")
                        {
                            sbH.Append(eSub.SpaceFill(2, 2, "6"));
                            sbH.Append(eSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                            sbEmpUnicodeError.Append(eSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                        else
                        {
                            sbH.Append(eSub.SpaceFill(2, 2, "4"));
                            sbH.Append(eSub.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                            sbEmpUnicodeError.Append(eSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                        }
                       
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(2, 2, "4"));
                        sbH.Append(eSub.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                    }                    
                }
                // addType is set again from ADDRESSTYPE here. Any value other than 1, 6, 2 or
                // blank keeps the addType left from earlier code, which may come from a previous
                // employee.
                string addressType = dr["ADDRESSTYPE"].ToString().Trim();
                if (addressType == "1") addType = "L";
                if (addressType == "6") addType = "C";
                if (addressType == "2") addType = "F";
                if (addressType == string.Empty) addType = "N";
                sbH.Append(eSub.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                sbEmpUnicodeError.Append(eSub.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                // For L, C and F the address fields together fill columns 96 to 247 without a gap.
                sbH.Append(eSub.SpaceFill(95, 95, addType));
                if (addType == "L")                                                         // Address Type(L) Only
                {
                    sbH.Append(eSub.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                    sbH.Append(eSub.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                    sbH.Append(eSub.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                    sbH.Append(eSub.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                    sbH.Append(eSub.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                    sbH.Append(eSub.SpaceFill(152, 247, ""));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(96, 105, dr["BLOCKNO"].ToString().Trim()));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(106, 137, dr["STREETNAME"].ToString().Trim()));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(138, 140, dr["LEVEL"].ToString().Trim()));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(141, 145, dr["UNIT"].ToString().Trim()));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(146, 151, dr["POSTAL"].ToString().Trim()));
                }
                else if (addType == "C" || addType == "F")                                  // Address Type(C,F) Only
                {
                    sbH.Append(eSub.SpaceFill(96, 151, ""));
                    // ADDRESS3 gets the country appended unless it is blank or already equal to
                    // the country, ignoring case. Example: ADDRESS3 'West Block' with country
                    // 'Utopia' becomes 'West Block,Utopia'. The result is written back into the
                    // row.
                    if (dr["ADDRESS3"].ToString().Trim() == string.Empty)
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else if (dr["ADDRESS3"].ToString().Trim().ToUpper() == dr["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                        dr["ADDRESS3"] = dr["ADDRESS_COUNTRY"].ToString().Trim();
                    else
                        dr["ADDRESS3"] = dr["ADDRESS3"].ToString().Trim() + "," + dr["ADDRESS_COUNTRY"].ToString().Trim();
                    // The three lines are joined with no separator and then wrapped at width 30.
                    // The code expects the pieces of WordWrap's result to be separated by '$'.
                    string tmpAdd = (dr["ADDRESS1"].ToString().Trim() + dr["ADDRESS2"].ToString().Trim() + dr["ADDRESS3"].ToString().Trim());
                    string splitAdd = Lorrerex.eSolution.ePayroll.Adapters.IRAS_eSubmission.WordWrap(tmpAdd, 30);
                    String[] arrAdr = splitAdd.Split('$');
                    // Only the first three wrapped pieces are used and any further text is
                    // dropped. Missing pieces are filled with blanks so that the following columns
                    // keep their positions.
                    if (arrAdr.Length >= 3)
                    {
                        sbH.Append(eSub.SpaceFill(152, 181, arrAdr[0].ToString()));
                        sbH.Append(eSub.SpaceFill(182, 211, arrAdr[1].ToString()));
                        sbH.Append(eSub.SpaceFill(212, 241, arrAdr[2].ToString().Trim()));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(152, 181, arrAdr[0].ToString()));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(182, 211, arrAdr[1].ToString()));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(212, 241, arrAdr[2].ToString().Trim()));
                    }
                    else if (arrAdr.Length == 2)
                    {
                        sbH.Append(eSub.SpaceFill(152, 181, arrAdr[0].ToString()));
                        sbH.Append(eSub.SpaceFill(182, 211, arrAdr[1].ToString()));
                        sbH.Append(eSub.SpaceFill(212, 241, ""));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(152, 181, arrAdr[0].ToString()));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(182, 211, arrAdr[1].ToString()));
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(152, 181, arrAdr[0].ToString()));
                        sbH.Append(eSub.SpaceFill(182, 211, ""));
                        sbH.Append(eSub.SpaceFill(212, 241, ""));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(152, 181, arrAdr[0].ToString()));
                    }
                    // Foreign addresses leave the postal field blank, and only C writes POSTAL
                    // here.
                    if (addType == "F")
                        sbH.Append(eSub.SpaceFill(242, 247, ""));
                    else
                    {
                        sbH.Append(eSub.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                        sbEmpUnicodeError.Append(eSub.SpaceFill(242, 247, dr["POSTAL"].ToString().Trim()));
                    }
                }
                // The country code is written only for F; L and C get blanks in columns 248-250.
                if (addType == "F")                                                          // Address Type (F)
                {
                    sbH.Append(eSub.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    sbEmpUnicodeError.Append(eSub.SpaceFill(248, 250, dr["IRAS_COUNTRY_CODE"].ToString().Trim()));
                }
                else
                    sbH.Append(eSub.SpaceFill(248, 250, ""));

                sbH.Append(eSub.SpaceFill(251, 253, dr["IRAS_NAL_CODE"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(254, 254, dr["GENDER"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(255, 262, eSub.GetDateTimeString(dr["DOB"].ToString().Trim())));
                // decTmp3_9 is already rounded to 0 above, and it is passed through RoundNumber
                // once more before being written.
                sbH.Append(eSub.ZeroFill(263, 271, CommonAdapter.RoundNumber(decTmp3_9, 0).ToString(), true, bNeg));
                sbH.Append(eSub.SpaceFill(272, 279, eSub.GetDateTimeString(dr["FROMDATE"].ToString().Trim())));
                sbH.Append(eSub.SpaceFill(280, 287, eSub.GetDateTimeString(dr["TODATE"].ToString().Trim())));
                // FUND2 is written before FUND1, each passed through RoundNumber with 1. The same
                // rounded values are added to dec12_22 and dec9_19.
                sbH.Append(eSub.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["FUND2"]), 1).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["FUND1"]), 1).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["EECONTRIBUTE"].ToString().Trim()), 0).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["LIPD"]), 0).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["GROSSWAGE"]), 0).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["BONUS"]), 0).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["DIRECTORFEE"]), 0).ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(337, 345, CommonAdapter.RoundNumber(decTmp2_9, 0).ToString().ToString(), true, bNeg));
                sbH.Append(eSub.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), true, bNeg));
                // Exempt income and the two borne amounts are written from the row text without
                // rounding; the defaults above guarantee they are at least 0.
                sbH.Append(eSub.ZeroFill(355, 363, drInc[0]["EXEMPT_INCOME"].ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(364, 372, drInc[0]["INC_BORNE_ER"].ToString().Trim(), true, bNeg));
                sbH.Append(eSub.ZeroFill(373, 381, drInc[0]["INC_BORNE_EE"].ToString().Trim(), true, bNeg));

                // Column 382 is Y for a non-zero AG. Otherwise it is N when item.sBatchIndicator
                // is A and blank for any other batch. AG was defaulted to 0 above, so the
                // conversion always sees a value.
                if (drInc[0]["AG"] != null)
                {                   
                   if(Convert.ToDecimal(drInc[0]["AG"]) != decimal.Zero)
                   {
                        sbH.Append(eSub.SpaceFill(382, 382, "Y"));
                   }
                   else
                   {
                        if (item.sBatchIndicator == "A")
                        {
                            sbH.Append(eSub.SpaceFill(382, 382, "N"));
                        }
                        else
                        {
                            sbH.Append(eSub.SpaceFill(382, 382, ""));
                        }
                   }
                }
                else
                {
                    if (item.sBatchIndicator == "A")
                    {
                        sbH.Append(eSub.SpaceFill(382, 382, "N"));
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(382, 382, ""));
                    }
                }
                // For flagged employees a blank S45 is written as N. For all others an N is
                // written as blank, and any other value is copied as it is.
                string tmpStr = drInc[0]["S45"].ToString().Trim();
                if (isDirectorWithoutIc)
                    sbH.Append(eSub.SpaceFill(383, 383, tmpStr == "" ? "N" : tmpStr));
                else
                    sbH.Append(eSub.SpaceFill(383, 383, tmpStr == "N" ? "" : tmpStr));
                // An INCOME_TAX_TAX of N is written as blank; P, F, H or anything else is copied.
                tmpStr = drInc[0]["INCOME_TAX_TAX"].ToString().Trim();

                if (tmpStr == "N")
                    sbH.Append(eSub.SpaceFill(384, 384, ""));
                else
                    sbH.Append(eSub.SpaceFill(384, 384, tmpStr));
                if (decTmp1_8 != decimal.Zero)
                    sbH.Append(eSub.SpaceFill(385, 385, "Y"));
                else
                    sbH.Append(eSub.SpaceFill(385, 385, ""));
                // Column 386 is Y only for RETRENCH_APPROVED Y. Column 387 copies Y or N and is
                // blank for anything else. Example: Y gives Y, Y and a date at 388-395; N gives
                // blank, N and no date; X gives both blank.
                tmpStr = "";
                if (drInc[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                {
                    if (drInc[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                        tmpStr = "Y";
                }
                sbH.Append(eSub.SpaceFill(386, 386, tmpStr));
                if (drInc[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                {
                    if (drInc[0]["RETRENCH_APPROVED"].ToString().Trim() != "N" && drInc[0]["RETRENCH_APPROVED"].ToString().Trim() != "Y")
                    {
                        sbH.Append(eSub.SpaceFill(387, 387, ""));
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(387, 387, drInc[0]["RETRENCH_APPROVED"].ToString().Trim()));
                    }
                }
                else if (tmpStr == "Y") { sbH.Append(eSub.SpaceFill(387, 387, "Y")); }
                else { sbH.Append(eSub.SpaceFill(387, 387, "")); }
                if (drInc[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                {
                    sbH.Append(eSub.SpaceFill(388, 395, eSub.GetDateTimeString(drInc[0]["RETRENCH_APPR_DATE"].ToString())));
                }
                else
                {
                    sbH.Append(eSub.SpaceFill(388, 395, ""));
                }
                // tmpStr becomes Y when the employee has a termination date in item.sYear and a
                // hire date before the cutoff in the code. It is not changed again until after the
                // occupation field, where it forces both the hire and the cessation dates to be
                // written.
                tmpStr = "";
                if (dr["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    // HIRED_DATE goes through Extensions.ToDateTime and is formatted as yyyy-MM-dd
                    // before being parsed again, so only its date part is compared.
                    if (Convert.ToDateTime(Lorrerex.eSolution.Class.Extensions.ToDateTime(dr["HIRED_DATE"]).ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01") && Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                    {
                        tmpStr = "Y";
                    }
                }
                sbH.Append(eSub.SpaceFill(396, 396, tmpStr));
                // Column 397 is Y when either EREXCESSVOL or VOLEMPEE is non-zero.
                if (Convert.ToDouble(drInc[0]["EREXCESSVOL"]) != 0)
                {
                    sbH.Append(eSub.SpaceFill(397, 397, "Y"));
                }
                else if (Convert.ToDouble(drInc[0]["VOLEMPEE"]) != 0)
                {
                    sbH.Append(eSub.SpaceFill(397, 397, "Y"));
                }
                else
                {
                    sbH.Append(eSub.SpaceFill(397, 397, ""));
                }
                sbH.Append(eSub.SpaceFill(398, 398, drInc[0]["EXEMPT_IND"].ToString().Trim() == string.Empty ? "" : drInc[0]["EXEMPT_IND"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(399, 399, ""));
                // From here the money columns use the ZeroFill overload with an extra argument of
                // 2, after passing each amount through RoundNumber with 3.
                sbH.Append(eSub.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, true, bNeg));
                // The commission period and payment type are filled only for a non-zero
                // commission; otherwise columns 411-427 are blank.
                if (Convert.ToDouble(drInc[0]["COMMISSIONAMT"]) != 0)
                {
                    sbH.Append(eSub.SpaceFill(411, 418, eSub.GetDateTimeString(dr["COMMISSION_FROM"].ToString().Trim(), false)));
                    sbH.Append(eSub.SpaceFill(419, 426, eSub.GetDateTimeString(dr["COMMISSION_TO"].ToString().Trim(), true)));
                    sbH.Append(eSub.SpaceFill(427, 427, dr["COMM_PAYMENT"].ToString().Trim()));
                }
                else
                {
                    sbH.Append(eSub.SpaceFill(411, 418, ""));
                    sbH.Append(eSub.SpaceFill(419, 426, ""));
                    sbH.Append(eSub.SpaceFill(427, 427, ""));
                }
                sbH.Append(eSub.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["PENSIONAMT"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["TRANSAMT"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["ENTERAMT"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["OTHERAMT"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(472, 482, CommonAdapter.RoundNumber(decTmp1_8, 3).ToString().Trim(), 2, true, bNeg));
                // Compensation is written only when RETRENCH_APPROVED is Y, and is passed through
                // RoundNumber with 0 rather than 3.
                if (drInc[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                {
                    sbH.Append(eSub.ZeroFill(483, 493, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["COMPENSATION_AMT"]), 0).ToString(), 2, true, bNeg));
                }
                else
                {
                    sbH.Append(eSub.ZeroFill(483, 493, "", true, bNeg));
                }
                sbH.Append(eSub.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["ACCRUED_1"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["ACCRUED_2"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(527, 537, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["EREXCESSVOL"]), 3).ToString(), 2, true, bNeg));
                sbH.Append(eSub.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["PROFIT"]), 3).ToString(), 2, true, bNeg));
                // A non-zero AG is written from its raw text, and a zero AG is written as an empty
                // ZeroFill value.
                if (Convert.ToDecimal(drInc[0]["AG"]) != decimal.Zero)
                {
                    sbH.Append(eSub.ZeroFill(549, 559, drInc[0]["AG"].ToString().Trim(), 2, true, bNeg));
                }
                else
                {
                    sbH.Append(eSub.ZeroFill(549, 559, "", true, bNeg));
                }
                sbH.Append(eSub.ZeroFill(560, 566, "0", true, bNeg));
                sbH.Append(eSub.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));
                sbEmpUnicodeError.Append(eSub.SpaceFill(567, 596, dr["OCCUPATION"].ToString().Trim()));
                // The hire date is written when tmpStr is Y or when the hire year equals
                // item.sYear. In the second test HIRED_DATE must convert with Convert.ToDateTime,
                // or the call throws.
                if (tmpStr == "Y")
                {
                    sbH.Append(eSub.SpaceFill(597, 604, eSub.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                }
                else if (Convert.ToDateTime(dr["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                {
                    sbH.Append(eSub.SpaceFill(597, 604, eSub.GetDateTimeString(dr["HIRED_DATE"].ToString().Trim())));
                }
                else
                {
                    sbH.Append(eSub.SpaceFill(597, 604, ""));
                }
                // The cessation date follows the same pattern: it is forced by tmpStr, or written
                // when the termination year equals item.sYear.
                if (tmpStr == "Y")
                {
                    sbH.Append(eSub.SpaceFill(605, 612, eSub.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                }
                else
                {
                    if (!string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()))
                    {
                        if (Convert.ToDateTime(dr["TERMINATION_DATE"]).Year == Convert.ToInt16(item.sYear))
                        {
                            sbH.Append(eSub.SpaceFill(605, 612, eSub.GetDateTimeString(dr["TERMINATION_DATE"].ToString().Trim())));
                        }
                        else
                        {
                            sbH.Append(eSub.SpaceFill(605, 612, ""));
                        }
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(605, 612, ""));
                    }
                }
                // For a non-zero bonus, a blank approval date or one with year 1900 or earlier is
                // written as 31 December of item.sYear. A year of 9999 clears BONUS_APPROVAL in
                // the row to DBNull and leaves the field blank. Any other date is written as
                // stored.
                if (Convert.ToDouble(drInc[0]["BONUS"]) == 0)
                {
                    sbH.Append(eSub.SpaceFill(613, 620, ""));
                }
                else
                {
                    if (drInc[0]["BONUS_APPROVAL"].ToString() == string.Empty || Convert.ToDateTime(drInc[0]["BONUS_APPROVAL"]).Year <= 1900)
                    {
                        sbH.Append(eSub.SpaceFill(613, 620, eSub.GetDateTimeString(Convert.ToDateTime(Convert.ToInt16(item.sYear).ToString() + "-12-31").ToShortDateString())));

                    }
                    else if (drInc[0]["BONUS_APPROVAL"].ToString() != string.Empty && Convert.ToDateTime(drInc[0]["BONUS_APPROVAL"]).Year == 9999)
                    {
                        drInc[0]["BONUS_APPROVAL"] = DBNull.Value;
                        sbH.Append(eSub.SpaceFill(613, 620, ""));
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(613, 620, eSub.GetDateTimeString(drInc[0]["BONUS_APPROVAL"].ToString().Trim())));
                    }
                }
                // The director-fee approval date is written only for a non-zero director fee.
                if (Convert.ToDouble(drInc[0]["DIRECTORFEE"]) == 0)
                {
                    sbH.Append(eSub.SpaceFill(621, 628, ""));
                }
                else
                {
                    sbH.Append(eSub.SpaceFill(621, 628, eSub.GetDateTimeString(drInc[0]["DIRECTOR_APPROVAL"].ToString().Trim())));
                }
                sbH.Append(eSub.SpaceFill(629, 688, drInc[0]["FUND_DESC"].ToString().Trim()));
                // The fund name is written only when the employee contribution is non-zero. It is
                // the fixed name when the dropdown value is 0 and the selected item's text
                // otherwise.
                if (Convert.ToDecimal(drInc[0]["EECONTRIBUTE"]) != decimal.Zero)
                {
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        sbH.Append(eSub.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                    }
                    else
                    {
                        sbH.Append(eSub.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                    }
                    
                }
                else
                {
                    sbH.Append(eSub.SpaceFill(689, 748, ""));
                }
                sbH.Append(eSub.SpaceFill(749, 749, dr["BANK_ID"].ToString().Trim()));
                sbH.Append(eSub.SpaceFill(750, 1200, ""));
                sbH.Append("\r\n");

                dec1_8 += CommonAdapter.RoundNumber(decTmp3_9, 0);          // Field 9 IR8A
                dec2_9 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["GROSSWAGE"]), 0);           // Field 11 IR8A
                dec3_10 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["BONUS"]), 0);              // Field 12 IR8A
                dec4_11 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["DIRECTORFEE"]), 0);        // Field 13 IR8A
                dec5_12 += CommonAdapter.RoundNumber(decTmp2_9, 0);         // Field 15 IR8A
                dec6_13 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["EXEMPT_INCOME"]), 0);      // Field 22 - Exempt Income
                dec7_14 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["INC_BORNE_ER"]), 0);       // Field 24 - Borne by Employer
                dec8_17 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["INC_BORNE_EE"]), 0);       // Field 25 - Borne by Employee
                dec9_19 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["FUND1"]), 1);              // Field 27
                dec10_20 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["EECONTRIBUTE"]), 0);      // Field 28
                dec11_21 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["LIPD"]), 0);              // Field 29
                dec12_22 += CommonAdapter.RoundNumber(Convert.ToDecimal(drInc[0]["FUND2"]), 1);             // Field 30 - only for 2019

                // The per-employee non-ASCII test does not fail the run. It lists the employee by
                // EMP_NO and name and sets bUnicode so the listing is queued at the end.
                int ascIILength = Encoding.ASCII.GetByteCount(sbEmpUnicodeError.ToString());
                int unicodeLength = Encoding.UTF8.GetByteCount(sbEmpUnicodeError.ToString());
                if (ascIILength != unicodeLength)
                {
                    bUnicode = true;
                    sbUnicode.Append(eSub.SpaceFill(0, 10, iZeroCount.ToString()));
                    sbUnicode.Append(eSub.SpaceFill(15, 30, dr["EMP_NO"].ToString().Trim()));
                    sbUnicode.Append(eSub.SpaceFill(35, 100, dr["EMP_NAME"].ToString().Trim()));
                    sbUnicode.Append("\r\n");
                }
                ascIILength = 0; unicodeLength = 0;
                // Reset for each employee, so every test covers only that employee's own fields.
                sbEmpUnicodeError = new StringBuilder();
            }

            #endregion Record 1/ Record 2

            #region Record 3

            // Summary record type "2". The count is the number of detail records written above.
            // Each total is written as Int64 in 12 columns.
            sbH.Append(eSub.SpaceFill(1, 1, "2"));
            sbH.Append(eSub.SpaceFill(2, 7, iEmpCount.ToString()));
            // Convert.ToInt64 rounds a decimal to the nearest whole number, with halves going to
            // the even neighbour. Example: a FUND1 total of 1234.5 is written as 1234.
            sbH.Append(eSub.ZeroFill(8, 19, Convert.ToInt64(dec1_8).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(20, 31, Convert.ToInt64(dec2_9).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(32, 43, Convert.ToInt64(dec3_10).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(44, 55, Convert.ToInt64(dec4_11).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(56, 67, Convert.ToInt64(dec5_12).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(68, 79, Convert.ToInt64(dec6_13).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(80, 91, Convert.ToInt64(dec7_14).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(92, 103, Convert.ToInt64(dec8_17).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(104, 115, Convert.ToInt64(dec9_19).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(116, 127, Convert.ToInt64(dec10_20).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(128, 139, Convert.ToInt64(dec11_21).ToString(), true, bNeg));
            sbH.Append(eSub.ZeroFill(140, 151, Convert.ToInt64(dec12_22).ToString(), true, bNeg));
            sbH.Append(eSub.SpaceFill(152, 1200, ""));
            sbH.Append("\r\n");
            #endregion Record 3

            // Text is queued only while the main table still has rows after the zero-salary
            // deletions.
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // Every sbList.Add is followed by a fileNameLsit.Add, so each text and its file
                // name share an index.
                sbList.Add(sbH);
                fileNameLsit.Add(txtIR8A.Text);
                // The zero-salary listing is closed with its total and queued only when at least
                // one zero-salary row was counted and the checkbox is ticked.
                if (iZeroCount > 0 && chkGeneratePayZero.Checked)
                {
                    sbUnicodeText.Append("----------------------------------------------------------------------");
                    sbUnicodeText.Append("\r\n");
                    sbUnicodeText.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());
                    sbList.Add(sbUnicodeText);
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                }
                if (bUnicode)
                {
                    sbUnicode.Append("----------------------------------------------------------------------");
                    sbList.Add(sbUnicode);
                    fileNameLsit.Add("UnicodeCharacterFound.txt");
                }
            }
            else
            {
                // With no employees left, the built text is emptied and nothing from this method
                // is queued.
                sbH.Clear();
            }

            // This counts the remaining main rows, including rows with no income row, so it can be
            // larger than the employee count written in the summary record.
            Session["total_ir8a"] = dtMain.Rows.Count.ToString();



            return true;
        }
        #endregion 获取IR8A-2015
        #endregion 抽出来的函数
    }
}
