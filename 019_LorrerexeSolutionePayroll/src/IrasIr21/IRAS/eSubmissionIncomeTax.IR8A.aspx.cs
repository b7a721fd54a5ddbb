/*
 * Builds the fixed-width IR8A eSubmission text for year 2015 from tables already loaded into
 * DbConn.dbDataSet. It first validates the employer header rows, then removes employees whose
 * income sums to zero, then validates each remaining employee's personal, address and tax fields.
 * Every failed check is logged through ErrorLog and the method returns false at one of two
 * checkpoints, so nothing is produced while any error stands. On success it writes a header record
 * ("0"), one detail record ("1") per employee that has an income row, and a trailer ("2") holding
 * the record count and column totals. It then adds the result, plus optional zero-salary and
 * non-ASCII reports, to the page's sbList and fileNameLsit and stores a count in Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Text;
using CrystalDecisions.Shared;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.eSolution;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using es.Payroll.Websvc.Ir21Directory;
using RestSharp;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : Core.EPayrollBasePage
    {
        #region Year 2015 -> eSubmission

        /// <summary>
        /// Returns false when any header or employee check fails, after logging every failure.
        /// Returns true otherwise, including when no employees remain after zero-income removal; in
        /// that case no IR8A text is queued. It reads the tables dt_IR8E_MAIN, dt_IR8E_INCOME and
        /// dtAppendix from DbConn.dbDataSet by name. It also updates the page fields iZeroCount,
        /// sbList and fileNameLsit.
        /// </summary>
        private bool GetIR8A2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // iRAS_REPORT is used only to read the employer header. iRAS_eSubmission supplies the
            // formatting and validation helpers (SpaceFill, ZeroFill, GetDateTimeString,
            // GetIDType, ValidateNRIC, ValidateWp) used for every record below.
            IRAS_REPORT iRAS_REPORT = new IRAS_REPORT();
            IRAS_eSubmission iRAS_eSubmission = new IRAS_eSubmission();
            // flag collects failures instead of returning at the first one, so a single run logs
            // all problems for all rows. The method only stops at the two checkpoints that test
            // it.
            bool flag = false;
            // isNegative is read once from the caller's selection and passed unchanged to every
            // ZeroFill call. Every amount field in the file therefore gets the same sign handling.
            bool isNegative = item.IsNegative;
            DataTable dt_eSubmissionHeader = new DataTable();
            // Fills dt_eSubmissionHeader for the selection in item. On failure, the message from
            // DbConn is shown on the page and the connection is closed.
            bResult = iRAS_REPORT.GeteSubmissionHeader(ref DbConn, showErrMsg: false, item, ref dt_eSubmissionHeader);
            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
            }

            // stringBuilder accumulates the whole submission: header, details and trailer.
            // stringBuilder2 receives only the free-text fields of one employee (ID, name,
            // address, occupation). It exists so those fields can be tested for non-ASCII
            // characters, and it is replaced after each employee.
            StringBuilder stringBuilder = new StringBuilder();
            StringBuilder stringBuilder2 = new StringBuilder();
            foreach (DataRow item2 in dt_eSubmissionHeader.Rows)
            {
                // Only the codes 1, 4, 5, 6 and 9 are accepted, compared after trimming. A blank
                // value fails too. The last ErrorLog argument is the item reference shown with the
                // message, and header checks use HEADER as the key where employee checks use
                // EMP_NO.
                if (item2["COMPANY_TYPE"].ToString().Trim() != "1" && item2["COMPANY_TYPE"].ToString().Trim() != "4" && item2["COMPANY_TYPE"].ToString().Trim() != "5" && item2["COMPANY_TYPE"].ToString().Trim() != "6" && item2["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    flag = true;
                }
                // Only an upper bound is tested here. If the current year is 2015, a YEAR of 2016
                // passes and 2017 is logged. Convert.ToInt16 throws on a blank or non-numeric
                // YEAR.
                if (Convert.ToInt16(item2["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    flag = true;
                }
                if (item2["PAYER_ID"].ToString().Trim() != "7" && item2["PAYER_ID"].ToString().Trim() != "8" && item2["PAYER_ID"].ToString().Trim() != "A" && item2["PAYER_ID"].ToString().Trim() != "I" && item2["PAYER_ID"].ToString().Trim() != "G" && item2["PAYER_ID"].ToString().Trim() != "U" && item2["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    flag = true;
                }
                if (item2["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    flag = true;
                }
                // The || short-circuits, so Substring(0, 1) runs only when the trimmed name is
                // non-empty and at least one character exists. The second test then catches a name
                // that starts with a space.
                if (item2["AUTHORISED_PERSON"].ToString().Trim() == "" || item2["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    flag = true;
                }
                // The same blank and leading-space rule as the authorised person is applied to the
                // employer name.
                if (item2["COMPANYNAME"].ToString().Trim() == "" || item2["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    flag = true;
                }
                // Fails only when both the phone number and the email address are blank. Either
                // one alone is enough.
                if (item2["PHONENUMBER"].ToString().Trim() == string.Empty && item2["EMAIL_ADDR"].ToString().Trim() == string.Empty)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank if email address is blank, and vice versa.", "HEADER", "9/10");
                    flag = true;
                }
            }

            // First checkpoint: header errors stop the run before any employee data is read or
            // changed.
            if (flag)
            {
                return false;
            }

            // dataTable holds the employees' personal and address columns. dataTable2 holds their
            // income columns, and the two are matched on EMP_NO.
            DataTable dataTable = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            DataTable dataTable2 = DbConn.dbDataSet.Tables["dt_IR8E_INCOME"];
            StringBuilder stringBuilder3 = new StringBuilder();
            StringBuilder stringBuilder4 = new StringBuilder();
            // Set when any employee's text fields contain a character outside ASCII. When set, the
            // UnicodeCharacterFound.txt report is queued at the end.
            bool IsUnicodeFound = false;
            // The zero-salary report gets its column heading only when the checkbox is ticked.
            // Rows are appended further down either way, but the report is queued only when the
            // box is ticked.
            if (chkGeneratePayZero.Checked)
            {
                stringBuilder3.Append(iRAS_eSubmission.SpaceFill(0, 10, "SRNO"));
                stringBuilder3.Append(iRAS_eSubmission.SpaceFill(15, 30, "EMP NO"));
                stringBuilder3.Append(iRAS_eSubmission.SpaceFill(35, 100, "EMP NAME"));
                stringBuilder3.Append("\r\n");
                stringBuilder3.Append("----------------------------------------------------------------------\r\n\r\n");
            }

            // The non-ASCII report heading is always written. The report itself is queued only if
            // IsUnicodeFound becomes true.
            stringBuilder4.Append(iRAS_eSubmission.SpaceFill(0, 10, "SRNO"));
            stringBuilder4.Append(iRAS_eSubmission.SpaceFill(15, 30, "EMP NO"));
            stringBuilder4.Append(iRAS_eSubmission.SpaceFill(35, 200, "EMP NAME"));
            stringBuilder4.Append("\r\n");
            stringBuilder4.Append("----------------------------------------------------------------------\r\n\r\n");
            // dataTable3 is fetched by the same table name as dataTable, so both variables refer
            // to one DataTable. Removing rows through dataTable3 also removes them from the
            // validation and output loops that iterate dataTable.
            DataTable dataTable3 = DbConn.dbDataSet.Tables["dt_IR8E_MAIN"];
            List<DataRow> list = new List<DataRow>();
            // Employees listed in dtAppendix are skipped by the zero-income scan. They are neither
            // normalised nor removed there, even when all their amounts are zero.
            DataTable dtAppendix = DbConn.dbDataSet.Tables["dtAppendix"];
            // For each income row, blank amounts are replaced with 0 and the row is written back.
            // The amounts are then summed to detect employees with no income at all.
            foreach (DataRow item3 in dataTable2.Rows)
            {
                if (dtAppendix != null && dtAppendix.Rows.Count > 0)
                {
                    DataRow[] appendixRows = dtAppendix.Select("EMP_NO='" + item3["EMP_NO"].ToString().Trim() + "'");
                    if (appendixRows != null && appendixRows.Length != 0)
                    {
                        continue;
                    }
                }

                if (item3["AG"].ToString() == string.Empty)
                {
                    item3["AG"] = 0;
                }
                if (item3["GRATUITY_AMT"].ToString() == string.Empty)
                {
                    item3["GRATUITY_AMT"] = 0;
                }
                if (item3["COMPENSATION_AMT"].ToString() == string.Empty)
                {
                    item3["COMPENSATION_AMT"] = 0;
                }
                if (item3["NOTICEPAY_AMT"].ToString() == string.Empty)
                {
                    item3["NOTICEPAY_AMT"] = 0;
                }
                if (item3["EX_GRATIA_AMT"].ToString() == string.Empty)
                {
                    item3["EX_GRATIA_AMT"] = 0;
                }
                if (item3["OTHERS_AMT"].ToString() == string.Empty)
                {
                    item3["OTHERS_AMT"] = 0;
                }
                if (item3["COMMISSIONAMT"].ToString() == string.Empty)
                {
                    item3["COMMISSIONAMT"] = 0;
                }
                if (item3["EREXCESSVOL"].ToString() == string.Empty)
                {
                    item3["EREXCESSVOL"] = 0;
                }
                if (item3["PENSIONAMT"].ToString() == string.Empty)
                {
                    item3["PENSIONAMT"] = 0;
                }
                if (item3["TRANSAMT"].ToString() == string.Empty)
                {
                    item3["TRANSAMT"] = 0;
                }
                if (item3["ENTERAMT"].ToString() == string.Empty)
                {
                    item3["ENTERAMT"] = 0;
                }
                if (item3["OTHERAMT"].ToString() == string.Empty)
                {
                    item3["OTHERAMT"] = 0;
                }
                if (item3["ACCRUED_2"].ToString() == string.Empty)
                {
                    item3["ACCRUED_2"] = 0;
                }
                if (item3["FUND_PAID_EMPLOYER"].ToString() == string.Empty)
                {
                    item3["FUND_PAID_EMPLOYER"] = 0;
                }

                if (item3["AG"].ToString() == string.Empty)
                {
                    item3["AG"] = 0;
                }

                if (item3["GROSSWAGE"].ToString() == string.Empty)
                {
                    item3["GROSSWAGE"] = 0;
                }
                if (item3["BONUS"].ToString() == string.Empty)
                {
                    item3["BONUS"] = 0;
                }
                if (item3["DIRECTORFEE"].ToString() == string.Empty)
                {
                    item3["DIRECTORFEE"] = 0;
                }
                if (item3["PROFIT"].ToString() == string.Empty)
                {
                    item3["PROFIT"] = 0;
                }
                if (item3["FUND1"].ToString() == string.Empty)
                {
                    item3["FUND1"] = 0;
                }
                if (item3["FUND2"].ToString() == string.Empty)
                {
                    item3["FUND2"] = 0;
                }
                if (item3["LIPD"] == null || item3["LIPD"].ToString() == string.Empty)
                {
                    item3["LIPD"] = 0;
                }
                if (item3["EECONTRIBUTE"] == null || item3["EECONTRIBUTE"].ToString() == string.Empty)
                {
                    item3["EECONTRIBUTE"] = 0;
                }
                if (item3["EXEMPT_INCOME"].ToString() == string.Empty)
                {
                    item3["EXEMPT_INCOME"] = 0;
                }

                // Adds 23 amount columns and compares the total to exactly 0.0. A row with
                // GROSSWAGE 100 and BONUS -100 also totals zero and is treated as a zero-income
                // employee.
                if (Convert.ToDouble(item3["GRATUITY_AMT"]) + Convert.ToDouble(item3["COMPENSATION_AMT"]) + Convert.ToDouble(item3["NOTICEPAY_AMT"]) + Convert.ToDouble(item3["EX_GRATIA_AMT"]) + Convert.ToDouble(item3["OTHERS_AMT"]) + Convert.ToDouble(item3["COMMISSIONAMT"]) + Convert.ToDouble(item3["EREXCESSVOL"]) + Convert.ToDouble(item3["PENSIONAMT"]) + Convert.ToDouble(item3["TRANSAMT"]) + Convert.ToDouble(item3["ENTERAMT"]) + Convert.ToDouble(item3["OTHERAMT"]) + Convert.ToDouble(item3["ACCRUED_2"]) + Convert.ToDouble(item3["FUND_PAID_EMPLOYER"]) + Convert.ToDouble(item3["AG"]) + Convert.ToDouble(item3["GROSSWAGE"]) + Convert.ToDouble(item3["BONUS"]) + Convert.ToDouble(item3["PROFIT"]) + Convert.ToDouble(item3["EXEMPT_INCOME"]) + Convert.ToDouble(item3["DIRECTORFEE"]) + Convert.ToDouble(item3["LIPD"]) + Convert.ToDouble(item3["EECONTRIBUTE"]) + Convert.ToDouble(item3["FUND1"]) + Convert.ToDouble(item3["FUND2"]) == 0.0)
                {
                    // iZeroCount is a page field. It is incremented for every zero-income row,
                    // even one with no matching employee row, and it doubles as the serial number
                    // in the zero-salary report.
                    iZeroCount++;
                    // The matching employee rows are written to the zero-salary report. They are
                    // collected in list and removed only after the scan ends. Once removed, they
                    // get no validation and no detail record.
                    DataRow[] array = dataTable3.Select("EMP_NO='" + item3["EMP_NO"].ToString().Trim() + "'");
                    if (array.Length != 0)
                    {
                        stringBuilder3.Append(iRAS_eSubmission.SpaceFill(0, 10, iZeroCount.ToString()));
                        stringBuilder3.Append(iRAS_eSubmission.SpaceFill(15, 30, item3["EMP_NO"].ToString().Trim()));
                        stringBuilder3.Append(iRAS_eSubmission.SpaceFill(35, 100, item3["EMP_NAME"].ToString().Trim()));
                        stringBuilder3.Append("\r\n");
                        for (int j = 0; j < array.Length; j++)
                        {
                            list.Add(array[j]);
                        }
                    }
                }
            }

            // Removes the collected zero-income employees from the shared table. From here on,
            // dataTable.Rows.Count reflects only the employees that remain.
            if (list.Count > 0)
            {
                foreach (DataRow item4 in list)
                {
                    dataTable3.Rows.Remove(item4);
                }
            }

            // text2 holds the single-letter address type written at position 95. The validation
            // loop sets it, and the output loop sets it again for each employee from ADDRESSTYPE.
            string text2 = string.Empty;
            DataRow[] array2 = null;
            foreach (DataRow item5 in dataTable.Rows)
            {
                // array2 holds this employee's income rows. When it is empty, the personal and
                // address checks below still run, but the income checks are skipped.
                array2 = dataTable2.Select("EMP_NO='" + item5["EMP_NO"].ToString() + "'");
                // At least one identifier is required: NEW_IC, EMP_PASS_AC_NO or PASSPORT_NO.
                if (item5["NEW_IC"].ToString().Trim() == "" && item5["EMP_PASS_AC_NO"].ToString().Trim() == "" && item5["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", item5["EMP_NO"].ToString(), "2,3");
                    flag = true;
                }
                // Without NEW_IC, a passport is accepted only for an occupation containing
                // DIRECTOR or SEAMAN, matched case-insensitively through ToUpper. flag2 ends true
                // only when both words are absent. "Managing Director" passes and "Engineer" is
                // logged. A blank occupation skips this check entirely.
                if (item5["NEW_IC"].ToString().Trim() == "")
                {
                    bool flag2 = false;
                    if (item5["PASSPORT_NO"].ToString().Trim() != "" && item5["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        if (!item5["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                        {
                            flag2 = true;
                        }

                        if (flag2)
                        {
                            flag2 = false;
                            if (!item5["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                            {
                                flag2 = true;
                            }
                        }

                        if (flag2)
                        {
                            ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", item5["EMP_NO"].ToString(), "2 and 3");
                            flag = true;
                        }
                    }

                    // A non-blank work permit number must pass ValidateWp. This check is reached
                    // only when NEW_IC is blank.
                    if (item5["EMP_PASS_AC_NO"].ToString().Trim() != "" && !iRAS_eSubmission.ValidateWp(item5["EMP_PASS_AC_NO"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", item5["EMP_NO"].ToString(), "3");
                        flag = true;
                    }
                }
                else if (!iRAS_eSubmission.ValidateNRIC(item5["NEW_IC"].ToString().Trim()))
                {
                    // Reached when NEW_IC is present but ValidateNRIC rejects it. The work permit
                    // and passport checks above are then skipped.
                    ErrorLog(ErrorModule.IR8A, "Invalid NRIC format. Prefix must be S/T/F/G", item5["EMP_NO"].ToString(), "3");
                    flag = true;
                }

                if (item5["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Employee Name cannot be blank or with preceding space(s)", item5["EMP_NO"].ToString(), "4");
                    flag = true;
                }

                if (item5["NATIONAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Nationality cannot be blank (EMS-Detail Page)", item5["EMP_NO"].ToString(), "");
                    flag = true;
                }
                // A POSTAL value of exactly five characters, or one of the two placeholder values,
                // marks the address as foreign.
                bool flag3 = false;
                if (item5["POSTAL"].ToString().Trim() != string.Empty && item5["POSTAL"].ToString().Trim().Length == 5)
                {
                    flag3 = true;
                }

                // The row itself is changed: ADDRESSTYPE becomes "2", IRAS_COUNTRY_CODE becomes
                // "304" and POSTAL is cleared. Both the address checks below and the detail record
                // therefore treat this employee as foreign.
                if (item5["POSTAL"].ToString().Trim() == "000000" || item5["POSTAL"].ToString().Trim() == "999999" || flag3)
                {
                    item5["ADDRESSTYPE"] = "2";
                    item5["IRAS_COUNTRY_CODE"] = "304";
                    text2 = "F";
                    item5["POSTAL"] = "";
                }

                // A blank or "0" address type is rejected. Rows rewritten just above already carry
                // "2" and pass.
                if (item5["ADDRESSTYPE"].ToString().Trim() == string.Empty || item5["ADDRESSTYPE"].ToString().Trim() == "0")
                {
                    ErrorLog(ErrorModule.IR8A, "Address cannot be blank.", item5["EMP_NO"].ToString(), "");
                    flag = true;
                }

                // Local address rules: POSTAL_CODE must be six characters and not one of the two
                // placeholders. Block and street are required, and level and unit must be given
                // together or both left blank.
                if (item5["ADDRESSTYPE"].ToString().Trim() == "1")
                {
                    text2 = "L";
                    if (item5["POSTAL_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should cannot be blank if address type local.", item5["EMP_NO"].ToString(), "6e");
                        flag = true;
                    }
                    else if (item5["POSTAL_CODE"].ToString().Trim().Length != 6)
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code should be 6 digit if address type local.", item5["EMP_NO"].ToString(), "6e");
                        flag = true;
                    }
                    else if (item5["POSTAL_CODE"].ToString().Trim() == "000000" || item5["POSTAL_CODE"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, postabl code cannot be '000000' or '999999'.", item5["EMP_NO"].ToString(), "6e");
                        flag = true;
                    }

                    // Block number and street name are checked on their own, so both missing
                    // produce two log entries.
                    if (item5["BLOCKNO"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, block no cannot be blank", item5["EMP_NO"].ToString(), "6a");
                        flag = true;
                    }

                    if (item5["STREETNAME"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "If Address type local, street cannot be blank", item5["EMP_NO"].ToString(), "6b");
                        flag = true;
                    }
                    // These two checks mirror each other: a unit without a level fails, and a
                    // level without a unit fails.
                    if (item5["UNIT"].ToString().Trim() != string.Empty && item5["LEVEL"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Level cannot be blank if unit number is not blank.", item5["EMP_NO"].ToString(), "6c");
                        flag = true;
                    }
                    if (item5["LEVEL"].ToString().Trim() != string.Empty && item5["UNIT"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Unit number cannot be blank if level is not blank.", item5["EMP_NO"].ToString(), "6d");
                        flag = true;
                    }
                }

                // Type "6" rules: ADDRESS1 is required, and ADDRESS2 must be blank when ADDRESS1
                // is.
                if (item5["ADDRESSTYPE"].ToString().Trim() == "6")
                {
                    text2 = "C";
                    if (item5["ADDRESS1"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Address Line 1 cannot be blank.", item5["EMP_NO"].ToString(), "6G");
                        flag = true;
                        if (item5["ADDRESS2"].ToString().Trim() != "")
                        {
                            ErrorLog(ErrorModule.IR8A, "Address Line 2 Must be blank when address line 1 is blank.", item5["EMP_NO"].ToString(), "6H");
                            flag = true;
                        }
                    }
                    // Clearing ADDRESS3 whenever ADDRESS2 is blank means a third line is only kept
                    // after a second one. The cleared value is what the detail record later
                    // concatenates.
                    if (item5["ADDRESS2"].ToString().Trim() == "")
                    {
                        item5["ADDRESS3"] = string.Empty;
                    }

                    // For type "6", POSTAL must be present. This test compares the untrimmed
                    // value, unlike most checks here.
                    if (item5["POSTAL"].ToString() == "")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal Code cannot be blank if addresses type = C.", item5["EMP_NO"].ToString(), "6i");
                        flag = true;
                    }

                    if (item5["POSTAL"].ToString().Trim() == "000000" || item5["POSTAL"].ToString().Trim() == "999999")
                    {
                        ErrorLog(ErrorModule.IR8A, "Postal code cannot be '000000' or '999999'", item5["EMP_NO"].ToString(), "6i");
                        flag = true;
                    }
                }
                // Type "2" requires a country code, and the code "301" is rejected.
                if (item5["ADDRESSTYPE"].ToString().Trim() == "2")
                {
                    text2 = "F";
                    if (item5["IRAS_COUNTRY_CODE"].ToString().Trim() == string.Empty)
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be blank if (Address Type) is Oversea.", item5["EMP_NO"].ToString(), "6J");
                        flag = true;
                    }
                    else if (item5["IRAS_COUNTRY_CODE"].ToString().Trim() == "301")
                    {
                        ErrorLog(ErrorModule.IR8A, "Country code cannot be '301' or '999'.", item5["EMP_NO"].ToString(), "6J");
                        flag = true;
                    }
                }
                // The log key joins EMP_NO and NATIONAL_CODE, so the message shows which
                // nationality has no IRAS code assigned.
                if (item5["IRAS_NAL_CODE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "National code cannot be blank. Please see the complete list from IRAS website.", item5["EMP_NO"].ToString().Trim() + "-" + item5["NATIONAL_CODE"].ToString().Trim(), "7");
                    flag = true;
                }

                // Only blankness is tested here. The GENDER value is written to the file as
                // stored.
                if (item5["GENDER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Gender must be 'F' or 'M'.", item5["EMP_NO"].ToString(), "8");
                    flag = true;
                }
                if (item5["DOB"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Date of Birth cannot be blank.", item5["EMP_NO"].ToString(), "9");
                    flag = true;
                }

                if (string.IsNullOrEmpty(item5["FROMDATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "From date must not be blank.", item5["EMP_NO"].ToString(), "11A");
                    flag = true;
                }
                if (string.IsNullOrEmpty(item5["TODATE"].ToString().Trim()))
                {
                    ErrorLog(ErrorModule.IR8A, "To date must not be blank.", item5["EMP_NO"].ToString(), "11B");
                    flag = true;
                }
                // Runs only when both dates are present, so a blank date is not reported twice.
                // Equal dates pass; a FROMDATE later than TODATE is logged.
                if (!string.IsNullOrEmpty(item5["FROMDATE"].ToString().Trim()) && !string.IsNullOrEmpty(item5["TODATE"].ToString().Trim()) && Convert.ToDateTime(item5["FROMDATE"]) > Convert.ToDateTime(item5["TODATE"]))
                {
                    ErrorLog(ErrorModule.IR8A, "[From date] must be earlier than or equal to the [To Date] .", item5["EMP_NO"].ToString(), "11B");
                    flag = true;
                }
                // An employee with no income row skips the income checks. The output loop skips
                // the same employee, so it gets no detail record either.
                if (array2.Length == 0)
                {
                    continue;
                }
                // When IsExampTrue accepts a non-blank EXEMPT_IND, EXEMPT_INCOME must be present
                // and non-zero. Both a blank and a zero value log the same message.
                if (array2[0]["EXEMPT_IND"].ToString().Trim() != string.Empty && IsExampTrue(array2[0]["EXEMPT_IND"].ToString().Trim()))
                {
                    if (!string.IsNullOrEmpty(array2[0]["EXEMPT_INCOME"].ToString()))
                    {
                        if (Convert.ToDouble(array2[0]["EXEMPT_INCOME"].ToString()) == 0.0)
                        {
                            ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", item5["EMP_NO"].ToString(), "20");
                            flag = true;
                        }
                    }
                    else
                    {
                        ErrorLog(ErrorModule.IR8A, "Exempt Income/Income subject to Tax Remission canot be blank or zero if exempt/remission income indicator is not equal to NA", item5["EMP_NO"].ToString(), "20");
                        flag = true;
                    }
                }
                // INCOME_TAX_TAX decides which tax-borne amounts may be filled. "P" needs
                // INC_BORNE_ER non-blank.
                if (array2[0]["INCOME_TAX_TAX"].ToString().Trim() == "P" && array2[0]["INC_BORNE_ER"].ToString() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must not be blank or zero if item(25) is 'P'.", item5["EMP_NO"].ToString(), "21");
                    flag = true;
                }
                if (array2[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || array2[0]["INCOME_TAX_TAX"].ToString().Trim() == "H")
                {
                    if (!string.IsNullOrEmpty(array2[0]["INC_BORNE_ER"].ToString()) && Convert.ToDouble(array2[0]["INC_BORNE_ER"]) != 0.0)
                    {
                        ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or H'.", item5["EMP_NO"].ToString(), "21");
                        flag = true;
                    }
                }
                // "H" needs INC_BORNE_EE non-blank.
                if (array2[0]["INCOME_TAX_TAX"].ToString().Trim() == "H" && array2[0]["INC_BORNE_EE"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8A, "Fixed Amount of income tax liability for which tax borne by employee must not be blank or zero if item(25) is 'H'.", item5["EMP_NO"].ToString(), "22");
                    flag = true;
                }
                if (((array2[0]["INCOME_TAX_TAX"].ToString().Trim() == "F" || array2[0]["INCOME_TAX_TAX"].ToString().Trim() == "P") && !string.IsNullOrEmpty(array2[0]["INC_BORNE_EE"].ToString().Trim())) && Convert.ToDouble(array2[0]["INC_BORNE_EE"]) != 0.0)
                {
                    ErrorLog(ErrorModule.IR8A, "Amount of employment income for which tax is borne by employer must be blank or zero if item(25) is 'F or P'.", item5["EMP_NO"].ToString(), "22");
                    flag = true;
                }
            }

            // Second checkpoint: any employee error returns false before anything is added to
            // sbList.
            if (flag)
            {
                return false;
            }

            // Header record, type "0". The start/end position pairs run contiguously from 1 to
            // 1200, so a field added or widened must shift the pairs that follow it.
            foreach (DataRow item6 in dt_eSubmissionHeader.Rows)
            {
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(1, 1, "0"));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(2, 2, item6["COMPANY_TYPE"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(3, 6, item6["YEAR"].ToString().Trim()));
                // A constant "08" is written at positions 7-8.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(7, 8, "08"));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(9, 9, item6["PAYER_ID"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(10, 21, item6["REGISTRATIONNUMBER"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(22, 51, item6["AUTHORISED_PERSON"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(52, 81, item6["DESIGNATION"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(82, 141, item6["COMPANYNAME"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(142, 161, item6["PHONENUMBER"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(162, 221, item6["EMAIL_ADDR"].ToString().Trim()));
                // The batch indicator here comes from the page dropdown. The detail records test
                // item.sBatchIndicator instead.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(222, 222, ddlBatchIndi.SelectedValue));
                // The file creation date is today's date, converted by GetDateTimeString into the
                // eight positions 223-230.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(223, 230, iRAS_eSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(231, 260, ""));
                // Positions 261-270 name the form, and positions 271-1200 are padded blank.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(261, 270, "IR8A"));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(271, 1200, ""));
                stringBuilder.Append("\r\n");
            }

            array2 = null;
            // Running totals for the trailer: num is total income (num15), num2 GROSSWAGE, num3
            // BONUS, num4 DIRECTORFEE, num5 other income (num14), num6 EXEMPT_INCOME, num7
            // INC_BORNE_ER, num8 INC_BORNE_EE, num9 FUND1, num10 EECONTRIBUTE, num11 LIPD and
            // num12 FUND2.
            decimal num = 0m;
            decimal num2 = 0m;
            decimal num3 = 0m;
            decimal num4 = 0m;
            decimal num5 = 0m;
            decimal num6 = 0m;
            decimal num7 = 0m;
            decimal num8 = 0m;
            decimal num9 = 0m;
            decimal num10 = 0m;
            decimal num11 = 0m;
            decimal num12 = 0m;
            // Counts only the detail records actually written. Employees without an income row are
            // not counted.
            int recordCount = 0;
            foreach (DataRow item7 in dataTable.Rows)
            {
                array2 = dataTable2.Select("EMP_NO='" + item7["EMP_NO"].ToString() + "'");
                // Same skip as in validation: no income row means no detail record and no
                // contribution to the totals.
                if (array2 == null || array2.Length == 0)
                {
                    continue;
                }
                recordCount++;
                // A second blank-to-zero pass covers columns the first pass did not touch, such as
                // PROFIT_BEFORE_2003, LIFE_INSURANCE, NSP, VOLEMPEE and the INC_BORNE amounts.
                // Each later Convert.ToDecimal or ZeroFill then gets a numeric value.
                if (array2[0]["FUND1"].ToString().Trim() == string.Empty)
                {
                    array2[0]["FUND1"] = "0";
                }
                if (array2[0]["FUND2"].ToString().Trim() == string.Empty)
                {
                    array2[0]["FUND2"] = "0";
                }

                if (array2[0]["PROFIT_BEFORE_2003"].ToString().Trim() == string.Empty)
                {
                    array2[0]["PROFIT_BEFORE_2003"] = 0;
                }

                if (array2[0]["PROFIT_AFTER_2003"].ToString().Trim() == string.Empty)
                {
                    array2[0]["PROFIT_AFTER_2003"] = 0;
                }

                if (array2[0]["BONUS"].ToString().Trim() == string.Empty)
                {
                    array2[0]["BONUS"] = 0;
                }

                if (array2[0]["DIRECTORFEE"].ToString().Trim() == string.Empty)
                {
                    array2[0]["DIRECTORFEE"] = 0;
                }

                if (array2[0]["LIFE_INSURANCE"].ToString().Trim() == string.Empty)
                {
                    array2[0]["LIFE_INSURANCE"] = 0;
                }

                if (array2[0]["VOLEMPEE"].ToString().Trim() == string.Empty)
                {
                    array2[0]["VOLEMPEE"] = 0;
                }

                if (array2[0]["NSP"].ToString().Trim() == string.Empty)
                {
                    array2[0]["NSP"] = 0;
                }

                if (array2[0]["INC_BORNE_ER"].ToString().Trim() == string.Empty)
                {
                    array2[0]["INC_BORNE_ER"] = 0;
                }

                if (array2[0]["INC_BORNE_EE"].ToString().Trim() == string.Empty)
                {
                    array2[0]["INC_BORNE_EE"] = 0;
                }

                if (array2[0]["OTHER_CPFEE"].ToString().Trim() == string.Empty)
                {
                    array2[0]["OTHER_CPFEE"] = 0;
                }
                if (array2[0]["OTHER_CPFER"].ToString().Trim() == string.Empty)
                {
                    array2[0]["OTHER_CPFER"] = 0;
                }
                if (array2[0]["OVERSEA_CONT_EE"].ToString().Trim() == string.Empty)
                {
                    array2[0]["OVERSEA_CONT_EE"] = 0;
                }
                if (array2[0]["DIRECTOR_FEE_IRDX8A"].ToString().Trim() == string.Empty)
                {
                    array2[0]["DIRECTOR_FEE_IRDX8A"] = 0;
                }
                if (array2[0]["EXEMPT_INCOME"].ToString().Trim() == string.Empty)
                {
                    array2[0]["EXEMPT_INCOME"] = 0;
                }
                if (array2[0]["PROFIT"].ToString().Trim() == string.Empty)
                {
                    array2[0]["PROFIT"] = 0;
                }
                if (array2[0]["AG"].ToString().Trim() == string.Empty)
                {
                    array2[0]["AG"] = 0;
                }

                // num13 is the lump-sum group: gratuity, notice pay, ex gratia and others. num14
                // is all other income, including num13. num15 is total income.
                decimal num13 = 0m;
                decimal num14 = 0m;
                decimal num15 = 0m;
                // Each part goes through CommonAdapter.RoundNumber with precision 3 before being
                // added. COMPENSATION_AMT is not part of num13 and appears only in its own field
                // further on.
                num13 = CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["GRATUITY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["NOTICEPAY_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["EX_GRATIA_AMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["OTHERS_AMT"]), 3);
                // num14 adds commission, pension, transport, entertainment and other allowances,
                // num13, ACCRUED_2, FUND_PAID_EMPLOYER, EREXCESSVOL, PROFIT and AG. The total is
                // then rounded with precision 0 on the next line.
                num14 = CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["COMMISSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["PENSIONAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["TRANSAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["ENTERAMT"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["OTHERAMT"]), 3) + num13 + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["ACCRUED_2"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["FUND_PAID_EMPLOYER"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["EREXCESSVOL"]), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal((array2[0]["PROFIT"].ToString() != string.Empty) ? array2[0]["PROFIT"].ToString().Trim() : "0"), 3) + CommonAdapter.RoundNumber(Convert.ToDecimal((array2[0]["AG"].ToString() != string.Empty) ? array2[0]["AG"].ToString().Trim() : "0"), 3);
                num14 = CommonAdapter.RoundNumber(num14, 0);
                // Total income is GROSSWAGE, BONUS and DIRECTORFEE, each rounded with precision 0,
                // plus num14. With whole-number inputs, GROSSWAGE 50000, BONUS 5000, DIRECTORFEE 0
                // and num14 1200 give num15 = 56200.
                num15 = CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["GROSSWAGE"]), 0) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["BONUS"]), 0) + CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["DIRECTORFEE"]), 0) + num14;
                num15 = CommonAdapter.RoundNumber(num15, 0);
                // flag4 decides which identifier is written when NEW_IC is blank, and how the S45
                // field defaults.
                bool flag4 = false;
                if (item7["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                {
                    // For a DIRECTOR occupation, flag4 is true in three cases: no NEW_IC but a
                    // passport; a NEW_IC starting with S or T with IRAS_NAL_CODE "301" and a
                    // non-zero DIRECTORFEE; or any NEW_IC whose IRAS_NAL_CODE is not "301". For
                    // example, an S-prefixed NEW_IC with code "301" and a fee of 0 gives false,
                    // and the same employee with a fee of 500 gives true.
                    flag4 = ((!(item7["NEW_IC"].ToString().Trim() == "") || !(item7["PASSPORT_NO"].ToString().Trim() != "")) ? ((!(item7["NEW_IC"].ToString().Trim() != "") || !(item7["IRAS_NAL_CODE"].ToString().Trim() == "301") || (!(item7["NEW_IC"].ToString().Trim().Substring(0, 1) == "S") && !(item7["NEW_IC"].ToString().Trim().Substring(0, 1) == "T")) || !(Convert.ToDecimal(array2[0]["DIRECTORFEE"]) != 0m)) ? ((item7["NEW_IC"].ToString().Trim() != "" || item7["NEW_IC"].ToString().Trim().StartsWith("S", StringComparison.Ordinal) || item7["NEW_IC"].ToString().Trim().StartsWith("T", StringComparison.Ordinal)) && item7["IRAS_NAL_CODE"].ToString().Trim() != "301") : true) : true);
                }
                else if (Convert.ToDecimal(array2[0]["DIRECTORFEE"]) != 0m)
                {
                    // A non-director gets flag4 only when a director fee is paid.
                    flag4 = true;
                }

                // Detail record type "1". stringBuilder2 receives the same text fields only for
                // the byte-count test, so its positions are never checked.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(1, 1, "1"));
                stringBuilder2.Append(iRAS_eSubmission.SpaceFill(1, 1, "1"));
                // With a NEW_IC, GetIDType derives the ID type from the number itself.
                if (item7["NEW_IC"].ToString().Trim() != string.Empty)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(2, 2, iRAS_eSubmission.GetIDType(item7["NEW_IC"].ToString().Trim())));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["NEW_IC"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["NEW_IC"].ToString().Trim()));
                }
                else if (flag4)
                {
                    // With flag4 and a passport that GetIDType classes as "6", the passport is
                    // used. Otherwise type "4" and the work permit number are written. The
                    // non-ASCII copy always gets PASSPORT_NO in these branches.
                    if (iRAS_eSubmission.GetIDType(item7["PASSPORT_NO"].ToString().Trim()) == "6")
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(2, 2, "6"));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["PASSPORT_NO"].ToString().Trim()));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["PASSPORT_NO"].ToString().Trim()));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(2, 2, "4"));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["EMP_PASS_AC_NO"].ToString().Trim()));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["PASSPORT_NO"].ToString().Trim()));
                    }
                }
                else
                {
                    // Without NEW_IC and without flag4, type "4" with the work permit number is
                    // written.
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(2, 2, "4"));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["EMP_PASS_AC_NO"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(3, 14, item7["PASSPORT_NO"].ToString().Trim()));
                }
                // The address letter is recomputed from ADDRESSTYPE, which may already have been
                // changed to "2" during validation: "1" gives L, "6" gives C, "2" gives F, and
                // blank gives N.
                switch (item7["ADDRESSTYPE"].ToString().Trim())
                {
                    case "1":
                        text2 = "L";
                        break;
                    case "6":
                        text2 = "C";
                        break;
                    case "2":
                        text2 = "F";
                        break;
                    case "":
                        text2 = "N";
                        break;
                }
                // The name takes positions 15-54, and positions 55-94 are blank.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(15, 54, item7["EMP_NAME"].ToString().Trim()));
                stringBuilder2.Append(iRAS_eSubmission.SpaceFill(15, 54, item7["EMP_NAME"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(55, 94, ""));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(95, 95, text2));
                // A local address fills block, street, level, unit and postal code at positions
                // 96-151 and leaves 152-247 blank.
                if (text2 == "L")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(96, 105, item7["BLOCKNO"].ToString().Trim()));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(106, 137, item7["STREETNAME"].ToString().Trim()));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(138, 140, item7["LEVEL"].ToString().Trim()));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(141, 145, item7["UNIT"].ToString().Trim()));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(146, 151, item7["POSTAL"].ToString().Trim()));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(152, 247, ""));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(96, 105, item7["BLOCKNO"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(106, 137, item7["STREETNAME"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(138, 140, item7["LEVEL"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(141, 145, item7["UNIT"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(146, 151, item7["POSTAL"].ToString().Trim()));
                }
                else if (text2 == "C" || text2 == "F")
                {
                    // A C or F address leaves the local fields 96-151 blank and writes up to three
                    // 30-character lines at 152-241.
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(96, 151, ""));
                    // ADDRESS_COUNTRY is merged into ADDRESS3 on the row itself. A blank ADDRESS3
                    // becomes the country, and a case-insensitive match is replaced by the
                    // country. Otherwise the country is appended, so "Kuala Lumpur" with
                    // "Malaysia" becomes "Kuala Lumpur,Malaysia".
                    if (item7["ADDRESS3"].ToString().Trim() == string.Empty)
                    {
                        item7["ADDRESS3"] = item7["ADDRESS_COUNTRY"].ToString().Trim();
                    }
                    else if (item7["ADDRESS3"].ToString().Trim().ToUpper() == item7["ADDRESS_COUNTRY"].ToString().Trim().ToUpper())
                    {
                        item7["ADDRESS3"] = item7["ADDRESS_COUNTRY"].ToString().Trim();
                    }
                    else
                    {
                        item7["ADDRESS3"] = item7["ADDRESS3"].ToString().Trim() + "," + item7["ADDRESS_COUNTRY"].ToString().Trim();
                    }

                    // The three address lines are joined with no separator and wrapped at width
                    // 30, and the result is split on '$'. Only the first three pieces are written,
                    // so any text that wraps onto a fourth piece is not output.
                    string[] array3 = IRAS_eSubmission.WordWrap(item7["ADDRESS1"].ToString().Trim() + item7["ADDRESS2"].ToString().Trim() + item7["ADDRESS3"].ToString().Trim(), 30).Split('$');
                    if (array3.Length >= 3)
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(152, 181, array3[0]));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(182, 211, array3[1]));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(212, 241, array3[2].Trim()));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(152, 181, array3[0]));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(182, 211, array3[1]));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(212, 241, array3[2].Trim()));
                    }
                    else if (array3.Length == 2)
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(152, 181, array3[0]));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(182, 211, array3[1]));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(212, 241, ""));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(152, 181, array3[0]));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(182, 211, array3[1]));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(152, 181, array3[0]));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(182, 211, ""));
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(212, 241, ""));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(152, 181, array3[0]));
                    }

                    // A foreign address leaves the postal field 242-247 blank. A C address writes
                    // POSTAL there.
                    if (text2 == "F")
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(242, 247, ""));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(242, 247, item7["POSTAL"].ToString().Trim()));
                        stringBuilder2.Append(iRAS_eSubmission.SpaceFill(242, 247, item7["POSTAL"].ToString().Trim()));
                    }
                }
                // The country code at 248-250 is filled only for foreign addresses.
                if (text2 == "F")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(248, 250, item7["IRAS_COUNTRY_CODE"].ToString().Trim()));
                    stringBuilder2.Append(iRAS_eSubmission.SpaceFill(248, 250, item7["IRAS_COUNTRY_CODE"].ToString().Trim()));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(248, 250, ""));
                }
                // Nationality code, gender and date of birth follow. GetDateTimeString formats the
                // date into eight positions.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(251, 253, item7["IRAS_NAL_CODE"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(254, 254, item7["GENDER"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(255, 262, iRAS_eSubmission.GetDateTimeString(item7["DOB"].ToString().Trim())));
                // Total income num15 goes into the nine positions 263-271, right-aligned.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(263, 271, CommonAdapter.RoundNumber(num15, 0).ToString(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(272, 279, iRAS_eSubmission.GetDateTimeString(item7["FROMDATE"].ToString().Trim())));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(280, 287, iRAS_eSubmission.GetDateTimeString(item7["TODATE"].ToString().Trim())));
                // FUND2 is written before FUND1, at 288-292 and 293-297 respectively. Both use
                // RoundNumber with precision 1, matching the trailer totals num12 and num9.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(288, 292, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["FUND2"]), 1).ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(293, 297, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["FUND1"]), 1).ToString().Trim(), isRightAligned: true, isNegative));
                // EECONTRIBUTE and LIPD use precision 0, and the same rounded values feed num10
                // and num11.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(298, 304, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["EECONTRIBUTE"].ToString().Trim()), 0).ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(305, 309, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["LIPD"]), 0).ToString().Trim(), isRightAligned: true, isNegative));
                // Gross wage, bonus, director fee and num14 fill 310-345 with precision 0,
                // matching the trailer sums num2 to num5.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(310, 318, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["GROSSWAGE"]), 0).ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(319, 327, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["BONUS"]), 0).ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(328, 336, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["DIRECTORFEE"]), 0).ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(337, 345, CommonAdapter.RoundNumber(num14, 0).ToString(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(346, 354, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["PROFIT_BEFORE_2003"]), 0).ToString().Trim(), isRightAligned: true, isNegative));
                // EXEMPT_INCOME, INC_BORNE_ER and INC_BORNE_EE are passed to ZeroFill as the raw
                // column text. The trailer totals round the same columns with precision 0.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(355, 363, array2[0]["EXEMPT_INCOME"].ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(364, 372, array2[0]["INC_BORNE_ER"].ToString().Trim(), isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(373, 381, array2[0]["INC_BORNE_EE"].ToString().Trim(), isRightAligned: true, isNegative));
                // Position 382 is "Y" when AG is non-zero. Otherwise it is "N" only for batch
                // indicator "A" and blank for any other batch. The "N only for A" pattern repeats
                // in several indicator fields below.
                if (array2[0]["AG"] != null)
                {
                    if (Convert.ToDecimal(array2[0]["AG"]) != 0m)
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(382, 382, "Y"));
                    }
                    else if (item.sBatchIndicator == "A")
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(382, 382, "N"));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(382, 382, ""));
                    }
                }
                else if (item.sBatchIndicator == "A")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(382, 382, "N"));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(382, 382, ""));
                }

                // For flag4 employees a blank S45 becomes "N". For others an "N" becomes blank.
                // Any other value is written unchanged.
                string text3 = array2[0]["S45"].ToString().Trim();
                if (flag4)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(383, 383, text3 == "" ? "N" : text3));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(383, 383, text3 == "N" ? "" : text3));
                }

                // An INCOME_TAX_TAX of "N" is written as a blank, and any other value is written
                // as stored.
                string text4 = array2[0]["INCOME_TAX_TAX"].ToString().Trim();
                if (text4 == "N")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(384, 384, ""));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(384, 384, text4));
                }

                // Position 385 flags a non-zero lump sum num13 with "Y".
                if (num13 != 0m)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(385, 385, "Y"));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(385, 385, ""));
                }

                // text5 is "N" when compensation is paid. It becomes "Y" whenever
                // RETRENCH_APPROVED is "Y", even with no compensation. text5 also decides whether
                // the compensation amount is written further on.
                string text5 = "";
                if (Convert.ToDecimal(array2[0]["COMPENSATION_AMT"]) != 0m)
                {
                    text5 = "N";
                }

                if (array2[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty && array2[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                {
                    text5 = "Y";
                }

                stringBuilder.Append(iRAS_eSubmission.SpaceFill(386, 386, text5));
                // Position 387 copies RETRENCH_APPROVED when it is "Y" or "N". Any other non-blank
                // value is written blank, and a blank value falls back to text5.
                if (array2[0]["RETRENCH_APPROVED"].ToString().Trim() != string.Empty)
                {
                    if (array2[0]["RETRENCH_APPROVED"].ToString().Trim() != "N" && array2[0]["RETRENCH_APPROVED"].ToString().Trim() != "Y")
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(387, 387, ""));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(387, 387, array2[0]["RETRENCH_APPROVED"].ToString().Trim()));
                    }
                }
                else if (text5 == "Y")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(387, 387, "Y"));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(387, 387, ""));
                }

                // The approval date at 388-395 is written only for an approved retrenchment.
                if (array2[0]["RETRENCH_APPROVED"].ToString().Trim() == "Y")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(388, 395, iRAS_eSubmission.GetDateTimeString(array2[0]["RETRENCH_APPR_DATE"].ToString())));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(388, 395, ""));
                }

                // text6 at position 396 is "Y" only when there is a TERMINATION_DATE, HIRED_DATE
                // falls before the fixed cutoff compared here, and the termination year equals
                // item.sYear. In every other case it is "N" for batch "A" and blank otherwise.
                string text6 = "";
                if (item7["TERMINATION_DATE"].ToString() != string.Empty)
                {
                    if (Convert.ToDateTime(item7["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd")) < Convert.ToDateTime("1969-01-01"))
                    {
                        DateTime dateTime = Convert.ToDateTime(item7["TERMINATION_DATE"]);
                        DateTime dateTime2 = dateTime;
                        if (dateTime2.Year == Convert.ToInt16(item.sYear))
                        {
                            text6 = "Y";
                        }
                        else if (item.sBatchIndicator == "A")
                        {
                            text6 = "N";
                        }
                        else
                        {
                            text6 = "";
                        }
                    }
                    else if (item.sBatchIndicator == "A")
                    {
                        text6 = "N";
                    }
                    else
                    {
                        text6 = "";
                    }
                }
                else if (item.sBatchIndicator == "A")
                {
                    text6 = "N";
                }
                else
                {
                    text6 = "";
                }

                stringBuilder.Append(iRAS_eSubmission.SpaceFill(396, 396, text6));
                // Position 397 is "Y" when either the employer excess or the employee voluntary
                // contribution is positive.
                if (Convert.ToDouble(array2[0]["EREXCESSVOL"]) > 0.0 || Convert.ToDouble(array2[0]["VOLEMPEE"]) > 0.0)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(397, 397, "Y"));
                }
                else if (item.sBatchIndicator == "A")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(397, 397, "N"));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(397, 397, ""));
                }

                // EXEMPT_IND is copied to position 398, and position 399 is blank.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(398, 398, (array2[0]["EXEMPT_IND"].ToString().Trim() == string.Empty) ? "" : array2[0]["EXEMPT_IND"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(399, 399, ""));
                // The commission amount is written at 400-410. Its period dates and payment type
                // at 411-427 are filled only when commission is positive.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(400, 410, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["COMMISSIONAMT"]), 3).ToString().Trim(), 2, isRightAligned: true, isNegative));
                if (Convert.ToDouble(array2[0]["COMMISSIONAMT"]) > 0.0)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(411, 418, iRAS_eSubmission.GetDateTimeString(item7["COMMISSION_FROM"].ToString().Trim(), shortYear: false)));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(419, 426, iRAS_eSubmission.GetDateTimeString(item7["COMMISSION_TO"].ToString().Trim(), shortYear: true)));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(427, 427, item7["COMM_PAYMENT"].ToString().Trim()));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(411, 418, ""));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(419, 426, ""));
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(427, 427, ""));
                }

                // Pension, transport, entertainment, other allowances and the lump-sum total num13
                // follow, each in an 11-position field.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(428, 438, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["PENSIONAMT"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(439, 449, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["TRANSAMT"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(450, 460, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["ENTERAMT"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(461, 471, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["OTHERAMT"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(472, 482, CommonAdapter.RoundNumber(num13, 3).ToString().Trim(), 2, isRightAligned: true, isNegative));
                // The compensation amount at 483-493 is filled only when text5 is "Y". Otherwise
                // ZeroFill gets an empty value.
                if (text5 == "Y")
                {
                    stringBuilder.Append(iRAS_eSubmission.ZeroFill(483, 493, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["COMPENSATION_AMT"]), 0).ToString(), 2, isRightAligned: true, isNegative));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.ZeroFill(483, 493, "", isRightAligned: true, isNegative));
                }

                // The accrued amounts, the fund paid by the employer, the employer excess and the
                // profit follow in 11-position fields.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(494, 504, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["ACCRUED_1"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(505, 515, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["ACCRUED_2"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(516, 526, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["FUND_PAID_EMPLOYER"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(527, 537, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["EREXCESSVOL"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(538, 548, CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["PROFIT"]), 3).ToString(), 2, isRightAligned: true, isNegative));
                // The AG amount is written as its raw column text only when non-zero. Otherwise
                // ZeroFill gets an empty value.
                if (Convert.ToDecimal(array2[0]["AG"]) != 0m)
                {
                    stringBuilder.Append(iRAS_eSubmission.ZeroFill(549, 559, array2[0]["AG"].ToString().Trim(), 2, isRightAligned: true, isNegative));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.ZeroFill(549, 559, "", isRightAligned: true, isNegative));
                }

                // A constant "0" fills positions 560-566.
                stringBuilder.Append(iRAS_eSubmission.ZeroFill(560, 566, "0", isRightAligned: true, isNegative));
                // Occupation takes positions 567-596 and is also copied for the non-ASCII check.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(567, 596, item7["OCCUPATION"].ToString().Trim()));
                stringBuilder2.Append(iRAS_eSubmission.SpaceFill(567, 596, item7["OCCUPATION"].ToString().Trim()));
                // The hire date at 597-604 is written when text6 is "Y" or the hire year equals
                // item.sYear. Otherwise it is blank.
                if (text6 == "Y")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(597, 604, iRAS_eSubmission.GetDateTimeString(item7["HIRED_DATE"].ToString().Trim())));
                }
                else if (Convert.ToDateTime(item7["HIRED_DATE"]).Year == Convert.ToInt16(item.sYear))
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(597, 604, iRAS_eSubmission.GetDateTimeString(item7["HIRED_DATE"].ToString().Trim())));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(597, 604, ""));
                }

                // The termination date at 605-612 is written when text6 is "Y" or the termination
                // year equals item.sYear.
                if (text6 == "Y")
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(605, 612, iRAS_eSubmission.GetDateTimeString(item7["TERMINATION_DATE"].ToString().Trim())));
                }
                else if (!string.IsNullOrEmpty(item7["TERMINATION_DATE"].ToString().Trim()))
                {
                    DateTime dateTime = Convert.ToDateTime(item7["TERMINATION_DATE"]);
                    DateTime dateTime2 = dateTime;
                    if (dateTime2.Year == Convert.ToInt16(item.sYear))
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(605, 612, iRAS_eSubmission.GetDateTimeString(item7["TERMINATION_DATE"].ToString().Trim())));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(605, 612, ""));
                    }
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(605, 612, ""));
                }

                // The bonus declaration date at 613-620 is blank when there is no bonus. A missing
                // date, or one with year 1900 or earlier, becomes 31 December of item.sYear. A
                // year of 9999 is cleared on the row and written blank. Any other date is written
                // as stored.
                if (Convert.ToDouble(array2[0]["BONUS"]) == 0.0)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(613, 620, ""));
                }
                else if (array2[0]["BONUS_APPROVAL"].ToString() == string.Empty || Convert.ToDateTime(array2[0]["BONUS_APPROVAL"]).Year <= 1900)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(613, 620, iRAS_eSubmission.GetDateTimeString(Convert.ToDateTime(Convert.ToInt16(item.sYear) + "-12-31").ToShortDateString())));
                }
                else if (Convert.ToDateTime(array2[0]["BONUS_APPROVAL"]).Year == 9999)
                {
                    array2[0]["BONUS_APPROVAL"] = DBNull.Value;
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(613, 620, ""));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(613, 620, iRAS_eSubmission.GetDateTimeString(array2[0]["BONUS_APPROVAL"].ToString().Trim())));
                }

                // The director fee approval date at 621-628 is written only when a fee is paid.
                if (Convert.ToDouble(array2[0]["DIRECTORFEE"]) == 0.0)
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(621, 628, ""));
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(621, 628, iRAS_eSubmission.GetDateTimeString(array2[0]["DIRECTOR_APPROVAL"].ToString().Trim())));
                }

                stringBuilder.Append(iRAS_eSubmission.SpaceFill(629, 688, array2[0]["FUND_DESC"].ToString().Trim()));
                // The CPF name at 689-748 is filled only when EECONTRIBUTE is non-zero. Dropdown
                // value "0" writes the default name, and any other value writes the selected
                // item's text.
                if (Convert.ToDecimal(array2[0]["EECONTRIBUTE"]) != 0m)
                {
                    if (ddlNameofCpf.SelectedValue == "0")
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(689, 748, "CENTRAL PROVIDENT FUND"));
                    }
                    else
                    {
                        stringBuilder.Append(iRAS_eSubmission.SpaceFill(689, 748, ddlNameofCpf.SelectedItem.Text.Trim()));
                    }
                }
                else
                {
                    stringBuilder.Append(iRAS_eSubmission.SpaceFill(689, 748, ""));
                }

                // BANK_ID takes position 749, and the record is padded blank to 1200.
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(749, 749, item7["BANK_ID"].ToString().Trim()));
                stringBuilder.Append(iRAS_eSubmission.SpaceFill(750, 1200, ""));
                stringBuilder.Append("\r\n");
                // The totals use the same rounding as the detail fields, so each trailer sum
                // equals the sum of the written values for those columns.
                num += CommonAdapter.RoundNumber(num15, 0);
                num2 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["GROSSWAGE"]), 0);
                num3 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["BONUS"]), 0);
                num4 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["DIRECTORFEE"]), 0);
                num5 += CommonAdapter.RoundNumber(num14, 0);
                num6 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["EXEMPT_INCOME"]), 0);
                num7 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["INC_BORNE_ER"]), 0);
                num8 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["INC_BORNE_EE"]), 0);
                num9 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["FUND1"]), 1);
                num10 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["EECONTRIBUTE"]), 0);
                num11 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["LIPD"]), 0);
                num12 += CommonAdapter.RoundNumber(Convert.ToDecimal(array2[0]["FUND2"]), 1);
                // The ASCII encoder counts one byte per character, while UTF-8 needs two or more
                // bytes for any character above 127. An "é" in a name gives a count of 1 under
                // ASCII and 2 under UTF-8, so the counts differ and the employee is listed in the
                // non-ASCII report.
                int byteCount = Encoding.ASCII.GetByteCount(stringBuilder2.ToString());
                int byteCount2 = Encoding.UTF8.GetByteCount(stringBuilder2.ToString());
                if (byteCount != byteCount2)
                {
                    IsUnicodeFound = true;
                    stringBuilder4.Append(iRAS_eSubmission.SpaceFill(0, 10, iZeroCount.ToString()));
                    stringBuilder4.Append(iRAS_eSubmission.SpaceFill(15, 30, item7["EMP_NO"].ToString().Trim()));
                    stringBuilder4.Append(iRAS_eSubmission.SpaceFill(35, 100, item7["EMP_NAME"].ToString().Trim()));
                    stringBuilder4.Append("\r\n");
                }
                byteCount2 = 0;
                // A new builder per employee keeps each byte comparison limited to one employee's
                // text.
                stringBuilder2 = new StringBuilder();
            }

            // Trailer record type "2".
            stringBuilder.Append(iRAS_eSubmission.SpaceFill(1, 1, "2"));
            // The record count is the number of employee records written above.
            stringBuilder.Append(iRAS_eSubmission.SpaceFill(2, 7, recordCount.ToString()));
            // Convert.ToInt64 on a decimal rounds to the nearest integer, and exact halves go to
            // the even neighbour. This matters for the FUND1 and FUND2 sums, which carry one
            // decimal: 12.5 is written as 12 and 13.5 as 14.
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(8, 19, Convert.ToInt64(num).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(20, 31, Convert.ToInt64(num2).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(32, 43, Convert.ToInt64(num3).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(44, 55, Convert.ToInt64(num4).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(56, 67, Convert.ToInt64(num5).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(68, 79, Convert.ToInt64(num6).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(80, 91, Convert.ToInt64(num7).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(92, 103, Convert.ToInt64(num8).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(104, 115, Convert.ToInt64(num9).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(116, 127, Convert.ToInt64(num10).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(128, 139, Convert.ToInt64(num11).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.ZeroFill(140, 151, Convert.ToInt64(num12).ToString(), isRightAligned: true, isNegative));
            stringBuilder.Append(iRAS_eSubmission.SpaceFill(152, 1200, ""));
            stringBuilder.Append("\r\n");
            // The output is queued only when some employee rows remain after zero-income removal.
            // If every employee had zero income, the submission builder is cleared, no file is
            // queued and the method still returns true.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // sbList and fileNameLsit are parallel lists: each builder sits at the same index
                // as its file name, so they must always be added in pairs. The main file takes its
                // name from txtIR8A.
                sbList.Add(stringBuilder);
                fileNameLsit.Add(txtIR8A.Text);
                // The zero-salary report gets a closing line and total count, and is queued only
                // when zero-income employees exist and the checkbox is ticked.
                if (iZeroCount > 0 && chkGeneratePayZero.Checked)
                {
                    stringBuilder3.Append("----------------------------------------------------------------------");
                    stringBuilder3.Append("\r\n");
                    stringBuilder3.Append("Total Zero Salary Employee Count: " + iZeroCount.ToString());
                    sbList.Add(stringBuilder3);
                    fileNameLsit.Add("ZeroSalaryEmployee.txt");
                }
                if (IsUnicodeFound)
                {
                    stringBuilder4.Append("----------------------------------------------------------------------");
                    sbList.Add(stringBuilder4);
                    fileNameLsit.Add("UnicodeCharacterFound.txt");
                }
            }
            else
            {
                stringBuilder.Clear();
            }

            // Session gets the number of employee rows left after zero-income removal. This
            // includes employees that had no income row and so received no detail record, so it
            // can exceed recordCount in the trailer.
            Session["total_ir8a"] = dataTable.Rows.Count.ToString();
            return true;
        }

        #endregion Year 2015 -> eSubmission
    }
}
