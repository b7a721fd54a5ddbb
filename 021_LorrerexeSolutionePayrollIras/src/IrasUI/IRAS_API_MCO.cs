/*
 * Builds the IR8S fixed-width submission text for employees who have voluntary CPF contributions
 * or additional wages, after checking the employer header rows and each employee's ID and name.
 * Both check loops log every problem through ErrorLog and then return false, so nothing is emitted
 * unless all rows pass. DbConn.dbDataSet is replaced and then filled by GetIR8SParameter, whose
 * named tables supply the main employee rows, twelve CPF rows per employee, additional records,
 * voluntary contributions and refunds. One header line and one line per qualifying employee, each
 * filled out to column 1200, are appended to a StringBuilder. That builder goes to sbList with its
 * file name, and for the EINCOMETAXAPI format also into DataTables the caller passes in, while
 * PadRows supplies blank rows so fixed indexes can be read when matches are missing.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{

    public partial class IRAS_API_MCO : EPayrollBasePage
    {
        /// <summary>
        /// Get Iras data. Return false if error happened.
        /// </summary>
        private bool GetIR8S2015(CommonClass item,DataTable dtIrasData = null,DataTable dtIrasDataEmpNo = null)
        {

            // GetIR8S2015 returns false when any header or employee check fails and true
            // otherwise, and it throws when the parameter query fails, so a true result alone does
            // not mean text was produced. The three item fields are set first because item is
            // handed to both GeteSubmissionHeader and GetIR8SParameter below.
            item.sEmployeeList = Api_IR8S_All;
            item.sEmp2 = Api_IR8S_All;
            item.sEmpAll_SP = Api_IR8S;

            // A fresh DataSet replaces whatever DbConn held, so the tables read by name after
            // GetIR8SParameter come only from this call.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT iras = new IRAS_REPORT();
            IRAS_eSubmission iras_eSubmission = new IRAS_eSubmission();


            // bErr gathers failures from both check loops; the first loop returns as soon as it is
            // set, so the employee loop always starts with it false.
            bool bErr = false;
            // bSub_minus is passed unchanged to every ZeroFill call, so item.IsNegative governs
            // how every amount in the text is written.
            bool bSub_minus = item.IsNegative;


            #region Validation

            DataTable dt = new DataTable();
            // GeteSubmissionHeader fills dt with the employer header rows; the header validation
            // loop and the header record loop both walk these same rows.
            bResult = iras.GeteSubmissionHeader(ref DbConn, false, item, ref dt);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }

            // sbSqlx collects the whole submission: header lines first, then one record per
            // employee that passes the skip test further down.
            StringBuilder sbSqlx = new StringBuilder();



            // Every header row is checked and every problem logged before the single return after
            // the loop, so the user sees all header errors from one run; ErrorLog receives the
            // module, the message, HEADER as the key and a field number.
            foreach (DataRow drt in dt.Rows)
            {


                // The trimmed type must be one of 1, 4, 5, 6 or 9; for example "6" and " 6 " pass,
                // while "2" or an empty value fail.
                if (drt["COMPANY_TYPE"].ToString().Trim() != "1" && drt["COMPANY_TYPE"].ToString().Trim() != "4" && drt["COMPANY_TYPE"].ToString().Trim() != "5" && drt["COMPANY_TYPE"].ToString().Trim() != "6" && drt["COMPANY_TYPE"].ToString().Trim() != "9")
                { ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2"); bErr = true; }

                // Only an upper bound is tested: with current year N, a YEAR of N+1 passes and N+2
                // fails, and Convert.ToInt16 throws if YEAR is not a whole number.
                if (Convert.ToInt16(drt["YEAR"]) > DateTime.Now.Year + 1) //Allow 1 year advance
                { ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3"); bErr = true; }

                // Because && binds tighter than ||, the test reads as "not any of the six codes,
                // or empty"; a blank value already fails the first part, so the accepted set is
                // exactly 7, 8, A, I, G and U after trimming.
                if (drt["PAYER_ID"].ToString().Trim() != "7" && drt["PAYER_ID"].ToString().Trim() != "8" &&
                    drt["PAYER_ID"].ToString().Trim() != "A" && drt["PAYER_ID"].ToString().Trim() != "I" &&
                    drt["PAYER_ID"].ToString().Trim() != "G" && drt["PAYER_ID"].ToString().Trim() != "U" || drt["PAYER_ID"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4"); bErr = true; }

                if (drt["REGISTRATIONNUMBER"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5"); bErr = true; }

                // The Trim test runs first, so Substring(0, 1) is reached only when the raw text
                // has at least one character and cannot throw; " ABC" fails on its leading space,
                // while "ABC " passes.
                if (drt["AUTHORISED_PERSON"].ToString().Trim() == "" || drt["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                { ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6"); bErr = true; }

                // Same two-part rule as the authorised person: blank, or starting with a space,
                // fails.
                if (drt["COMPANYNAME"].ToString().Trim() == "" || drt["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                { ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8"); bErr = true; }

                if (drt["PHONENUMBER"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7"); bErr = true; }

                if (drt["EMAIL_ADDR"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6"); bErr = true; }

            }//end foreach

            // Any header failure stops here, before GetIR8SParameter runs, so no employee data is
            // queried for a bad header.
            if (bErr) return false;//Error

            #endregion //END: Validation


            #region  SP to get data

            // GetIR8SParameter fills DbConn.dbDataSet with the tables read next; unlike the
            // checks, a failure here closes the connection and throws with DbConn's message
            // instead of returning false.
            bResult = iras.GetIR8SParameter(ref DbConn, false, item);
            if (!bResult)
            {
                this.CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }


            // Tables are looked up by name, so a missing name yields null; each secondary table is
            // searched below only when it is non-null and has rows.
            DataTable dtm_IR8S_MAIN = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"];
            DataTable dtm_CPF = DbConn.dbDataSet.Tables["dt_CPF"];
            DataTable dtm_additional_rec = DbConn.dbDataSet.Tables["dt_additional_rec"];
            DataTable Vol_CPF = DbConn.dbDataSet.Tables["dtCPF_CPF"];
            DataTable dt_Refund = DbConn.dbDataSet.Tables["dt_Refund"];
            DataRow[] Record_CPF = null;
            DataRow[] Record_AD = null;
            DataRow[] Record_V_CPF = null;
            DataRow[] Record_refund = null;


            // With no main rows the method reports success without adding anything to sbList, so
            // callers get no IR8S text, not even a header.
            if (dtm_IR8S_MAIN == null || dtm_IR8S_MAIN.Rows.Count == 0) return true;


            // Each employee row is checked and every problem logged before the single return after
            // the loop; an error is raised when both NEW_IC and EMP_PASS_AC_NO are blank, and
            // ErrorLog gets the IR8B module with the employee number as key.
            foreach (DataRow drt in dtm_IR8S_MAIN.Rows)
            {
                //ID No. is mandatory
                if (drt["NEW_IC"].ToString().Trim() == ""
                        && drt["EMP_PASS_AC_NO"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", drt["EMP_NO"].ToString(), "2 and 3"); bErr = true; }

                //USE NRIC if given
                if (drt["NEW_IC"].ToString().Trim() == "")
                {
                    // The passport rule applies only when NRIC is blank, and it passes only if the
                    // occupation text contains "DIRECTOR" or "SEAMAN".
                    if (drt["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        // An empty occupation passes, and the match is case-sensitive, so
                        // "director" in lower case would still raise the error.
                        if (drt["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            if (!drt["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !drt["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                            {
                                ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", drt["EMP_NO"].ToString(), "2 and 3"); bErr = true;
                            }
                        }
                    }


                    // With NRIC blank, a non-empty permit number must pass ValidateWp; a
                    // passport-only employee skips this check.
                    if (drt["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        bool true_WP = iras_eSubmission.ValidateWp(drt["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!true_WP) { ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drt["EMP_NO"].ToString(), "3"); bErr = true; }
                    }
                }
                else
                {
                    // When NEW_IC is present only it is validated; the passport and permit columns
                    // are not examined.
                    bool true_WP = iras_eSubmission.ValidateNRIC(drt["NEW_IC"].ToString().Trim());
                    if (!true_WP) { ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", drt["EMP_NO"].ToString(), "3"); bErr = true; }
                }
                //Emp Name is mandatory
                string msg = CheckValidChars("EMP_NAME", drt["EMP_NAME"].ToString().Trim());
                // CheckValidChars returns a message only when EMP_NAME has characters it rejects;
                // an empty result means the name passed.
                if (!string.IsNullOrEmpty(msg)) { ErrorLog(ErrorModule.IR8B, msg, drt["EMP_NO"].ToString(), "0"); bErr = true; }

                // Blank is tested on the trimmed name, so a name made only of spaces fails here.
                if (drt["EMP_NAME"].ToString().Trim() == "") { ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", drt["EMP_NO"].ToString(), "4"); bErr = true; }


            }//end foreach

            // No text has been appended to sbSqlx yet, so returning false leaves sbList and the
            // output tables untouched.
            if (bErr)
            {
                return false;
            }

            String Batch_Indi;
            // The batch indicator written at column 220 comes from the page's dropdown, with the
            // value J written as A.
            Batch_Indi = ddlBatchIndi.SelectedValue;
            if (Batch_Indi == "J") Batch_Indi = "A";

            //MAIN HEADER

            foreach (DataRow drt in dt.Rows)
            {
                // Each SpaceFill call names an inclusive column range and the ranges run back to
                // back from 1 to 1200, so every call must yield exactly end - start + 1 characters
                // (20 to 49 is 30) for later fields to stay in their columns.
                sbSqlx.Append(iras_eSubmission.SpaceFill(1, 1, "0"));
                //Value 0(zero); indicates that it is FILING
                sbSqlx.Append(iras_eSubmission.SpaceFill(2, 2, drt["COMPANY_TYPE"].ToString().Trim()));
                //Value 1 Mindef; 4 Government Department; 5 Statutory Board; 6 Private Sector; 9 Other
                sbSqlx.Append(iras_eSubmission.SpaceFill(3, 6, drt["YEAR"].ToString().Trim()));
                //Based year for submission filing
                sbSqlx.Append(iras_eSubmission.SpaceFill(7, 7, drt["PAYER_ID"].ToString().Trim()));
                //Value 7: FIN; 8: Foreign Identification No; A: ACR; I: ABR; G: GST No.; U: UEN No
                sbSqlx.Append(iras_eSubmission.SpaceFill(8, 19, drt["REGISTRATIONNUMBER"].ToString().Trim()));
                //Company’s registration no, if CPF no. can also use the CPF no.
                sbSqlx.Append(iras_eSubmission.SpaceFill(20, 49, drt["AUTHORISED_PERSON"].ToString().Trim()));
                //Name of employer’s authorised person
                sbSqlx.Append(iras_eSubmission.SpaceFill(50, 79, drt["DESIGNATION"].ToString().Trim()));
                //Designation of authorised person
                sbSqlx.Append(iras_eSubmission.SpaceFill(80, 139, drt["COMPANYNAME"].ToString().Trim()));
                //Name of Employer
                sbSqlx.Append(iras_eSubmission.SpaceFill(140, 159, drt["PHONENUMBER"].ToString().Trim()));
                //Telephone no. of the Employer which ETF can contact
                sbSqlx.Append(iras_eSubmission.SpaceFill(160, 219, drt["EMAIL_ADDR"].ToString().Trim()));
                //Email address of Employer to whom all return communication & etc. to be sent

                sbSqlx.Append(iras_eSubmission.SpaceFill(220, 220, Batch_Indi));
                // The creation date in columns 221 to 228 is today's short date string passed
                // through GetDateTimeString, so the input text depends on the server's culture
                // settings.
                sbSqlx.Append(iras_eSubmission.SpaceFill(221, 228, iras_eSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(229, 258, "")); //(Blank if not applicable)
                // Columns 259 to 268 carry the form code IR8S, and 269 to 1200 are blank-filled so
                // the header reaches the same last column as an employee record.
                sbSqlx.Append(iras_eSubmission.SpaceFill(259, 268, "IR8S"));
                sbSqlx.Append(iras_eSubmission.SpaceFill(269, 1200, ""));

                // For EINCOMETAXAPI the escaped literal appends the four characters backslash, r,
                // backslash, n as plain text rather than a real line break; every other format
                // gets a true CR LF. Each employee record ends the same way.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sbSqlx.Append("\\r\\n");
                else
                    sbSqlx.Append("\r\n");
            }//HEADER record processing ends


            //START Submissions

            short total_8s = 0;
            short total_count = 0;
            // Employee records are written in the order of the dtm_IR8S_MAIN rows, each matched to
            // the other tables on its EMP_NO (EMP_CODE in the CPF table).
            foreach (DataRow drt in dtm_IR8S_MAIN.Rows)
            {
                // The voluntary amounts and the additional wages total are reset for each employee
                // and decide below whether the employee is written at all.
                double demp_Vol_EE = 0, demp_Vol_ER = 0, demp_Add_wages = 0;
                // DataTable.Select returns an empty array, not null, when no row matches.
                if (dtm_CPF != null && dtm_CPF.Rows.Count > 0) Record_CPF = dtm_CPF.Select("EMP_CODE='" + drt["EMP_NO"].ToString() + "'");
                if (dtm_additional_rec != null && dtm_additional_rec.Rows.Count > 0) Record_AD = dtm_additional_rec.Select("EMP_NO='" + drt["EMP_NO"].ToString() + "'");
                if (Vol_CPF != null && Vol_CPF.Rows.Count > 0) Record_V_CPF = Vol_CPF.Select("EMP_NO='" + drt["EMP_NO"].ToString() + "'");
                if (dt_Refund != null && dt_Refund.Rows.Count > 0) Record_refund = dt_Refund.Select("EMP_NO='" + drt["EMP_NO"].ToString() + "'");

                // The CPF section reads Record_CPF[0] through [11], so any employee reaching it
                // needs twelve matching CPF rows in the order the query returns them.
                if (Record_CPF == null) { continue; }

                if (Record_refund != null && Record_refund.Length > 0)
                {
                    for (int i = 0; i < Record_refund.Length; i++)
                    {
                        // An empty ADD_WAGES cell is overwritten with 0 in the row itself, so the
                        // sum can convert it and the same row later writes 0 at column 819 instead
                        // of an empty value.
                        if (Record_refund[i]["ADD_WAGES"].ToString() == string.Empty) Record_refund[i]["ADD_WAGES"] = 0;
                        // Every refund row counts toward the total; for example 300 plus an empty
                        // cell gives 300.
                        demp_Add_wages += Convert.ToDouble(Record_refund[i]["ADD_WAGES"]);
                    }
                }
                if (Record_V_CPF != null && Record_V_CPF.Length > 0)
                {
                    demp_Vol_EE = Convert.ToDouble(Record_V_CPF[0]["VOLEMPEE"]);
                    demp_Vol_ER = Convert.ToDouble(Record_V_CPF[0]["VOLEMPER"]);
                }

                // An employee with no voluntary employee amount, no voluntary employer amount and
                // no additional wages gets no record, and total_8s counts them for the session
                // figure after the loop; vol EE 0, vol ER 0 and add wages 150 is still written.
                if (demp_Vol_EE == 0 && demp_Vol_ER == 0 && demp_Add_wages == 0)
                {
                    total_8s += 1;
                    continue;
                }
                else
                    total_count += 1;
                // PadRows guarantees that Record_AD[0] exists; with no additional-record match it
                // is a blank row, so the flags, oversea dates and renouncement date read below are
                // all empty.
                Record_AD = PadRows(Record_AD, 1, new string[0], new[] { "IS_CAPPING", "PR_CONT_STATUS", "OVERSEA_FROM", "OVERSEA_TO", "OVERSEA_CONTRIBUTE", "RENOUNCEMENT_SPR" });
                // A stored "2" is written as "N" and a stored "1" as "Y".
                if (Record_AD[0]["IS_CAPPING"].ToString().Trim() == "2") Record_AD[0]["IS_CAPPING"] = "N";
                if (Record_AD[0]["PR_CONT_STATUS"].ToString().Trim() == "2") Record_AD[0]["PR_CONT_STATUS"] = "N";
                if (Record_AD[0]["IS_CAPPING"].ToString().Trim() == "1") Record_AD[0]["IS_CAPPING"] = "Y";
                // After this mapping the status test for column 804 sees Y or N for a stored 1 or
                // 2; any other value passes through unchanged.
                if (Record_AD[0]["PR_CONT_STATUS"].ToString().Trim() == "1") Record_AD[0]["PR_CONT_STATUS"] = "Y";

                /* Calulate Total amounts of Contribution*/
                decimal Total_CPFOWAGE = 0;
                // Six running totals, reset for each employee, add up the twelve CPF rows for the
                // summary fields at columns 743 to 784.
                decimal Total_ERCPF = 0;
                decimal Total_EECPF = 0;
                decimal Total_CPFAWAGE = 0;
                decimal Total_CPFAER = 0;
                decimal Total_CPFAEE = 0;






                /* General Information*/
                sbSqlx.Append(iras_eSubmission.SpaceFill(1, 1, "1"));
                //Value 1 indicates Employee Information
                string sIdNo = drt["NEW_IC"].ToString().Trim() != "" ? drt["NEW_IC"].ToString().Trim() : drt["EMP_PASS_AC_NO"].ToString().Trim();
                // With an NRIC present, the type comes from GetIDType on that number; without one,
                // the permit number is written under the fixed type 4.
                sbSqlx.Append(iras_eSubmission.SpaceFill(2, 2, drt["NEW_IC"].ToString().Trim() != "" ? iras_eSubmission.GetIDType(sIdNo) : "4"));
                //Indicator for ID No, 1 - FIN, 2 – Work Permit
                sbSqlx.Append(iras_eSubmission.SpaceFill(3, 14, sIdNo));
                //NRIC, FIN or WP number
                sbSqlx.Append(iras_eSubmission.SpaceFill(15, 94, drt["EMP_NAME"].ToString().Trim()));
                /* END General Information*/

                /* Start CPF */
                sbSqlx.Append(iras_eSubmission.ZeroFill(95, 103, Record_CPF[0]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                // Each CPF row fills six 9-column fields written with 2 decimal places, 54 columns
                // per row, so row k starts at column 95 + 54k: row 1 starts at 149 and row 11 at
                // 689, ending at 742.
                sbSqlx.Append(iras_eSubmission.ZeroFill(104, 112, Record_CPF[0]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(113, 121, Record_CPF[0]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(122, 130, Record_CPF[0]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(131, 139, Record_CPF[0]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(140, 148, Record_CPF[0]["CPFAEE"].ToString(), 2, true, bSub_minus));
                // Totals are summed as decimal from the raw cells rather than the filled text,
                // keeping full precision until the summary; a DBNull cell makes Convert.ToDecimal
                // throw.
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[0]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[0]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[0]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[0]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[0]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[0]["CPFAEE"]);


                // Row 1 repeats the same six fields, 54 columns further right.
                sbSqlx.Append(iras_eSubmission.ZeroFill(149, 157, Record_CPF[1]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(158, 166, Record_CPF[1]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(167, 175, Record_CPF[1]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(176, 184, Record_CPF[1]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(185, 193, Record_CPF[1]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(194, 202, Record_CPF[1]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[1]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[1]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[1]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[1]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[1]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[1]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(203, 211, Record_CPF[2]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(212, 220, Record_CPF[2]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(221, 229, Record_CPF[2]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(230, 238, Record_CPF[2]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(239, 247, Record_CPF[2]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(248, 256, Record_CPF[2]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[2]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[2]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[2]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[2]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[2]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[2]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(257, 265, Record_CPF[3]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(266, 274, Record_CPF[3]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(275, 283, Record_CPF[3]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(284, 292, Record_CPF[3]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(293, 301, Record_CPF[3]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(302, 310, Record_CPF[3]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[3]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[3]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[3]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[3]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[3]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[3]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(311, 319, Record_CPF[4]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(320, 328, Record_CPF[4]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(329, 337, Record_CPF[4]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(338, 346, Record_CPF[4]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(347, 355, Record_CPF[4]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(356, 364, Record_CPF[4]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[4]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[4]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[4]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[4]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[4]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[4]["CPFAEE"]);


                // Row 5 starts at 95 + 54 × 5 = 365.
                sbSqlx.Append(iras_eSubmission.ZeroFill(365, 373, Record_CPF[5]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(374, 382, Record_CPF[5]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(383, 391, Record_CPF[5]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(392, 400, Record_CPF[5]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(401, 409, Record_CPF[5]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(410, 418, Record_CPF[5]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[5]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[5]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[5]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[5]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[5]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[5]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(419, 427, Record_CPF[6]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(428, 436, Record_CPF[6]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(437, 445, Record_CPF[6]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(446, 454, Record_CPF[6]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(455, 463, Record_CPF[6]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(464, 472, Record_CPF[6]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[6]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[6]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[6]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[6]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[6]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[6]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(473, 481, Record_CPF[7]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(482, 490, Record_CPF[7]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(491, 499, Record_CPF[7]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(500, 508, Record_CPF[7]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(509, 517, Record_CPF[7]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(518, 526, Record_CPF[7]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[7]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[7]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[7]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[7]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[7]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[7]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(527, 535, Record_CPF[8]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(536, 544, Record_CPF[8]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(545, 553, Record_CPF[8]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(554, 562, Record_CPF[8]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(563, 571, Record_CPF[8]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(572, 580, Record_CPF[8]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[8]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[8]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[8]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[8]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[8]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[8]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(581, 589, Record_CPF[9]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(590, 598, Record_CPF[9]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(599, 607, Record_CPF[9]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(608, 616, Record_CPF[9]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(617, 625, Record_CPF[9]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(626, 634, Record_CPF[9]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[9]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[9]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[9]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[9]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[9]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[9]["CPFAEE"]);


                sbSqlx.Append(iras_eSubmission.ZeroFill(635, 643, Record_CPF[10]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(644, 652, Record_CPF[10]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(653, 661, Record_CPF[10]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(662, 670, Record_CPF[10]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(671, 679, Record_CPF[10]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(680, 688, Record_CPF[10]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[10]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[10]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[10]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[10]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[10]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[10]["CPFAEE"]);


                // Row 11 is the last; its final field ends at 742, directly before the totals.
                sbSqlx.Append(iras_eSubmission.ZeroFill(689, 697, Record_CPF[11]["CPFOWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(698, 706, Record_CPF[11]["ERCPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(707, 715, Record_CPF[11]["EECPF"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(716, 724, Record_CPF[11]["CPFAWAGE"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(725, 733, Record_CPF[11]["CPFAER"].ToString(), 2, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(734, 742, Record_CPF[11]["CPFAEE"].ToString(), 2, true, bSub_minus));
                Total_CPFOWAGE += Convert.ToDecimal(Record_CPF[11]["CPFOWAGE"]);
                Total_ERCPF += Convert.ToDecimal(Record_CPF[11]["ERCPF"]);
                Total_EECPF += Convert.ToDecimal(Record_CPF[11]["EECPF"]);
                Total_CPFAWAGE += Convert.ToDecimal(Record_CPF[11]["CPFAWAGE"]);
                Total_CPFAER += Convert.ToDecimal(Record_CPF[11]["CPFAER"]);
                Total_CPFAEE += Convert.ToDecimal(Record_CPF[11]["CPFAEE"]);


                // Totals go into 7-column fields with the decimals argument set to 0.
                sbSqlx.Append(iras_eSubmission.ZeroFill(743, 749, Total_CPFOWAGE.ToString(), 0, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(750, 756, Total_ERCPF.ToString(), 0, true, bSub_minus));
                // Only the two employee totals are rounded up first: 1234.01 becomes 1235, and
                // -3.5 becomes -3, since Ceiling moves toward positive infinity.
                sbSqlx.Append(iras_eSubmission.ZeroFill(757, 763, Math.Ceiling(Total_EECPF).ToString(), 0, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(764, 770, Total_CPFAWAGE.ToString(), 0, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(771, 777, Total_CPFAER.ToString(), 0, true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(778, 784, Math.Ceiling(Total_CPFAEE).ToString(), 0, true, bSub_minus));

                // Oversea period dates go through GetDateTimeString into 8-column fields; on a
                // padded Record_AD row they are empty strings.
                sbSqlx.Append(iras_eSubmission.SpaceFill(785, 792, iras_eSubmission.GetDateTimeString(Record_AD[0]["OVERSEA_FROM"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(793, 800, iras_eSubmission.GetDateTimeString(Record_AD[0]["OVERSEA_TO"].ToString())));
                // OVERSEA_CONTRIBUTE is written exactly as stored, in one column.
                sbSqlx.Append(iras_eSubmission.SpaceFill(801, 801, Record_AD[0]["OVERSEA_CONTRIBUTE"].ToString()));
                sbSqlx.Append(iras_eSubmission.SpaceFill(802, 802, " ")); //reserved for future use
                // sRenouncement records whether column 803 received Y, because column 804 depends
                // on it.
                String sRenouncement = string.Empty;
                // The renouncement date wins when present; PR_APPROVE_DATE is used only when it is
                // empty.
                if (Record_AD[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                {
                    // The cutoff is 1 January of item.sYear minus two: with sYear N, a date on or
                    // after 01/01 of N-2 gives Y. Day and month are both 01, so the parse does not
                    // depend on their order, but a cell that is not a date throws.
                    if (Convert.ToDateTime(Record_AD[0]["RENOUNCEMENT_SPR"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                    {
                        sbSqlx.Append(iras_eSubmission.SpaceFill(803, 803, "Y"));
                        sRenouncement = "Y";
                    }
                    else
                    {
                        sbSqlx.Append(iras_eSubmission.SpaceFill(803, 803, ""));
                    }
                }
                else
                {
                    // An empty approval date writes a blank flag; otherwise the same
                    // two-years-back cutoff applies to PR_APPROVE_DATE.
                    if (drt["PR_APPROVE_DATE"].ToString().Trim() == "") sbSqlx.Append(iras_eSubmission.SpaceFill(803, 803, ""));
                    else if (Convert.ToDateTime(drt["PR_APPROVE_DATE"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                    {
                        sbSqlx.Append(iras_eSubmission.SpaceFill(803, 803, "Y"));
                        sRenouncement = "Y";
                    }
                    else sbSqlx.Append(iras_eSubmission.SpaceFill(803, 803, ""));
                }
                //indicates if PR renounced citizenship within current year and two preceding calendar years
                String PR_CONT_STATUS = Record_AD[0]["PR_CONT_STATUS"].ToString().Trim();

                // A non-empty status from Record_AD decides column 804, but only when column 803
                // was Y; with no renouncement the flag is blank whatever the status.
                if (PR_CONT_STATUS != string.Empty)
                {
                    if (sRenouncement == string.Empty) { sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, "")); } else
                    {
                        // Both the raw codes and the mapped letters are accepted; any other value
                        // leaves column 804 blank.
                        if (PR_CONT_STATUS == "1" || PR_CONT_STATUS == "Y") sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, "Y"));
                        else if (PR_CONT_STATUS == "2" || PR_CONT_STATUS == "N") sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, "N"));
                        else sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, ""));
                    }
                }
                else
                {
                    // Without a status, column 804 falls back to the main row and stays blank when
                    // there is no approval date or column 803 was not Y.
                    if (drt["PR_APPROVE_DATE"].ToString().Trim() == "") sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, ""));
                    else
                    {
                        if (sRenouncement == string.Empty)
                        {
                            sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, ""));
                        }
                        else
                        {
                            // Y needs an approval year after 1900 and a trimmed FUND_LEVY of
                            // exactly PR_ER; any other combination writes N.
                            if (Convert.ToDateTime(drt["PR_APPROVE_DATE"]).Year > 1900 && drt["FUND_LEVY"].ToString().Trim() == "PR_ER") sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, "Y"));
                            else sbSqlx.Append(iras_eSubmission.SpaceFill(804, 804, "N"));
                        }
                    }
                }
                // Voluntary employer then employee amounts, 7 columns each, use the ZeroFill
                // overload without a decimals argument, after the doubles are turned into text
                // with ToString.
                sbSqlx.Append(iras_eSubmission.ZeroFill(805, 811, demp_Vol_ER.ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(812, 818, demp_Vol_EE.ToString(), true, bSub_minus));

                /* START ADDITIONAL RECORDS */
                Record_refund = PadRows(Record_refund, 3, new[] { "ADD_WAGES", "ER_REFUND", "ER_INT", "EE_REFUND", "EE_INT" }, new[] { "ADD_FROM_DATE", "ADD_TO_DATE", "ADD_PAY_DATE", "REFUND_ER_DATE", "REFUND_EE_DATE" });
                // Record_refund is padded to at least three rows, so indexes 0 to 2 always exist:
                // missing amounts read "0" and missing dates read empty. Each group takes 75
                // columns (819 to 893, 894 to 968, 969 to 1043). With more than three refund rows,
                // only the first three are written, while the add-wages total above included all
                // of them.
                sbSqlx.Append(iras_eSubmission.ZeroFill(819, 825, Record_refund[0]["ADD_WAGES"].ToString(), true, bSub_minus));
                // Each of the group's dates passes through GetDateTimeString into an 8-column
                // field.
                sbSqlx.Append(iras_eSubmission.SpaceFill(826, 833, iras_eSubmission.GetDateTimeString(Record_refund[0]["ADD_FROM_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(834, 841, iras_eSubmission.GetDateTimeString(Record_refund[0]["ADD_TO_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(842, 849, iras_eSubmission.GetDateTimeString(Record_refund[0]["ADD_PAY_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.ZeroFill(850, 856, Record_refund[0]["ER_REFUND"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(857, 863, Record_refund[0]["ER_INT"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(864, 871, iras_eSubmission.GetDateTimeString(Record_refund[0]["REFUND_ER_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.ZeroFill(872, 878, Record_refund[0]["EE_REFUND"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(879, 885, Record_refund[0]["EE_INT"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(886, 893, iras_eSubmission.GetDateTimeString(Record_refund[0]["REFUND_EE_DATE"].ToString())));

                // The second group uses the same layout, 75 columns later.
                sbSqlx.Append(iras_eSubmission.ZeroFill(894, 900, Record_refund[1]["ADD_WAGES"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(901, 908, iras_eSubmission.GetDateTimeString(Record_refund[1]["ADD_FROM_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(909, 916, iras_eSubmission.GetDateTimeString(Record_refund[1]["ADD_TO_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(917, 924, iras_eSubmission.GetDateTimeString(Record_refund[1]["ADD_PAY_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.ZeroFill(925, 931, Record_refund[1]["ER_REFUND"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(932, 938, Record_refund[1]["ER_INT"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(939, 946, iras_eSubmission.GetDateTimeString(Record_refund[1]["REFUND_ER_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.ZeroFill(947, 953, Record_refund[1]["EE_REFUND"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(954, 960, Record_refund[1]["EE_INT"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(961, 968, iras_eSubmission.GetDateTimeString(Record_refund[1]["REFUND_EE_DATE"].ToString())));

                // The third group uses the same layout again and ends at column 1043.
                sbSqlx.Append(iras_eSubmission.ZeroFill(969, 975, Record_refund[2]["ADD_WAGES"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(976, 983, iras_eSubmission.GetDateTimeString(Record_refund[2]["ADD_FROM_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(984, 991, iras_eSubmission.GetDateTimeString(Record_refund[2]["ADD_TO_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.SpaceFill(992, 999, iras_eSubmission.GetDateTimeString(Record_refund[2]["ADD_PAY_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.ZeroFill(1000, 1006, Record_refund[2]["ER_REFUND"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(1007, 1013, Record_refund[2]["ER_INT"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(1014, 1021, iras_eSubmission.GetDateTimeString(Record_refund[2]["REFUND_ER_DATE"].ToString())));
                sbSqlx.Append(iras_eSubmission.ZeroFill(1022, 1028, Record_refund[2]["EE_REFUND"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.ZeroFill(1029, 1035, Record_refund[2]["EE_INT"].ToString(), true, bSub_minus));
                sbSqlx.Append(iras_eSubmission.SpaceFill(1036, 1043, iras_eSubmission.GetDateTimeString(Record_refund[2]["REFUND_EE_DATE"].ToString())));

                // Columns 1044 to 1200 are blank-filled, bringing the record to the same last
                // column as the header.
                sbSqlx.Append(iras_eSubmission.SpaceFill(1044, 1150, " ")); //Blank if not applicable
                sbSqlx.Append(iras_eSubmission.SpaceFill(1151, 1200, " ")); //Reserved for future use

                /* End ADDITIONAL RECORDS */
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sbSqlx.Append("\\r\\n");
                else
                    sbSqlx.Append("\r\n");


                // insert list of EmpNo
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // In the API format each written employee also gets a row in dtIrasDataEmpNo,
                    // which must then be non-null with EMPCODE, ID, DOCUMENTID and ACTIVE columns;
                    // skipped employees get no row.
                    DataRow drEmpIras = dtIrasDataEmpNo.NewRow();
                    drEmpIras["EMPCODE"] = drt["EMP_NO"].ToString().Trim();
                    // ID takes NEW_IC only, so for an employee filed under a permit number this
                    // value is empty.
                    drEmpIras["ID"] = drt["NEW_IC"].ToString().Trim();
                    drEmpIras["DOCUMENTID"] = "IR8S";
                    // ACTIVE is T when the two query strings joined together are non-empty, and F
                    // only when both are empty.
                    if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                    {
                        drEmpIras["ACTIVE"] = "T";
                    }
                    else
                    {
                        drEmpIras["ACTIVE"] = "F";
                    }

                    dtIrasDataEmpNo.Rows.Add(drEmpIras);
                }

            }//for each


            // The session value is the main row count minus the employees skipped for having
            // nothing to report: 10 rows with 4 skipped store "6".
            Session["total_8s"] = (dtm_IR8S_MAIN.Rows.Count - total_8s).ToString();

            // Output is published only when at least one employee escaped that skip.
            if (dtm_IR8S_MAIN != null && dtm_IR8S_MAIN.Rows.Count > 0 && (dtm_IR8S_MAIN.Rows.Count - total_8s) > 0)
            {
                // The builder itself goes into sbList, and the file name from txtIR8S goes into
                // fileNameLsit in the same step.
                sbList.Add(sbSqlx);
                this.fileNameLsit.Add(this.txtIR8S.Text);
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // For the API format, dtIrasData (which must then be non-null with DATA, NAME
                    // and TOTAL columns) receives the whole text; TOTAL is the full main row
                    // count, skipped employees included.
                    DataRow drIr8 = dtIrasData.NewRow();
                    drIr8["DATA"] = sbSqlx.ToString();
                    drIr8["NAME"] = "S";
                    drIr8["TOTAL"] = dtm_IR8S_MAIN.Rows.Count;
                    dtIrasData.Rows.Add(drIr8);
                }
            }
            else
            {
                // Clearing drops the header already appended, so a run where every employee was
                // skipped leaves no IR8S text.
                sbSqlx.Clear();
            }

            // True here covers both a published file and one that was cleared.
            return true;
            #endregion // SP region to get Iras Data
        }

        /// <summary>
        /// PadRows returns an array of max(count, rows.Length) entries: the given rows first,
        /// unchanged and in order, then blank rows. A null input counts as zero rows, so
        /// PadRows(null, 3, ...) gives three blank rows, and a two-row input gives those two plus
        /// one blank.
        /// </summary>
        private static DataRow[] PadRows(DataRow[] rows, int count, string[] zeroCols, string[] blankCols)
        {
            // Blank rows come from a throwaway table built on each call; they are never added to
            // it, and they carry only the listed columns, so code reading a padded row may use
            // only those names.
            DataTable dtBlank = new DataTable();
            // zeroCols default to the string "0" so ZeroFill receives a number; blankCols have no
            // default and read as DBNull, whose ToString is an empty string.
            foreach (string col in zeroCols) dtBlank.Columns.Add(col).DefaultValue = "0";
            foreach (string col in blankCols) dtBlank.Columns.Add(col);
            int have = rows == null ? 0 : rows.Length;
            // Math.Max keeps every real row when there are more than count, so the result can be
            // longer than requested.
            DataRow[] padded = new DataRow[Math.Max(count, have)];
            for (int i = 0; i < padded.Length; i++) padded[i] = i < have ? rows[i] : dtBlank.NewRow();
            return padded;
        }


    }


}
