/*
 * Checks an employer header and its employee rows for an IR8S submission, then builds fixed-width
 * text for it in a StringBuilder and queues that text with a file name. GetIR8SPAT loads the
 * header rows into a local table through IRAS_REPORT. It also reads the employee table and four
 * companion tables, which must already be in DbConn.dbDataSet, and logs rule failures through
 * ErrorLog before it stops. Only after both validation passes succeed does it write the header
 * records, one block for each employee that is not skipped, and a closing RES record. Fields are
 * laid out with IRAS_eSubmission.SpaceFill and ZeroFill over adjacent position ranges, and PadRows
 * supplies blank rows so that fixed slots can always be written. The text is added to the shared
 * sbList and fileNameLsit, and Session["total_8s"] gets the employee row count minus skipped rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.PayrollCore.Configuration;
using Lorrerex.Solution.Shared.Common;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using Renci.SshNet.Common;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Runtime.CompilerServices;
using AjaxControlToolkit;
using Lorrerex.Solution.Shared;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when the header query fails or any validation rule fails, and true
        /// otherwise, even when there are no employee rows. Only a true result that gets past the
        /// employee loop can queue a file. The method also uses the page members bResult, DbConn,
        /// sbList, fileNameLsit, ddlBatchIndi and txtIR8S, so DbConn and its dataset must be ready
        /// before the call.
        /// </summary>
        private bool GetIR8SPAT(CommonClass item)
        {
            // Adapter for the header query; GeteSubmissionHeader is the only member used from it.
            var OrgAdp = new IRAS_REPORT();
            // Supplies the ID validators, the ID-type lookup, date formatting, and the SpaceFill
            // and ZeroFill field formatters used for every record written below.
            var eSubIris = new IRAS_eSubmission();
            // Holds the trimmed NEW_IC of the employee being validated. A blank value sends that
            // row to the passport and work permit checks instead of the NRIC check.
            string OTF101_IC;
            // Set by any failing rule and tested after each validation pass, so every failure
            // found in a pass is logged before the method returns false.
            bool isError = false;
            // Filled by the header query with one row per employer block. An empty table skips
            // header validation and writes no header records.
            DataTable dtE = new DataTable();
           
            // Stores the result in the page field bResult rather than in a local, so other code
            // that reads bResult afterwards sees the result of this call.
            bResult = OrgAdp.GeteSubmissionHeader(ref DbConn, false, item, ref dtE);
            if (!bResult)
            {
                // Shows the connection's error text and closes the connection only on this path.
                // The later false returns leave DbConn as it is.
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                this.CloseDB();
                return false;
            }
          
            // Receives the whole submission text. Records are appended in output order, and each
            // one ends with CRLF.
            StringBuilder CP35_0;
            CP35_0 = new StringBuilder();

            // Header validation checks each row against every rule, so one pass logs all header
            // problems. The HEADER label and the last ErrorLog argument identify which header
            // field failed.
            foreach (DataRow drOrg in dtE.Rows)
            {
                // Accepts only the trimmed values 1, 4, 5, 6 and 9. A blank value or any other
                // value, such as 2, is logged.
                if (drOrg["COMPANY_TYPE"].ToString().Trim() != "1" && drOrg["COMPANY_TYPE"].ToString().Trim() != "4"
                    && drOrg["COMPANY_TYPE"].ToString().Trim() != "5" && drOrg["COMPANY_TYPE"].ToString().Trim() != "6" &&
                    drOrg["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isError = true;
                }
                
                // Convert.ToInt16 throws on a blank or non-numeric YEAR, so this column must
                // always hold a number that fits in a short.
                short year = Convert.ToInt16(drOrg["YEAR"]);
                // Only an upper bound is checked here. With the clock in 2025, YEAR 2026 passes
                // and 2027 is logged.
                if (year > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isError = true;
                }

                // The && chain binds before ||, so a value fails when it matches none of the six
                // codes or is blank. The comparison is case-sensitive, so a lower-case a is
                // rejected.
                if (drOrg["PAYER_ID"].ToString().Trim() != "7" && drOrg["PAYER_ID"].ToString().Trim() != "8" && drOrg["PAYER_ID"].ToString().Trim() != "A"
                    && drOrg["PAYER_ID"].ToString().Trim() != "I" && drOrg["PAYER_ID"].ToString().Trim() != "G" && drOrg["PAYER_ID"].ToString().Trim() != "U" 
                    || drOrg["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isError = true;
                }

                // The trimmed value is later written to positions 9 to 20 of the NAD SE record, so
                // this check keeps that field from being empty.
                if (drOrg["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isError = true;
                }

                // The Trim test runs first, so Substring(0, 1) only ever sees a string with at
                // least one non-space character and cannot fail on an empty value. A value such as
                // " ABC" passes the first test but is caught by the second.
                if (drOrg["AUTHORISED_PERSON"].ToString().Trim() == "" || drOrg["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isError = true;
                }

                // Uses the same two-part rule as the authorised person. The trimmed name later
                // fills positions 260 to 319 of the NAD SE record.
                if (drOrg["COMPANYNAME"].ToString().Trim() == "" || drOrg["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isError = true;
                }

            }
            // Returns before employee validation, so header errors and employee errors are never
            // reported in the same run.
            if (isError)
            {
                return false;
            }

            // These tables are read by name from the shared dataset and are not loaded here. Only
            // dt_IR8S_MAIN is needed; each of the other four may be missing or empty, and every
            // use of them checks for that.
            DataTable dtP8Main = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"];
            DataTable dtCpf = DbConn.dbDataSet.Tables["dt_CPF"];
            DataTable dtadd = DbConn.dbDataSet.Tables["dt_additional_rec"];
            DataTable dtCPFSPL = DbConn.dbDataSet.Tables["dtCPF_CPF"];
            DataTable dtRef = DbConn.dbDataSet.Tables["dt_Refund"];
                       
            // With no employee rows, the method succeeds without building or queuing any text and
            // without setting Session["total_8s"].
            if (dtP8Main == null || dtP8Main.Rows.Count == 0)
            {
                return true;
            }

            // Employee validation covers every row before the decision is made, so one pass logs
            // all employee problems. Each log entry carries the row's EMP_NO.
            foreach (DataRow drMain in dtP8Main.Rows)
            {
                // Fires only when all three ID columns are blank. Any one filled column passes
                // this check.
                if (drMain["NEW_IC"].ToString().Trim() == "" && drMain["EMP_PASS_AC_NO"].ToString().Trim() == "" && drMain["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8S, "[ID No.] NRIC/FIN/ or WORK PERMIT NUMBER cannot be blank", drMain["EMP_NO"].ToString(), "2,3");
                    isError = true;
                }


                OTF101_IC = drMain["NEW_IC"].ToString().Trim();
                // A blank NEW_IC means the row relies on a passport or work permit. Otherwise only
                // the NRIC format is checked.
                if (OTF101_IC == "")
                {
                    // Starts false and ends true only when OCCUPATION, upper-cased, contains
                    // neither DIRECTOR nor SEAMAN. For example, an occupation of "Marine Seaman"
                    // leaves it false, and nothing is logged.
                    bool bQualify = false;
                    // Requires both a passport number and an occupation, so a blank occupation
                    // skips the passport rule entirely.
                    if (drMain["PASSPORT_NO"].ToString().Trim() != "" && drMain["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        if (!drMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")) bQualify = true;
                        if (bQualify)
                        {
                            bQualify = false;
                            if (!drMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")) bQualify = true;
                        }

                        if (bQualify)
                        {
                            ErrorLog(ErrorModule.IR8S, "ID Type (Passport - 6) for non-resident director and seaman only.", drMain["EMP_NO"].ToString(), "2 and 3");
                            isError = true;
                        }
                    }
                    // Format checking is left to ValidateWp and applies only when a work permit
                    // number is present.
                    if (drMain["EMP_PASS_AC_NO"].ToString().Trim() != "" && !eSubIris.ValidateWp(drMain["EMP_PASS_AC_NO"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8S, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drMain["EMP_NO"].ToString(), "3");
                        isError = true;
                    }

                }
                else if (!eSubIris.ValidateNRIC(OTF101_IC))
                {
                    // Reached when NEW_IC is filled but ValidateNRIC rejects it. In that case the
                    // passport and work permit columns are not looked at.
                    ErrorLog(ErrorModule.IR8S, "Invalid NRIC format. Prefix must be S/T/F/G", drMain["EMP_NO"].ToString(), "3");
                    isError = true;
                }

                // The trimmed name later fills positions 225 to 304 of the employee NAD PE record,
                // so it must not be empty.
                if (drMain["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8S, "Employee Name cannot be blank or with preceding space(s)", drMain["EMP_NO"].ToString(), "4");
                    isError = true;
                }
            }


            // The second gate: any employee error stops the method before any text is built, so
            // CP35_0 stays empty.
            if (isError)
            {
                return false;
            }
            
            // Writes one header block per header row, in the fixed order UNB, UNH, BGM, four RFF,
            // two DTM, NAD and COM. Within a record each position range starts right after the
            // previous one ends, so widening a field means moving every later range in that
            // record.
            foreach (DataRow drOrg in dtE.Rows)
            {
                // Positions 1 to 5 hold the record tag in every record built here. SpaceFill
                // always receives the start position, the end position and the value of one field.
                CP35_0.Append(eSubIris.SpaceFill(1, 5, "UNB"));
                // An empty value still occupies its position range, which keeps the IR8S tag at
                // positions 157 to 162.
                CP35_0.Append(eSubIris.SpaceFill(6, 156, ""));
                CP35_0.Append(eSubIris.SpaceFill(157, 162, "IR8S"));
                CP35_0.Append("\r\n");

                // UNH has a blank range, then IRCPPF in positions 20 to 25 and 011 in positions 26
                // to 28.
                CP35_0.Append(eSubIris.SpaceFill(1, 5, "UNH"));
                CP35_0.Append(eSubIris.SpaceFill(6, 19, ""));
                CP35_0.Append(eSubIris.SpaceFill(20, 25, "IRCPPF"));
                CP35_0.Append(eSubIris.SpaceFill(26, 28, "011"));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "BGM"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "938"));
                CP35_0.Append("\r\n");

                // This header-level AWJ record carries a fixed 0. Each employee block later writes
                // AWJ with 1, and its refund section writes AWJ with 3.
                CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWJ"));
                CP35_0.Append(eSubIris.SpaceFill(9, 9, "0"));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWK"));
                // Writes the COMPANY_TYPE value validated above into a single position, so only
                // one-character codes fit.
                CP35_0.Append(eSubIris.SpaceFill(9, 9, drOrg["COMPANY_TYPE"].ToString().Trim()));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWM"));
                // PAYER_ID is also a one-position field, which matches the single-character codes
                // the header check allows.
                CP35_0.Append(eSubIris.SpaceFill(9, 9, drOrg["PAYER_ID"].ToString().Trim()));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWZ"));
                // The value comes from the page's batch dropdown, not from the database, so
                // whatever is selected on screen when the method runs goes into the file.
                CP35_0.Append(eSubIris.SpaceFill(9, 9, ddlBatchIndi.SelectedValue));
                CP35_0.Append("\r\n");


                CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "441"));
                // The trimmed YEAR text fills an eight-position field, followed by the 602
                // qualifier in positions 17 to 19.
                CP35_0.Append(eSubIris.SpaceFill(9, 16, drOrg["YEAR"].ToString().Trim()));
                CP35_0.Append(eSubIris.SpaceFill(17, 19, "602"));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "416"));
                // Today's date passes through ToShortDateString, which depends on the current
                // culture, before GetDateTimeString formats it for the eight-position field.
                CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(DateTime.Now.ToShortDateString())));
                CP35_0.Append(eSubIris.SpaceFill(17, 19, "102"));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "NAD"));
                CP35_0.Append(eSubIris.SpaceFill(6, 8, "SE"));
                // The registration number takes positions 9 to 20. It is followed by blanks up to
                // 259, the employer name, more blanks, the email address, and two blank ranges
                // that end at 419.
                CP35_0.Append(eSubIris.SpaceFill(9, 20, drOrg["REGISTRATIONNUMBER"].ToString().Trim()));
                CP35_0.Append(eSubIris.SpaceFill(21, 259, ""));
                CP35_0.Append(eSubIris.SpaceFill(260, 319, drOrg["COMPANYNAME"].ToString().Trim()));
                CP35_0.Append(eSubIris.SpaceFill(320, 329, ""));
                CP35_0.Append(eSubIris.SpaceFill(330, 379, drOrg["EMAIL_ADDR"].ToString().Trim()));
                CP35_0.Append(eSubIris.SpaceFill(380, 389, ""));
                CP35_0.Append(eSubIris.SpaceFill(390, 419, ""));
                CP35_0.Append("\r\n");

                CP35_0.Append(eSubIris.SpaceFill(1, 5, "COM"));
                // The phone number is the only field in the COM record.
                CP35_0.Append(eSubIris.SpaceFill(6, 25, drOrg["PHONENUMBER"].ToString().Trim()));
                CP35_0.Append("\r\n");
            }


                // Per-employee lookups declared once outside the loop. Each one is reassigned in
                // every iteration when its source table has rows, and stays null for the whole run
                // when it does not.
                var drCpf = (DataRow[])null;
                var drP8 = (DataRow[])null;
                var drCPFSPL = (DataRow[])null;
                var drRef = (DataRow[])null;
                // Counts employees left out because all three amounts below are zero. The Session
                // total later subtracts this count from the row count.
                var iSkipCount = 0;
                // Sequence number for the LIN record that opens each written employee block.
                // Skipped employees do not use up a number.
                short iEmpCount = 0;
                foreach (DataRow dr in dtP8Main.Rows)
                {
                    // Reset for every employee. These three values decide whether the employee is
                    // written at all.
                    var VOLEMPER = 0.0;
                    var VOLEMPEE = 0.0;
                    var TOTALAMT = 0.0;
                    // Doubles single quotes so the value stays one string literal inside the
                    // Select filter. For example, O'NEIL becomes 'O''NEIL'.
                    string empNoFilter = dr["EMP_NO"].ToString().Replace("'", "''");
                    // The CPF table is matched on EMP_CODE, while the other three tables are
                    // matched on EMP_NO.
                    if (dtCpf != null && dtCpf.Rows.Count > 0) drCpf = dtCpf.Select("EMP_CODE='" + empNoFilter + "'");
                    if (dtadd != null && dtadd.Rows.Count > 0) drP8 = dtadd.Select("EMP_NO='" + empNoFilter + "'");
                    if (dtCPFSPL != null && dtCPFSPL.Rows.Count > 0) drCPFSPL = dtCPFSPL.Select("EMP_NO='" + empNoFilter + "'");
                    if (dtRef != null && dtRef.Rows.Count > 0) drRef = dtRef.Select("EMP_NO='" + empNoFilter + "'");

                    // An employee gets a block only when the CPF lookup has run, which depends on
                    // dt_CPF having any rows. Otherwise the row is neither written nor counted as
                    // skipped.
                    if (drCpf != null)
                    {
                        if (drCPFSPL != null && drCPFSPL.Length > 0)
                        {
                            VOLEMPEE = Convert.ToDouble(drCPFSPL[0]["VOLEMPEE"]);
                            VOLEMPER = Convert.ToDouble(drCPFSPL[0]["VOLEMPER"]);
                        }

                        if (drRef != null && drRef.Length > 0)
                        {
                            // Sums ADD_WAGES over every refund row, not just the three written
                            // later. Two rows of 150 and 50 give a TOTALAMT of 200, so the
                            // employee is not skipped.
                            for (int l = 0; l < drRef.Length; l++)
                            {
                                // A blank ADD_WAGES is replaced with 0 in the source row itself,
                                // so the MOA 410 record for that row later receives the text 0.
                                if (drRef[l]["ADD_WAGES"].ToString() == string.Empty) drRef[l]["ADD_WAGES"] = 0;
                                TOTALAMT += Convert.ToDouble(drRef[l]["ADD_WAGES"]);
                            }
                        }
                        // Guarantees at least one additional row. When the lookup found none, a
                        // blank row with these six columns stands in, and its empty values turn
                        // both flags into N below.
                        drP8 = PadRows(drP8, 1, "IS_CAPPING", "PR_CONT_STATUS", "OVERSEA_CONTRIBUTE", "RENOUNCEMENT_SPR", "OVERSEA_FROM", "OVERSEA_TO");
                        // The flags are rewritten in place in two steps: any value other than 1
                        // becomes N, then 1 becomes Y. So 1 ends as Y, and 0, blank or any other
                        // value ends as N.
                        if (drP8[0]["IS_CAPPING"].ToString().Trim() != "1") drP8[0]["IS_CAPPING"] = "N";

                        if (drP8[0]["PR_CONT_STATUS"].ToString().Trim() != "1") drP8[0]["PR_CONT_STATUS"] = "N";
                        // These lines run after the N step, which leaves only 1 or N, so only the
                        // former 1 values are changed to Y.
                        if (drP8[0]["IS_CAPPING"].ToString().Trim() == "1") drP8[0]["IS_CAPPING"] = "Y";
                        if (drP8[0]["PR_CONT_STATUS"].ToString().Trim() == "1") drP8[0]["PR_CONT_STATUS"] = "Y";


                        // An employee whose VOLEMPER, VOLEMPEE and TOTALAMT are all zero is
                        // skipped. Any non-zero amount writes the full block.
                        if (VOLEMPER == 0 && VOLEMPEE == 0 && TOTALAMT == 0) iSkipCount ++;
                        else
                        {
                            // Incremented before anything is written, so the first written
                            // employee gets LIN 1.
                            iEmpCount++;
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 9, iEmpCount.ToString()));
                            CP35_0.Append("\r\n");

                            // The employee-level AWJ value is fixed at 1.
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWJ"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 11, "1"));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWM"));
                            // GetIDType takes its input from NEW_IC alone, so rows that passed
                            // through the passport or work permit checks pass a blank NEW_IC here.
                            CP35_0.Append(eSubIris.SpaceFill(9, 11, eSubIris.GetIDType(dr["NEW_IC"].ToString().Trim())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYA"));
                            // OVERSEA_CONTRIBUTE is written unchanged, unlike the two flags
                            // converted to Y or N above.
                            CP35_0.Append(eSubIris.SpaceFill(9, 11, drP8[0]["OVERSEA_CONTRIBUTE"].ToString()));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYB"));
                            // IS_CAPPING is written after its conversion, so it is always Y or N
                            // here.
                            CP35_0.Append(eSubIris.SpaceFill(9, 11, drP8[0]["IS_CAPPING"].ToString()));
                            CP35_0.Append("\r\n");

                            // Only ID type 1 gets computed AYD and AYE values. Every other ID type
                            // writes both records with blank values.
                            if (eSubIris.GetIDType(dr["NEW_IC"].ToString().Trim()) == "1")
                            {
                                // RENOUNCEMENT_SPR takes precedence over PR_APPROVE_DATE when both
                                // are present. PR_APPROVE_DATE comes from the main employee row,
                                // not from the additional row.
                                if (drP8[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                                {
                                    // Compares against 1 January two years before item.sYear. For
                                    // sYear 2024 the cut-off is 01/01/2022, so a date in 2023
                                    // writes Y and a date in 2021 writes N. Day and month are both
                                    // 01, so culture order does not matter, but an unparseable
                                    // stored date throws.
                                    if (Convert.ToDateTime(drP8[0]["RENOUNCEMENT_SPR"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2)))
                                    {
                                        CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                        CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYD"));
                                        CP35_0.Append(eSubIris.SpaceFill(9, 11, "Y"));
                                        CP35_0.Append("\r\n");
                                    }
                                    else
                                    {
                                        CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                        CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYD"));
                                        CP35_0.Append(eSubIris.SpaceFill(9, 11, "N"));
                                        CP35_0.Append("\r\n");
                                    }
                                    // AYE follows AYD in both date branches and carries the
                                    // PR_CONT_STATUS flag already converted to Y or N.
                                    CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                    CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYE"));
                                    CP35_0.Append(eSubIris.SpaceFill(9, 11, drP8[0]["PR_CONT_STATUS"].ToString()));
                                    CP35_0.Append("\r\n");

                                }
                                else if (dr["PR_APPROVE_DATE"].ToString() != string.Empty)
                                {
                                    // Applies the same two-year cut-off to the approval date when
                                    // no renouncement date exists.
                                    if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2)))
                                    {
                                        CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                        CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYD"));
                                        CP35_0.Append(eSubIris.SpaceFill(9, 11, "Y"));
                                        CP35_0.Append("\r\n");
                                    }
                                    else
                                    {
                                        CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                        CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYD"));
                                        CP35_0.Append(eSubIris.SpaceFill(9, 11, "N"));
                                        CP35_0.Append("\r\n");
                                    }
                                    CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                    CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYE"));
                                    CP35_0.Append(eSubIris.SpaceFill(9, 11, drP8[0]["PR_CONT_STATUS"].ToString()));
                                    CP35_0.Append("\r\n");
                                }
                                else
                                {
                                    // With neither date present, both records are still written
                                    // with empty values, so every ID type 1 block has the same
                                    // number of records.
                                    CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                    CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYD"));
                                    CP35_0.Append(eSubIris.SpaceFill(9, 11, ""));
                                    CP35_0.Append("\r\n");
                                    CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                    CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYE"));
                                    CP35_0.Append(eSubIris.SpaceFill(9, 11, ""));
                                    CP35_0.Append("\r\n");
                                }
                            }
                            else
                            {
                                // Other ID types also write both records empty, which keeps the
                                // record sequence the same for every employee.
                                CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYD"));
                                CP35_0.Append(eSubIris.SpaceFill(9, 11, ""));
                                CP35_0.Append("\r\n");
                                CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                                CP35_0.Append(eSubIris.SpaceFill(6, 8, "AYE"));
                                CP35_0.Append(eSubIris.SpaceFill(9, 11, ""));
                                CP35_0.Append("\r\n");
                            }
                            

                            // The NAD PE record takes positions 9 to 20 from NEW_IC, so an
                            // employee identified only by passport or work permit gets a blank ID
                            // here.
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "NAD"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "PE"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 20, dr["NEW_IC"].ToString().Trim()));
                            // A single space is passed for positions 21 to 224, before the
                            // employee name.
                            CP35_0.Append(eSubIris.SpaceFill(21, 224, " "));
                            CP35_0.Append(eSubIris.SpaceFill(225, 304, dr["EMP_NAME"].ToString().Trim()));
                            CP35_0.Append("\r\n");

                            // Running yearly totals for the six amounts. Each month adds to them,
                            // and the TTL section writes them out.
                            decimal TMOA400 = 0;
                            decimal TMOA401 = 0;
                            decimal TMOA402 = 0;
                            decimal TMOA404 = 0;
                            decimal TMOA405 = 0;
                            decimal TMOA406 = 0;

                            // Month blocks read drCpf by index, from 0 for JAN to 11 for DEC. The
                            // employee therefore needs at least twelve CPF rows, returned by
                            // Select in month order; fewer rows throw IndexOutOfRangeException.
                            DataRow drrow = drCpf[0];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "JAN"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            // Each month writes six MOA records, 400 to 406, for CPFOWAGE, ERCPF,
                            // EECPF, CPFAWAGE, CPFAER and CPFAEE in that order, in positions 9 to
                            // 19.
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            // Each total adds the month's value after it passes through Rounding
                            // with 0, so the TTL figure is the sum of those results rather than
                            // one rounding of the raw sum.
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // FEB repeats the JAN pattern with index 1. Every month block must
                            // keep the same six records and the same six additions to the totals,
                            // or the TTL figures stop matching the months.
                            drrow = drCpf[1];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "FEB"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // MAR uses index 2, with the same records and additions as the other
                            // months.
                            drrow = drCpf[2];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "MAR"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // APR uses index 3. The record layout and column order match every
                            // other month.
                            drrow = drCpf[3];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "APR"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // MAY uses index 4.
                            drrow = drCpf[4];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "MAY"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // JUN uses index 5.
                            drrow = drCpf[5];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "JUN"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // JUL uses index 6.
                            drrow = drCpf[6];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "JUL"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // AUG uses index 7.
                            drrow = drCpf[7];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "AUG"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // SEP uses index 8.
                            drrow = drCpf[8];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "SEP"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // OCT uses index 9.
                            drrow = drCpf[9];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "OCT"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // NOV uses index 10.
                            drrow = drCpf[10];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "NOV"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            // DEC uses index 11, the last CPF row read, so any rows after the
                            // twelfth are ignored.
                            drrow = drCpf[11];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "DEC"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFOWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["ERCPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["EECPF"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAWAGE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAER"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, drrow["CPFAEE"].ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            TMOA400 += Rounding(drrow["CPFOWAGE"].ToString(), 0);
                            TMOA401 += Rounding(drrow["ERCPF"].ToString(), 0);
                            TMOA402 += Rounding(drrow["EECPF"].ToString(), 0);
                            TMOA404 += Rounding(drrow["CPFAWAGE"].ToString(), 0);
                            TMOA405 += Rounding(drrow["CPFAER"].ToString(), 0);
                            TMOA406 += Rounding(drrow["CPFAEE"].ToString(), 0);

                            drrow = drCpf[11];

                            // The TTL block writes the six totals with the same codes and
                            // positions as a month. For example, if CPFOWAGE is 1000 in each of
                            // twelve months and Rounding returns 1000 for it, the 400 total is
                            // 12000.
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "LIN"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "TTL"));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "400"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, TMOA400.ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "401"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, TMOA401.ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "402"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, TMOA402.ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "404"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, TMOA404.ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "405"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, TMOA405.ToString(), 0, false));
                            CP35_0.Append("\r\n");
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "406"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 19, TMOA406.ToString(), 0, false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "500"));
                            // OVERSEA_FROM and OVERSEA_TO come from the additional row. When that
                            // row is the blank padded row, GetDateTimeString receives an empty
                            // string.
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(drP8[0]["OVERSEA_FROM"].ToString())));
                            CP35_0.Append(eSubIris.SpaceFill(17, 19, "102"));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "501"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(drP8[0]["OVERSEA_TO"].ToString())));
                            CP35_0.Append(eSubIris.SpaceFill(17, 19, "102"));
                            CP35_0.Append("\r\n");


                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "408"));
                            // Takes the raw VOLEMPER text from the first CPF_CPF row, or 0 when
                            // there is none. It goes into positions 9 to 16 through the ZeroFill
                            // overload without the extra 0 argument used for the monthly amounts.
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, drCPFSPL != null && drCPFSPL.Length > 0 ? drCPFSPL[0]["VOLEMPER"].ToString() : "0", false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "409"));
                            // VOLEMPEE follows the same rule as VOLEMPER above.
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, drCPFSPL != null && drCPFSPL.Length > 0 ? drCPFSPL[0]["VOLEMPEE"].ToString() : "0", false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "RFF"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "AWJ"));
                            // AWJ with 3 opens the refund section that follows.
                            CP35_0.Append(eSubIris.SpaceFill(9, 9, "3"));
                            CP35_0.Append("\r\n");
                            // Always yields at least three refund rows, padding with blank rows
                            // when fewer exist. With more than three, the original array comes
                            // back and only the first three are written.
                            DataRow[] drRefOut = PadRows(drRef, 3, "ADD_WAGES", "ER_REFUND", "ER_INT", "EE_REFUND", "EE_INT", "ADD_FROM_DATE", "ADD_TO_DATE", "ADD_PAY_DATE", "REFUND_ER_DATE", "REFUND_EE_DATE");
                            // Each refund slot writes five MOA records, 410 to 414, then five DTM
                            // records, 502 to 506, all ending at position 16. A padded row
                            // supplies empty text for every field.
                            DataRow dr1 = drRefOut[0];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "410"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ADD_WAGES"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "411"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ER_REFUND"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "412"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ER_INT"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "413"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["EE_REFUND"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "414"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["EE_INT"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "502"));
                            // Unlike the header and overseas DTM records, these refund DTM records
                            // write no qualifier in positions 17 to 19.
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_FROM_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "503"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_TO_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "504"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_PAY_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "505"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["REFUND_ER_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "506"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["REFUND_EE_DATE"].ToString())));
                            CP35_0.Append("\r\n");


                            // The second refund slot has the same layout as the first.
                            dr1 = drRefOut[1];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "410"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ADD_WAGES"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "411"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ER_REFUND"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "412"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ER_INT"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "413"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["EE_REFUND"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "414"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["EE_INT"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "502"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_FROM_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "503"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_TO_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "504"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_PAY_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "505"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["REFUND_ER_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "506"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["REFUND_EE_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            // The third and last refund slot. A refund row beyond this index still
                            // counts toward TOTALAMT but is not written.
                            dr1 = drRefOut[2];
                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "410"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ADD_WAGES"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "411"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ER_REFUND"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "412"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["ER_INT"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "413"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["EE_REFUND"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "MOA"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "414"));
                            CP35_0.Append(eSubIris.ZeroFill(9, 16, dr1["EE_INT"].ToString(), false));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "502"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_FROM_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "503"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_TO_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "504"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["ADD_PAY_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "505"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["REFUND_ER_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                            CP35_0.Append(eSubIris.SpaceFill(1, 5, "DTM"));
                            CP35_0.Append(eSubIris.SpaceFill(6, 8, "506"));
                            CP35_0.Append(eSubIris.SpaceFill(9, 16, eSubIris.GetDateTimeString(dr1["REFUND_EE_DATE"].ToString())));
                            CP35_0.Append("\r\n");

                        }
                    }
                }

            // The closing RES ZZ record is written once after all employees, whether or not any
            // employee block was written.
            CP35_0.Append(eSubIris.SpaceFill(1, 5, "RES"));
            CP35_0.Append(eSubIris.SpaceFill(6, 7, "ZZ"));
            CP35_0.Append("\r\n");

            // Set as a string before the decision to queue, so it is stored even when the text is
            // discarded. With 10 rows and 3 skipped, it is 7.
            Session["total_8s"] = (dtP8Main.Rows.Count - iSkipCount).ToString();
            // Queues the text only when at least one row was not skipped. With 5 rows and all 5
            // skipped, nothing is queued.
            if (dtP8Main != null && dtP8Main.Rows.Count > 0 && dtP8Main.Rows.Count - iSkipCount > 0)
            {

                // sbList and fileNameLsit are appended together, so the same index in each pairs a
                // submission text with the file name taken from txtIR8S.
                sbList.Add(CP35_0);
                fileNameLsit.Add(txtIR8S.Text);
            }
            else
            {
                // Empties the local builder. It was never added to sbList, so nothing else refers
                // to it.
                CP35_0.Clear();
            }
            
            // Both the queued path and the discarded path report success, so a true result does
            // not mean a file was produced.
            return true;
        }

        /// <summary>
        /// Returns rows unchanged when it already has at least count entries. Otherwise it builds a
        /// new array of exactly count rows, with the existing rows first and new rows from a fresh
        /// table holding only the named columns after them. A null input with count 3 gives three
        /// blank rows whose columns all read as empty strings through ToString.
        /// </summary>
        private static DataRow[] PadRows(DataRow[] rows, int count, params string[] columns)
        {
            // Returning the original array means callers can receive more than count rows, so they
            // must index only the slots they need.
            if (rows != null && rows.Length >= count) return rows;
            // Columns.Add with only a name creates string columns. The blank rows are created from
            // this table's schema but are never added to it.
            DataTable dtBlank = new DataTable();
            foreach (string col in columns) dtBlank.Columns.Add(col);
            DataRow[] padded = new DataRow[count];
            for (int i = 0; i < count; i++)
                padded[i] = rows != null && i < rows.Length ? rows[i] : dtBlank.NewRow();
            return padded;
        }
    }
}
