/*
 * Turns the header and per-employee payroll tables into a fixed-width text return and hands it to
 * page-level collections and, for the API format, to two caller-supplied tables. It sets the
 * employee lists on item and runs GeteSubmissionHeader. It checks every header row, then reads the
 * parameter tables from DbConn.dbDataSet and checks every employee row. It writes the header
 * records and then the employee records into one StringBuilder. All errors in each validation pass
 * are logged before it stops, so one run reports every bad field at once. The shared state it
 * reads or writes is DbConn, bResult, sFormat, sbList, fileNameLsit and Session.
 */
#region "Namespace"
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
#endregion
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        /// <summary>
        /// Builds the supplementary voluntary-contribution return as fixed-width 1200-character
        /// records: one header record, then one detail record for each employee with a non-zero
        /// voluntary or refund amount. It returns false when the header query fails or when header
        /// or employee validation logs errors. When sFormat is EINCOMETAXAPI, dtIrasData and dtIrasDataEmpNo must be
        /// non-null, because rows are added to them.
        /// </summary>
        private bool GetIR8S2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // These item fields are set before both GeteSubmissionHeader and GetIR8SParameter run,
            // and both calls receive item, so the lists must be assigned first.
            item.sEmployeeList = Api_IR8S_All;
            item.sEmp2 = Api_IR8S_All;
            item.sEmpAll_SP = Api_IR8S;

            // A fresh DataSet replaces whatever the connection held before. The named table
            // lookups after GetIR8SParameter then only find tables loaded during this call.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT objIrasReport = new IRAS_REPORT();
            IRAS_eSubmission objeSubmission = new IRAS_eSubmission();
            string sErrorMsgLog = string.Empty;
            // Despite its name, this flag only records that at least one validation error was
            // logged in the current pass. It is tested after the header loop and again after the
            // employee loop.
            bool isExceedsErrorMsgLimit = false;
            // This sign setting is passed unchanged to every ZeroFill call in the detail records.
            bool isNegative = item.IsNegative;

            DataTable dtHeader = new DataTable();

            // The header rows come back through the ref table, and bResult is the page-level flag
            // rather than a local variable.
            bResult = objIrasReport.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);

            // A failed header query shows the connection's error text to the user, closes the
            // database and reports failure without throwing. A failed parameter query further down
            // throws instead.
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            StringBuilder sbIR8S = new StringBuilder();

            // Validation Header
            foreach (DataRow drHeader in dtHeader.Rows)
            {
                // The code is compared as trimmed text, so any value outside the five listed
                // codes, including blank, is logged.
                if (drHeader["COMPANY_TYPE"].ToString().Trim() != "1" && drHeader["COMPANY_TYPE"].ToString().Trim() != "4" && drHeader["COMPANY_TYPE"].ToString().Trim() != "5"
                    && drHeader["COMPANY_TYPE"].ToString().Trim() != "6" && drHeader["COMPANY_TYPE"].ToString().Trim() != "9")
                {

                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isExceedsErrorMsgLimit = true;
                }

                // Only the upper bound is enforced here. With the clock in 2025, 2026 passes and
                // 2027 is logged, while any earlier year passes this check.
                if (Convert.ToInt16(drHeader["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isExceedsErrorMsgLimit = true;
                }

                // && binds tighter than ||, so this reads as "matches none of the six codes" OR
                // "is blank". A blank value already fails all six comparisons, so either half logs
                // it.
                if (drHeader["PAYER_ID"].ToString().Trim() != "7" && drHeader["PAYER_ID"].ToString().Trim() != "8" && drHeader["PAYER_ID"].ToString().Trim() != "A" && drHeader["PAYER_ID"].ToString().Trim() != "I" &&
                    drHeader["PAYER_ID"].ToString().Trim() != "G" && drHeader["PAYER_ID"].ToString().Trim() != "U" || drHeader["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isExceedsErrorMsgLimit = true;
                }

                if (drHeader["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isExceedsErrorMsgLimit = true;
                }

                // The blank test runs first and || short-circuits, so Substring(0, 1) is only
                // reached for a non-blank string. The second test then rejects a value whose raw
                // first character is a space, such as " ACME".
                if (drHeader["AUTHORISED_PERSON"].ToString().Trim() == "" || drHeader["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isExceedsErrorMsgLimit = true;
                }

                if (drHeader["COMPANYNAME"].ToString().Trim() == "" || drHeader["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isExceedsErrorMsgLimit = true;
                }

                if (drHeader["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    isExceedsErrorMsgLimit = true;
                }

                if (drHeader["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    isExceedsErrorMsgLimit = true;
                }
            }

            // Returns before any employee data is queried, so no output is produced when the
            // header is invalid.
            if (isExceedsErrorMsgLimit)
            {
                return false;
            }

            // This call is expected to fill DbConn.dbDataSet with the tables named below. A
            // failure closes the connection and surfaces as an exception rather than a false
            // result.
            bResult = objIrasReport.GetIR8SParameter(ref DbConn, false, item);

            if (!bResult)
            {
                CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }

            // DataSet.Tables returns null for a missing name, and each of these tables is
            // null-checked before it is used.
            DataTable dtMain = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"],
                dtCPF = DbConn.dbDataSet.Tables["dt_CPF"],
                dtAdditional = DbConn.dbDataSet.Tables["dt_additional_rec"],
                dtCPF_CPF = DbConn.dbDataSet.Tables["dtCPF_CPF"],
                dtRefund = DbConn.dbDataSet.Tables["dt_Refund"];

            //  Validation R per employee
            DataRow[] drCPF = null,
                drAdditional = null,
                drCPF_CPF = null,
                drRefund = null;

            // With no employee rows, nothing is appended to sbList, Session["total_8s"] is left
            // untouched, and the call still counts as a success.
            if (dtMain == null || dtMain.Rows.Count == 0) return true;

            // This is a second validation pass over every employee. It runs before any detail text
            // is built, so a single bad employee stops the whole return.
            foreach (DataRow drMain in dtMain.Rows)
            {
                // At least one of the two identifier columns must be filled in. The checks below
                // go on to validate whichever column is present.
                if (drMain["NEW_IC"].ToString().Trim() == "" && drMain["EMP_PASS_AC_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", drMain["EMP_NO"].ToString(), "2 and 3");
                    isExceedsErrorMsgLimit = true;
                }

                // A blank NEW_IC leads to the passport and work-permit checks, while a filled
                // NEW_IC goes only to ValidateNRIC.
                if (drMain["NEW_IC"].ToString().Trim() == "")
                {
                    if (drMain["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // The passport rule is only applied when an occupation is recorded.
                        // Contains is case-sensitive, so "Director" in mixed case would not match.
                        if (drMain["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!drMain["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !drMain["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                            {
                                ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", drMain["EMP_NO"].ToString(), "2 and 3");
                                isExceedsErrorMsgLimit = true;
                            }
                        }
                    }

                    if (drMain["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool isValidWP = objeSubmission.ValidateWp(drMain["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!isValidWP)
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drMain["EMP_NO"].ToString(), "3");
                            isExceedsErrorMsgLimit = true;
                        }
                    }
                }
                else
                {
                    bool isValidNric = objeSubmission.ValidateNRIC(drMain["NEW_IC"].ToString().Trim());
                    if (!isValidNric)
                    {
                        ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", drMain["EMP_NO"].ToString(), "3");
                        isExceedsErrorMsgLimit = true;
                    }
                }

                // CheckValidChars returns an empty string when the name is acceptable and
                // otherwise returns the message that is logged.
                string sInvalid = CheckValidChars("EMP_NAME", drMain["EMP_NAME"].ToString().Trim());
                if (!string.IsNullOrEmpty(sInvalid))
                {
                    ErrorLog(ErrorModule.IR8B, sInvalid, drMain["EMP_NO"].ToString(), "0");
                    isExceedsErrorMsgLimit = true;
                }

                if (drMain["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", drMain["EMP_NO"].ToString(), "4");
                    isExceedsErrorMsgLimit = true;
                }
            }

            // Any employee error stops the method here, after all employees have been checked.
            if (isExceedsErrorMsgLimit)
            {
                return false;
            }

            string sBatchIndi = ddlBatchIndi.SelectedValue;
            if (sBatchIndi == "J")
            //For Jan we can submit either "O" or "A"
            {
                sBatchIndi = "A";
            }

            // Builds one header record for each header row, using the positions given to
            // SpaceFill. For example, 8..19 is a 12-character registration-number field and
            // 269..1200 pads the record out to 1200 characters.
            foreach (DataRow drHeader in dtHeader.Rows)
            {
                sbIR8S.Append(objeSubmission.SpaceFill(1, 1, "0"));
                sbIR8S.Append(objeSubmission.SpaceFill(2, 2, drHeader["COMPANY_TYPE"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(3, 6, drHeader["YEAR"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(7, 7, drHeader["PAYER_ID"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(8, 19, drHeader["REGISTRATIONNUMBER"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(20, 49, drHeader["AUTHORISED_PERSON"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(50, 79, drHeader["DESIGNATION"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(80, 139, drHeader["COMPANYNAME"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(140, 159, drHeader["PHONENUMBER"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(160, 219, drHeader["EMAIL_ADDR"].ToString().Trim()));
                sbIR8S.Append(objeSubmission.SpaceFill(220, 220, sBatchIndi));
                // Today's date is passed to GetDateTimeString as a short date string to fill the
                // 8-character field at 221..228.
                sbIR8S.Append(objeSubmission.SpaceFill(221, 228, objeSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sbIR8S.Append(objeSubmission.SpaceFill(229, 258, ""));
                sbIR8S.Append(objeSubmission.SpaceFill(259, 268, "IR8S"));
                sbIR8S.Append(objeSubmission.SpaceFill(269, 1200, ""));

                // The API format appends the four characters backslash, r, backslash, n instead of
                // a real CR LF, so the whole return stays on one text line inside the DATA column.
                // The comparison ignores case through ToUpper.
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sbIR8S.Append("\\r\\n"); else sbIR8S.Append("\r\n");
            }

            // ir8s counts the detail records written. total8s counts employees that have CPF rows
            // but all three amounts at zero, and it feeds Session["total_8s"] below.
            int ir8s = 0,
            total8s = 0;

            foreach (DataRow drMain in dtMain.Rows)
            {
                // These are reset for each employee, so amounts never carry over from the previous
                // employee.
                double ADDITIONAL_WAGES = 0,
                    ER_VOLUNTARY = 0,
                    EE_VOLUNTARY_TOTAL = 0;

                // Single quotes in the employee number are doubled so the DataTable.Select filter
                // stays well formed, so O'NEIL becomes 'O''NEIL'. The CPF table is matched on
                // EMP_CODE and the other three tables on EMP_NO.
                if (dtCPF != null && dtCPF.Rows.Count > 0) drCPF = dtCPF.Select("EMP_CODE='" + drMain["EMP_NO"].ToString().Replace("'", "''") + "'");
                if (dtAdditional != null && dtAdditional.Rows.Count > 0) drAdditional = dtAdditional.Select("EMP_NO='" + drMain["EMP_NO"].ToString().Replace("'", "''") + "'");
                if (dtCPF_CPF != null && dtCPF_CPF.Rows.Count > 0) drCPF_CPF = dtCPF_CPF.Select("EMP_NO='" + drMain["EMP_NO"].ToString().Replace("'", "''") + "'");
                if (dtRefund != null && dtRefund.Rows.Count > 0) drRefund = dtRefund.Select("EMP_NO='" + drMain["EMP_NO"].ToString().Replace("'", "''") + "'");

                // Employees with no CPF rows are skipped without being counted in total8s. They
                // still count as reported in Session["total_8s"] below.
                if (drCPF == null || drCPF.Length == 0)
                {
                    continue;
                }
                else
                {

                    if (drRefund != null && drRefund.Length > 0)
                    {
                        for (int j = 0; j < drRefund.Length; j++)
                        {

                            if (drRefund[j]["ADD_WAGES"].ToString() == string.Empty) drRefund[j]["ADD_WAGES"] = 0;
                            EE_VOLUNTARY_TOTAL = EE_VOLUNTARY_TOTAL + Convert.ToDouble(drRefund[j]["ADD_WAGES"]);
                        }
                    }

                    // Only the first matching row supplies the two voluntary amounts, which are
                    // written later at 812..818 and 805..811.
                    if (drCPF_CPF != null && drCPF_CPF.Length > 0)
                    {

                        ADDITIONAL_WAGES = Convert.ToDouble(drCPF_CPF[0]["VOLEMPEE"]);
                        ER_VOLUNTARY = Convert.ToDouble(drCPF_CPF[0]["VOLEMPER"]);
                    }

                    // For example, amounts of 0, 0 and 0 mean no record is written and total8s
                    // goes up by one. If any of the three is non-zero, a full detail record is
                    // built.
                    if (ADDITIONAL_WAGES == 0 && ER_VOLUNTARY == 0 && EE_VOLUNTARY_TOTAL == 0)
                    {

                        total8s = total8s + 1;
                    }
                    else
                    {
                        ir8s = ir8s + 1;

                        // These lines rewrite the additional-record row in place: a blank
                        // IS_CAPPING becomes "N" and "1" becomes "Y", and a PR_CONT_STATUS of "1"
                        // becomes "Y" before it is read at the 804 field.
                        if (drAdditional[0]["IS_CAPPING"].ToString().Trim() == string.Empty) drAdditional[0]["IS_CAPPING"] = "N";

                        if (drAdditional[0]["IS_CAPPING"].ToString().Trim()
                            == "1") drAdditional[0]["IS_CAPPING"] = "Y";
                        if (drAdditional[0]["PR_CONT_STATUS"].ToString().Trim() == "1") drAdditional[0]["PR_CONT_STATUS"] = "Y";

                        // These are decimal running totals of the twelve monthly CPF groups,
                        // written at 743..784.
                        decimal tWages = 0,
                            tERCpf = 0,
                            tEECpf = 0,
                            tWages_valid = 0,
                            tERCpf_valid = 0,
                            tEECpf_valid = 0;

                        // A detail record starts with "1" where the header starts with "0". The ID
                        // type at position 2 is derived from NEW_IC by GetIDType.
                        sbIR8S.Append(objeSubmission.SpaceFill(1, 1, "1"));
                        sbIR8S.Append(objeSubmission.SpaceFill(2, 2, objeSubmission.GetIDType(drMain["NEW_IC"].ToString().Trim())));
                        sbIR8S.Append(objeSubmission.SpaceFill(3, 14, drMain["NEW_IC"].ToString().Trim()));
                        sbIR8S.Append(objeSubmission.SpaceFill(15, 94, drMain["EMP_NAME"].ToString().Trim()));

                        // The monthly section reads drCPF[0] through drCPF[11], so each employee
                        // reaching here must have at least twelve CPF rows in the order the query
                        // returns them. Each row fills six 9-character fields, and group i starts
                        // at 95 + 54 × i: group 0 starts at 95 and group 11 at 689.
                        sbIR8S.Append(objeSubmission.ZeroFill(95, 103, drCPF[0]["CPFOWAGE"].ToString(), 2, true, isNegative));            //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(104, 112, drCPF[0]["ERCPF"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(113, 121, drCPF[0]["EECPF"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(122, 130, drCPF[0]["CPFAWAGE"].ToString(), 2, true, isNegative));           //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(131, 139, drCPF[0]["CPFAER"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(140, 148, drCPF[0]["CPFAEE"].ToString(), 2, true, isNegative));             //drCPF

                        // Each monthly group is added to the totals straight after it is written,
                        // so the totals cover the same twelve rows that appear in the record.
                        tWages = Convert.ToDecimal(drCPF[0]["CPFOWAGE"]);
                        tERCpf = Convert.ToDecimal(drCPF[0]["ERCPF"]);
                        tEECpf = Convert.ToDecimal(drCPF[0]["EECPF"]);
                        tWages_valid = Convert.ToDecimal(drCPF[0]["CPFAWAGE"]);
                        tERCpf_valid = Convert.ToDecimal(drCPF[0]["CPFAER"]);
                        tEECpf_valid = Convert.ToDecimal(drCPF[0]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(149, 157, drCPF[1]["CPFOWAGE"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(158, 166, drCPF[1]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(167, 175, drCPF[1]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(176, 184, drCPF[1]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(185, 193, drCPF[1]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(194, 202, drCPF[1]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[1]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[1]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[1]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[1]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[1]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[1]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(203, 211, drCPF[2]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(212, 220, drCPF[2]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(221, 229, drCPF[2]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(230, 238, drCPF[2]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(239, 247, drCPF[2]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(248, 256, drCPF[2]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[2]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[2]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[2]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[2]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[2]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[2]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(257, 265, drCPF[3]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(266, 274, drCPF[3]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(275, 283, drCPF[3]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(284, 292, drCPF[3]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(293, 301, drCPF[3]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(302, 310, drCPF[3]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[3]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[3]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[3]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[3]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[3]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[3]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(311, 319, drCPF[4]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(320, 328, drCPF[4]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(329, 337, drCPF[4]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(338, 346, drCPF[4]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(347, 355, drCPF[4]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(356, 364, drCPF[4]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[4]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[4]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[4]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[4]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[4]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[4]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(365, 373, drCPF[5]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(374, 382, drCPF[5]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(383, 391, drCPF[5]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(392, 400, drCPF[5]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(401, 409, drCPF[5]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(410, 418, drCPF[5]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[5]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[5]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[5]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[5]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[5]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[5]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(419, 427, drCPF[6]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(428, 436, drCPF[6]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(437, 445, drCPF[6]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(446, 454, drCPF[6]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(455, 463, drCPF[6]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(464, 472, drCPF[6]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[6]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[6]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[6]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[6]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[6]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[6]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(473, 481, drCPF[7]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(482, 490, drCPF[7]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(491, 499, drCPF[7]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(500, 508, drCPF[7]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(509, 517, drCPF[7]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(518, 526, drCPF[7]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[7]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[7]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[7]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[7]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[7]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[7]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(527, 535, drCPF[8]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(536, 544, drCPF[8]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(545, 553, drCPF[8]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(554, 562, drCPF[8]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(563, 571, drCPF[8]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(572, 580, drCPF[8]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[8]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[8]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[8]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[8]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[8]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[8]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(581, 589, drCPF[9]["CPFOWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(590, 598, drCPF[9]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(599, 607, drCPF[9]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(608, 616, drCPF[9]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(617, 625, drCPF[9]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(626, 634, drCPF[9]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[9]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[9]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[9]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[9]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[9]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[9]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(635, 643, drCPF[10]["CPFOWAGE"].ToString(), 2, true, isNegative));            //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(644, 652, drCPF[10]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(653, 661, drCPF[10]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(662, 670, drCPF[10]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(671, 679, drCPF[10]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(680, 688, drCPF[10]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[10]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[10]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[10]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[10]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[10]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[10]["CPFAEE"]);

                        sbIR8S.Append(objeSubmission.ZeroFill(689, 697, drCPF[11]["CPFOWAGE"].ToString(), 2, true, isNegative));            //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(698, 706, drCPF[11]["ERCPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(707, 715, drCPF[11]["EECPF"].ToString(), 2, true, isNegative));                //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(716, 724, drCPF[11]["CPFAWAGE"].ToString(), 2, true, isNegative));             //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(725, 733, drCPF[11]["CPFAER"].ToString(), 2, true, isNegative));               //drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(734, 742, drCPF[11]["CPFAEE"].ToString(), 2, true, isNegative));               //drCPF

                        tWages = tWages + Convert.ToDecimal(drCPF[11]["CPFOWAGE"]);
                        tERCpf = tERCpf + Convert.ToDecimal(drCPF[11]["ERCPF"]);
                        tEECpf = tEECpf + Convert.ToDecimal(drCPF[11]["EECPF"]);
                        tWages_valid = tWages_valid + Convert.ToDecimal(drCPF[11]["CPFAWAGE"]);
                        tERCpf_valid = tERCpf_valid + Convert.ToDecimal(drCPF[11]["CPFAER"]);
                        tEECpf_valid = tEECpf_valid + Convert.ToDecimal(drCPF[11]["CPFAEE"]);

                        // Totals use 7-character fields and pass 0 where the monthly fields pass 2
                        // as the fourth ZeroFill argument. Only the two employee-share totals are
                        // rounded up, so 1234.01 becomes 1235 while 1234.00 stays 1234.
                        sbIR8S.Append(objeSubmission.ZeroFill(743, 749, tWages.ToString(), 0, true, isNegative));                            //total drCPF 
                        sbIR8S.Append(objeSubmission.ZeroFill(750, 756, tERCpf.ToString(), 0, true, isNegative));                            //total drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(757, 763, Math.Ceiling(tEECpf).ToString(), 0, true, isNegative));              //total drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(764, 770, tWages_valid.ToString(), 0, true, isNegative));                      //total drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(771, 777, tERCpf_valid.ToString(), 0, true, isNegative));                      //total drCPF
                        sbIR8S.Append(objeSubmission.ZeroFill(778, 784, Math.Ceiling(tEECpf_valid).ToString(), 0, true, isNegative));        //total drCPF

                        // The additional-record section reads drAdditional[0], so at least one
                        // additional row must match the employee. It writes two 8-character dates
                        // and a one-character flag, followed by a blank at 802.
                        sbIR8S.Append(objeSubmission.SpaceFill(785, 792, objeSubmission.GetDateTimeString(drAdditional[0]["OVERSEA_FROM"].ToString())));     //drAdditional
                        sbIR8S.Append(objeSubmission.SpaceFill(793, 800, objeSubmission.GetDateTimeString(drAdditional[0]["OVERSEA_TO"].ToString())));       //drAdditional
                        sbIR8S.Append(objeSubmission.SpaceFill(801, 801, drAdditional[0]["OVERSEA_CONTRIBUTE"].ToString()));                                //drAdditional

                        sbIR8S.Append(objeSubmission.SpaceFill(802, 802, " "));

                        string sRenounce = string.Empty;

                        // Position 803 is "Y" when the RENOUNCEMENT_SPR date, or PR_APPROVE_DATE
                        // if that is empty, falls on or after 1 January two years before
                        // item.sYear. For sYear "2024" the cutoff is 01/01/2022. That string
                        // parses the same whether the culture puts day or month first.
                        if (drAdditional[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                        {
                            if (Convert.ToDateTime(drAdditional[0]["RENOUNCEMENT_SPR"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                            {
                                sbIR8S.Append(objeSubmission.SpaceFill(803, 803, "Y"));
                                sRenounce = "Y";
                            }
                            else
                            {
                                sbIR8S.Append(objeSubmission.SpaceFill(803, 803, ""));
                            }
                        }
                        else
                        {
                            if (drMain["PR_APPROVE_DATE"].ToString().Trim() == "") sbIR8S.Append(objeSubmission.SpaceFill(803, 803, ""));
                            else if (Convert.ToDateTime(drMain["PR_APPROVE_DATE"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                            {
                                sbIR8S.Append(objeSubmission.SpaceFill(803, 803, "Y"));
                                sRenounce = "Y";
                            }
                            else
                            {
                                sbIR8S.Append(objeSubmission.SpaceFill(803, 803, ""));
                            }
                        }

                        // Position 804 depends on 803. It stays blank unless sRenounce is "Y".
                        // After that, "1" or "Y" gives "Y", "2" or "N" gives "N", and any other
                        // value gives a blank.
                        string sContribute = drAdditional[0]["PR_CONT_STATUS"].ToString().Trim();

                        if (sContribute != string.Empty)
                        {
                            if (sRenounce == string.Empty)
                            {
                                sbIR8S.Append(objeSubmission.SpaceFill(804, 804, ""));
                            }
                            else
                            {
                                if (sContribute == "1" || sContribute == "Y") sbIR8S.Append(objeSubmission.SpaceFill(804, 804, "Y"));
                                else if (sContribute == "2" || sContribute == "N") sbIR8S.Append(objeSubmission.SpaceFill(804, 804, "N"));
                                else sbIR8S.Append(objeSubmission.SpaceFill(804, 804, ""));
                            }
                        }
                        else
                        {
                            // When PR_CONT_STATUS is empty, the value is taken from the employee
                            // row instead. A marked 803 gives "Y" only if the approval year is
                            // after 1900 and FUND_LEVY is exactly "PR_ER", and "N" otherwise.
                            if (drMain["PR_APPROVE_DATE"].ToString().Trim() == "") sbIR8S.Append(objeSubmission.SpaceFill(804, 804, ""));
                            else
                            {
                                if (sRenounce == string.Empty)
                                {
                                    sbIR8S.Append(objeSubmission.SpaceFill(804, 804, ""));
                                }
                                else
                                {
                                    if (Convert.ToDateTime(drMain["PR_APPROVE_DATE"]).Year > 1900 && drMain["FUND_LEVY"].ToString().Trim() == "PR_ER")
                                        sbIR8S.Append(objeSubmission.SpaceFill(804, 804, "Y"));
                                    else sbIR8S.Append(objeSubmission.SpaceFill(804, 804, "N"));
                                }
                            }

                        }

                        // This ZeroFill overload takes no decimal-place argument, unlike the
                        // monthly CPF fields above.
                        sbIR8S.Append(objeSubmission.ZeroFill(805, 811, ER_VOLUNTARY.ToString(), true, isNegative));            //Voluntary ER CPF       
                        sbIR8S.Append(objeSubmission.ZeroFill(812, 818, ADDITIONAL_WAGES.ToString(), true, isNegative));                //Voluntary WAGES 
                        // The refund section reads drRefund[0] to drRefund[2], so at least three
                        // refund rows must match the employee. Each row fills a 75-character
                        // block: 819..893, 894..968 and 969..1043.
                        sbIR8S.Append(objeSubmission.ZeroFill(819, 825, drRefund[0]["ADD_WAGES"].ToString(), true, isNegative));
                        // Each block holds the additional wages, three 8-character dates, then the
                        // employer refund, interest and date, then the employee refund, interest
                        // and date.
                        sbIR8S.Append(objeSubmission.SpaceFill(826, 833, objeSubmission.GetDateTimeString(drRefund[0]["ADD_FROM_DATE"].ToString())));             //From Date
                        sbIR8S.Append(objeSubmission.SpaceFill(834, 841, objeSubmission.GetDateTimeString(drRefund[0]["ADD_TO_DATE"].ToString())));               //To Date
                        sbIR8S.Append(objeSubmission.SpaceFill(842, 849, objeSubmission.GetDateTimeString(drRefund[0]["ADD_PAY_DATE"].ToString())));

                        sbIR8S.Append(objeSubmission.ZeroFill(850, 856, drRefund[0]["ER_REFUND"].ToString(), true, isNegative));         //Voluntary ADD_ER_REFUND
                        sbIR8S.Append(objeSubmission.ZeroFill(857, 863, drRefund[0]["ER_INT"].ToString(), true, isNegative));            //Voluntary ADD_ER_INT
                        sbIR8S.Append(objeSubmission.SpaceFill(864, 871, objeSubmission.GetDateTimeString(drRefund[0]["REFUND_ER_DATE"].ToString())));          //Voluntary ADD_ER_PAID_DATE


                        sbIR8S.Append(objeSubmission.ZeroFill(872, 878, drRefund[0]["EE_REFUND"].ToString(), true, isNegative));         //Voluntary ADD_EE_REFUND
                        sbIR8S.Append(objeSubmission.ZeroFill(879, 885, drRefund[0]["EE_INT"].ToString(), true, isNegative));            //Voluntary ADD_EE_INT
                        sbIR8S.Append(objeSubmission.SpaceFill(886, 893, objeSubmission.GetDateTimeString(drRefund[0]["REFUND_EE_DATE"].ToString())));          //Voluntary ADD_EE_PAID_DATE



                        // This is the second refund block, laid out exactly like the first but 75
                        // positions later.
                        sbIR8S.Append(objeSubmission.ZeroFill(894, 900, drRefund[1]["ADD_WAGES"].ToString(), true, isNegative));
                        sbIR8S.Append(objeSubmission.SpaceFill(901, 908, objeSubmission.GetDateTimeString(drRefund[1]["ADD_FROM_DATE"].ToString())));             //From Date
                        sbIR8S.Append(objeSubmission.SpaceFill(909, 916, objeSubmission.GetDateTimeString(drRefund[1]["ADD_TO_DATE"].ToString())));               //To Date
                        sbIR8S.Append(objeSubmission.SpaceFill(917, 924, objeSubmission.GetDateTimeString(drRefund[1]["ADD_PAY_DATE"].ToString())));

                        sbIR8S.Append(objeSubmission.ZeroFill(925, 931, drRefund[1]["ER_REFUND"].ToString(), true, isNegative));         //Voluntary ADD_ER_REFUND
                        sbIR8S.Append(objeSubmission.ZeroFill(932, 938, drRefund[1]["ER_INT"].ToString(), true, isNegative));            //Voluntary ADD_ER_INT
                        sbIR8S.Append(objeSubmission.SpaceFill(939, 946, objeSubmission.GetDateTimeString(drRefund[1]["REFUND_ER_DATE"].ToString())));          //Voluntary ADD_ER_PAID_DATE


                        sbIR8S.Append(objeSubmission.ZeroFill(947, 953, drRefund[1]["EE_REFUND"].ToString(), true, isNegative));         //Voluntary ADD_EE_REFUND
                        sbIR8S.Append(objeSubmission.ZeroFill(954, 960, drRefund[1]["EE_INT"].ToString(), true, isNegative));            //Voluntary ADD_EE_INT
                        sbIR8S.Append(objeSubmission.SpaceFill(961, 968, objeSubmission.GetDateTimeString(drRefund[1]["REFUND_EE_DATE"].ToString())));          //Voluntary ADD_EE_PAID_DATE




                        // This is the third and last refund block, ending at 1043.
                        sbIR8S.Append(objeSubmission.ZeroFill(969, 975, drRefund[2]["ADD_WAGES"].ToString(), true, isNegative));
                        sbIR8S.Append(objeSubmission.SpaceFill(976, 983, objeSubmission.GetDateTimeString(drRefund[2]["ADD_FROM_DATE"].ToString())));             //From Date
                        sbIR8S.Append(objeSubmission.SpaceFill(984, 991, objeSubmission.GetDateTimeString(drRefund[2]["ADD_TO_DATE"].ToString())));               //To Date
                        sbIR8S.Append(objeSubmission.SpaceFill(992, 999, objeSubmission.GetDateTimeString(drRefund[2]["ADD_PAY_DATE"].ToString())));

                        sbIR8S.Append(objeSubmission.ZeroFill(1000, 1006, drRefund[2]["ER_REFUND"].ToString(), true, isNegative));         //Voluntary ADD_ER_REFUND
                        sbIR8S.Append(objeSubmission.ZeroFill(1007, 1013, drRefund[2]["ER_INT"].ToString(), true, isNegative));            //Voluntary ADD_ER_INT
                        sbIR8S.Append(objeSubmission.SpaceFill(1014, 1021, objeSubmission.GetDateTimeString(drRefund[2]["REFUND_ER_DATE"].ToString())));          //Voluntary ADD_ER_PAID_DATE


                        sbIR8S.Append(objeSubmission.ZeroFill(1022, 1028, drRefund[2]["EE_REFUND"].ToString(), true, isNegative));         //Voluntary ADD_EE_REFUND
                        sbIR8S.Append(objeSubmission.ZeroFill(1029, 1035, drRefund[2]["EE_INT"].ToString(), true, isNegative));            //Voluntary ADD_EE_INT
                        sbIR8S.Append(objeSubmission.SpaceFill(1036, 1043, objeSubmission.GetDateTimeString(drRefund[2]["REFUND_EE_DATE"].ToString())));          //Voluntary ADD_EE_PAID_DATE



                        // Blank padding from 1044 to 1200 brings the detail record to the same
                        // 1200-character width as the header.
                        sbIR8S.Append(objeSubmission.SpaceFill(1044, 1150, " "));

                        sbIR8S.Append(objeSubmission.SpaceFill(1151, 1200, " "));

                        // Uses the same line-ending rule as the header record, so both kinds of
                        // record are separated the same way within one format.
                        if (sFormat.ToUpper() == "EINCOMETAXAPI") sbIR8S.Append("\\r\\n"); else sbIR8S.Append("\r\n");

                        // In the API format, each written detail record also adds a row to
                        // dtIrasDataEmpNo, keyed by employee code and NEW_IC. Employees skipped
                        // for zero amounts or missing CPF rows get no row.
                        if (sFormat.ToUpper() == "EINCOMETAXAPI")
                        {
                            DataRow drIras8A = dtIrasDataEmpNo.NewRow();
                            drIras8A["EMPCODE"] = drMain["EMP_NO"].ToString().Trim();
                            drIras8A["ID"] = drMain["NEW_IC"].ToString().Trim();
                            drIras8A["DOCUMENTID"] = "IR8S";

                            // ACTIVE is "T" when either query string is non-empty and "F" when
                            // both are empty.
                            if ((PayrollSession.XQuery + EMSGlobal.UserQuery()) != string.Empty) drIras8A["ACTIVE"] = "T";
                            else drIras8A["ACTIVE"] = "F";

                            dtIrasDataEmpNo.Rows.Add(drIras8A);
                        }
                    }
                }

            }
            // The count is all employee rows minus those with zero amounts. For example, 10 rows
            // with 3 zero-amount and 2 without CPF rows gives "7", although 5 detail records were
            // written.
            Session["total_8s"] = (dtMain.Rows.Count - total8s).ToString();
            // The text is only handed on when the count above is positive. sbList and fileNameLsit
            // are appended in step, so each builder lines up with the file name at the same index.
            if (dtMain != null && dtMain.Rows.Count > 0 && dtMain.Rows.Count - total8s > 0)
            {
                sbList.Add(sbIR8S);
                fileNameLsit.Add(txtIR8S.Text);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // The whole return, header included, goes into one DATA row. TOTAL is the
                    // number of employee rows returned by the query, not the number of detail
                    // records written.
                    DataRow drIras8A = dtIrasData.NewRow();
                    drIras8A["DATA"] = sbIR8S.ToString();
                    drIras8A["NAME"] = "S";
                    drIras8A["TOTAL"] = dtMain.Rows.Count;

                    dtIrasData.Rows.Add(drIras8A);
                }
            }
            else
            {
                // The builder is emptied so that a header with no detail records is not kept. The
                // method still returns true, so an empty return is not treated as a failure.
                sbIR8S.Clear();
            }

            return true;

        }
    }
}
