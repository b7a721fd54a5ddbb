/*
 * Builds the IR8S fixed-width submission text for one employer and queues it for output as part of
 * the eSubmissionIncomeTax page. GetIR8S2015 loads header rows through IRAS_REPORT and validates
 * them. It then validates identity and name fields on every row of the dt_IR8S_MAIN table already
 * held in DbConn.dbDataSet, and any failure is logged through ErrorLog and stops before text is
 * built. Next it writes one header record per header row and one detail record per qualifying
 * employee, placing each field by start and end position through IRAS_eSubmission.SpaceFill and
 * ZeroFill, while PadRows supplies blank rows so fixed indexes into lookup results stay in range.
 * The finished StringBuilder and the name from txtIR8S join the page's sbList and fileNameLsit
 * only when at least one employee was written.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Text;
using System.Web.Services;
using Lorrerex.eSolution;
using Lorrerex.eSolution.ePayroll.Iras;


namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Create IR8S
        /// <summary>
        /// Returns false when the header query fails or any header or employee field fails
        /// validation, and true otherwise, including when there are no employee rows. The tables
        /// dt_IR8S_MAIN, dt_CPF, dt_additional_rec, dtCPF_CPF and dt_Refund must already be in
        /// DbConn.dbDataSet; they are looked up by name. item.IsNegative goes to every ZeroFill
        /// call and item.sYear sets the permanent-residence date cut-off.
        /// </summary>
        private bool GetIR8S2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            IRAS_REPORT irasReport = new IRAS_REPORT();
            // irasSubmission supplies the ID validators and the SpaceFill, ZeroFill, GetIDType and
            // GetDateTimeString formatters used for every field below.
            IRAS_eSubmission irasSubmission = new IRAS_eSubmission();
            bool isError = false;
            bool isNegative = item.IsNegative;

            // Header
            DataTable dtIR8SHeader = new DataTable(); ;
            // The header fetch uses DbConn's open connection; on failure DbConn.ErrMsg is shown
            // and the connection is closed, and this is the only exit in the method that calls
            // CloseDB.
            bResult = irasReport.GeteSubmissionHeader(ref DbConn, false, item, ref dtIR8SHeader);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            // One StringBuilder collects the header and detail records in order, each record
            // ending in CR LF.
            StringBuilder sbIR8S = new StringBuilder();

            // Every header row is checked and every failure is logged before the method returns,
            // so all header problems are reported in one pass instead of stopping at the first.
            foreach (DataRow drHeader in dtIR8SHeader.Rows)
            {
                // Accepts only the trimmed codes 1, 4, 5, 6 and 9; any other value, including
                // blank, is an error.
                if ((drHeader["COMPANY_TYPE"].ToString().Trim() != "1" && drHeader["COMPANY_TYPE"].ToString().Trim() != "4" && drHeader["COMPANY_TYPE"].ToString().Trim() != "5" && drHeader["COMPANY_TYPE"].ToString().Trim() != "6" && drHeader["COMPANY_TYPE"].ToString().Trim() != "9"))
                {
                    // Each ErrorLog call takes a module, the message, a record key (HEADER here,
                    // EMP_NO for employees) and a short code as its last argument; header checks
                    // are filed under APPENDIX8A.
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isError = true;
                }
                // Only an upper bound is checked: a year more than one past the current calendar
                // year fails, and any earlier year passes here. Convert.ToInt16 throws on a blank
                // or non-numeric YEAR instead of logging it.
                if (Convert.ToInt16(drHeader["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isError = true;
                }
                // Because && binds tighter than ||, this reads as: not one of 7, 8, A, I, G, U, or
                // blank.
                if (drHeader["PAYER_ID"].ToString().Trim() != "7" && drHeader["PAYER_ID"].ToString().Trim() != "8" &&
                        drHeader["PAYER_ID"].ToString().Trim() != "A" && drHeader["PAYER_ID"].ToString().Trim() != "I" &&
                        drHeader["PAYER_ID"].ToString().Trim() != "G" && drHeader["PAYER_ID"].ToString().Trim() != "U" ||
                        drHeader["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isError = true;
                }
                // Trim makes a value of only spaces count as blank; unlike the next two checks, a
                // non-blank value with leading spaces is not rejected here.
                if (drHeader["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isError = true;
                }
                // Substring(0, 1) is reached only when the trimmed value is non-blank, so the
                // string has at least one character; it then rejects a value such as " ABC" that
                // starts with a space.
                if (drHeader["AUTHORISED_PERSON"].ToString().Trim() == "" || drHeader["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isError = true;
                }
                // Same two-part test as the authorised person: blank or starting with a space both
                // fail.
                if (drHeader["COMPANYNAME"].ToString().Trim() == "" || drHeader["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isError = true;
                }
            }

            // Header errors stop the method before employee validation, so employee errors are not
            // logged in the same run.
            if (isError)
            {
                return false;
            }

            //Details 1 IR8S_MAIN
            DataTable dtEmpMain = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"];
            // These tables come from the DataSet shared on DbConn; any of them may be null, and
            // each use below checks for that first.
            DataTable dtCpf = DbConn.dbDataSet.Tables["dt_CPF"];
            DataTable dtAdditionalRec = DbConn.dbDataSet.Tables["dt_additional_rec"];
            DataTable dtCPFCPF = DbConn.dbDataSet.Tables["dtCPF_CPF"];
            DataTable dtRefund = DbConn.dbDataSet.Tables["dt_Refund"];

            // These arrays are declared once outside the employee loop and reassigned for each
            // employee only when their source table has rows.
            DataRow[] drs1 = null;        //Details2 CPF Detail Record
            DataRow[] drsAdditionalRec = null;     //Details5 Additional Record
            DataRow[] drsTotalcpf = null;
            DataRow[] drsRefund = null;//list of refund by year

            // With no employee rows the method returns before anything is queued, and
            // Session["total_8s"] is left as it was.
            if (dtEmpMain == null || dtEmpMain.Rows.Count == 0) return true;


            //check mandatory fields
            foreach (DataRow drDetailMain in dtEmpMain.Rows)
            {
                // An employee needs at least one of NEW_IC, EMP_PASS_AC_NO or PASSPORT_NO. Like
                // the header pass, this loop logs every failing employee, keyed by EMP_NO, before
                // deciding whether to stop.
                if (drDetailMain["NEW_IC"].ToString().Trim() == "" && drDetailMain["EMP_PASS_AC_NO"].ToString().Trim() == "" && drDetailMain["PASSPORT_NO"].ToString().Trim() == "")
                {
                    // Employee checks are mostly filed under IR8B; the passport rule below is
                    // filed under IR8A.
                    ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", drDetailMain["EMP_NO"].ToString(), "2 and 3");
                    isError = true;
                }
                // When NEW_IC is blank, the work-permit number is checked first and the passport
                // only if there is no work-permit number. When NEW_IC is present, only the NRIC
                // format is checked.
                if (drDetailMain["NEW_IC"].ToString().Trim() == "")
                {
                    #region WP and PP format validation

                    bool isPP = false;
                    if (drDetailMain["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {  //check WP

                        // The trimmed work-permit number goes to ValidateWp; a false result is
                        // logged with the expected format text.
                        bool res = irasSubmission.ValidateWp(drDetailMain["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!res)
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", drDetailMain["EMP_NO"].ToString(), "3");
                            isError = true;
                        }
                    }
                    else if (drDetailMain["PASSPORT_NO"].ToString().Trim() != "")
                    {	//check passport
                        // An empty OCCUPATION skips the passport rule entirely, so no error is
                        // logged for it.
                        if (drDetailMain["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            // isPP ends true only when the upper-cased occupation contains neither
                            // DIRECTOR nor SEAMAN. "SHIP SEAMAN" clears it at the second test and
                            // passes, "COMPANY DIRECTOR" never sets it, and "CLERK" stays set
                            // through both tests and is logged.
                            if (!drDetailMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR"))
                            { isPP = true; }
                            if (isPP)
                            {
                                isPP = false;
                                if (!drDetailMain["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                { isPP = true; }
                            }

                            if (isPP)
                            {
                                // Logging does not stop the loop; the remaining checks for this
                                // employee and later employees still run.
                                ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", drDetailMain["EMP_NO"].ToString(), "2 and 3");
                                isError = true;
                            }
                        }
                    }

                    #endregion


                }
                else
                {
                    #region NRIC format validation
                    // The trimmed NEW_IC is validated by IRAS_eSubmission.ValidateNRIC, and a
                    // false result is logged as an error.
                    bool res = irasSubmission.ValidateNRIC(drDetailMain["NEW_IC"].ToString().Trim());
                    if (!res)
                    {
                        ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", drDetailMain["EMP_NO"].ToString(), "3");
                        isError = true;
                    }
                    #endregion
                }

                #region Check valid chars and format
                // Any non-empty message from CheckValidChars is logged as an error; a null or
                // empty result means EMP_NAME passed.
                string message = CheckValidChars("EMP_NAME", drDetailMain["EMP_NAME"].ToString().Trim());
                if (!string.IsNullOrEmpty(message))
                {
                    ErrorLog(ErrorModule.IR8B, message, drDetailMain["EMP_NO"].ToString(), "0");
                    isError = true;
                }


                #endregion

                // A blank name is logged here whether or not CheckValidChars also reported on it,
                // so one employee can have several log entries.
                if (drDetailMain["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", drDetailMain["EMP_NO"].ToString(), "4");
                    isError = true;
                }
            }

            // Any employee error aborts the whole file; nothing has been appended to sbIR8S yet at
            // this point.
            if (isError)
            {
                return false;
            }

            // END : check mandatory field

            string batchIndicator = ddlBatchIndi.SelectedValue;
            // The batch indicator from ddlBatchIndi is written at header position 220; the value J
            // is written as A, and other values pass through unchanged.
            if (batchIndicator == "J") batchIndicator = "A";

            // Header
            foreach (DataRow drsH in dtIR8SHeader.Rows)
            {
                // Header record: position 1 holds record type 0. Each SpaceFill call names the
                // start and end positions of its field, so 3 to 6 holds the four-character year;
                // the ranges must stay contiguous from 1 to 1200 for later fields to land in
                // place.
                sbIR8S.Append(irasSubmission.SpaceFill(1, 1, "0"));
                sbIR8S.Append(irasSubmission.SpaceFill(2, 2, drsH["COMPANY_TYPE"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(3, 6, drsH["YEAR"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(7, 7, drsH["PAYER_ID"].ToString().Trim()));
                // REGISTRATIONNUMBER gets 12 positions, the authorised person and designation 30
                // each, the company name 60, the phone 20 and the email 60.
                sbIR8S.Append(irasSubmission.SpaceFill(8, 19, drsH["REGISTRATIONNUMBER"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(20, 49, drsH["AUTHORISED_PERSON"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(50, 79, drsH["DESIGNATION"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(80, 139, drsH["COMPANYNAME"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(140, 159, drsH["PHONENUMBER"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(160, 219, drsH["EMAIL_ADDR"].ToString().Trim()));
                sbIR8S.Append(irasSubmission.SpaceFill(220, 220, batchIndicator));
                // Positions 221 to 228 hold today's date, produced by
                // DateTime.Now.ToShortDateString and converted by GetDateTimeString, so the input
                // text follows the server's culture settings.
                sbIR8S.Append(irasSubmission.SpaceFill(221, 228, irasSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sbIR8S.Append(irasSubmission.SpaceFill(229, 258, ""));
                // Positions 259 to 268 carry the literal form name IR8S; 229 to 258 and 269 to
                // 1200 are blank filler.
                sbIR8S.Append(irasSubmission.SpaceFill(259, 268, "IR8S"));
                sbIR8S.Append(irasSubmission.SpaceFill(269, 1200, ""));
                sbIR8S.Append("\r\n");
            }

            // emplyoeeNoCPF counts employees skipped for having no voluntary contributions and no
            // refund wages. totalEmpNo counts employees written; it drives the submitted total and
            // whether any file is queued.
            int emplyoeeNoCPF = 0;
            int totalEmpNo = 0;
            // Details1
            foreach (DataRow drDetailMain in dtEmpMain.Rows)
            {
                // These three sums are reset for each employee and decide, at the skip test below,
                // whether the employee is written.
                double volEmpEe = 0;
                double volEmpEr = 0;
                double totalAddWages = 0;

                // Each filter matches the employee number: dt_CPF uses column EMP_CODE, while the
                // other three tables use EMP_NO.
                if (dtCpf != null && dtCpf.Rows.Count > 0) drs1 = dtCpf.Select("EMP_CODE='" + drDetailMain["EMP_NO"].ToString() + "'");
                if (dtAdditionalRec != null && dtAdditionalRec.Rows.Count > 0) drsAdditionalRec = dtAdditionalRec.Select("EMP_NO='" + drDetailMain["EMP_NO"].ToString() + "'");
                if (dtCPFCPF != null && dtCPFCPF.Rows.Count > 0) drsTotalcpf = dtCPFCPF.Select("EMP_NO='" + drDetailMain["EMP_NO"].ToString() + "'");
                if (dtRefund != null && dtRefund.Rows.Count > 0) drsRefund = dtRefund.Select("EMP_NO='" + drDetailMain["EMP_NO"].ToString() + "'");

                // An employee with no dt_CPF rows is neither written nor counted in either
                // counter.
                if (drs1 == null || drs1.Length == 0)
                {
                }
                else
                {
                    #region mandatory field 

                    // Only the first matching dtCPF_CPF row supplies the voluntary employee and
                    // employer amounts; with no row, both stay 0.
                    if (drsTotalcpf != null && drsTotalcpf.Length > 0)
                    {
                        volEmpEe = Convert.ToDouble(drsTotalcpf[0]["VOLEMPEE"]);
                        volEmpEr = Convert.ToDouble(drsTotalcpf[0]["VOLEMPER"]);
                    }

                    if (drsRefund != null && drsRefund.Length != 0)
                    {
                        for (int j = 0; j < drsRefund.Length; j++)
                        {
                            // An empty ADD_WAGES is set to 0 in the dt_Refund row itself before
                            // summing, so the change stays in that shared table. Rows holding 100,
                            // empty and 50 give a totalAddWages of 150.
                            if (drsRefund[j]["ADD_WAGES"].ToString() == string.Empty) drsRefund[j]["ADD_WAGES"] = 0;
                            totalAddWages += Convert.ToDouble(drsRefund[j]["ADD_WAGES"]);
                        }
                    }
                    #endregion

                    // An employee with dt_CPF rows is skipped only when the voluntary employee
                    // amount, the voluntary employer amount and the refund wage total are all
                    // exactly 0; any non-zero value, even a negative one, writes the record.
                    if (volEmpEe == 0 && volEmpEr == 0 && totalAddWages == 0)
                    {
                        emplyoeeNoCPF++;
                        continue;
                    }
                    else   // other employee cpf
                    {
                        // The employee is counted as written before any of its fields are
                        // appended.
                        totalEmpNo++;

                        // PadRows guarantees that index 0 exists. With no additional row it
                        // supplies a blank row whose fields all read as empty strings, so the
                        // overseas dates, flags and PR status below come out blank.
                        drsAdditionalRec = PadRows(drsAdditionalRec, 1, "IS_CAPPING", "PR_CONT_STATUS", "OVERSEA_CONTRIBUTE", "RENOUNCEMENT_SPR", "OVERSEA_FROM", "OVERSEA_TO");
                        drsAdditionalRec[0]["IS_CAPPING"] = "N";

                        if (drsAdditionalRec[0]["IS_CAPPING"].ToString().Trim() == "1") drsAdditionalRec[0]["IS_CAPPING"] = "Y";

                        // Six running totals over the twelve months: arixEr sums CPFOWAGE, arixEe
                        // sums ERCPF and arixEmpee sums EECPF, while the three arixAer variables
                        // sum CPFAWAGE, CPFAER and CPFAEE.
                        decimal arixEr = 0;
                        decimal arixEe = 0;
                        decimal arixEmpee = 0;


                        decimal arixAerEr = 0;
                        decimal arixAerEe = 0;
                        decimal arixAerEmpee = 0;

                        // Detail record: record type 1, an ID type derived by GetIDType from
                        // NEW_IC, the NEW_IC value itself in 3 to 14, and the name in 15 to 94.
                        sbIR8S.Append(irasSubmission.SpaceFill(1, 1, "1"));
                        sbIR8S.Append(irasSubmission.SpaceFill(2, 2, irasSubmission.GetIDType(drDetailMain["NEW_IC"].ToString().Trim())));
                        sbIR8S.Append(irasSubmission.SpaceFill(3, 14, drDetailMain["NEW_IC"].ToString().Trim()));
                        sbIR8S.Append(irasSubmission.SpaceFill(15, 94, drDetailMain["EMP_NAME"].ToString().Trim()));




                        // detail 2

                        //1 
                        sbIR8S.Append(irasSubmission.ZeroFill(95, 103, drs1[0]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        // The twelve monthly blocks read dt_CPF rows 0 to 11 by position, in the
                        // order Select returned them, and need at least twelve rows. Each block is
                        // six 9-character fields, 54 positions, starting at 95 + 54 × (month − 1),
                        // so month 12 runs from 689 to 742.
                        sbIR8S.Append(irasSubmission.ZeroFill(104, 112, drs1[0]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(113, 121, drs1[0]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(122, 130, drs1[0]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(131, 139, drs1[0]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(140, 148, drs1[0]["CPFAEE"].ToString(), 2, true, isNegative));

                        // Convert.ToDecimal reads the raw column values, so every monthly column
                        // must hold a number; a DBNull throws here.
                        arixEr += Convert.ToDecimal(drs1[0]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[0]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[0]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[0]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[0]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[0]["CPFAEE"]);

                        //2
                        sbIR8S.Append(irasSubmission.ZeroFill(149, 157, drs1[1]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(158, 166, drs1[1]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(167, 175, drs1[1]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(176, 184, drs1[1]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(185, 193, drs1[1]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(194, 202, drs1[1]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[1]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[1]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[1]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[1]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[1]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[1]["CPFAEE"]);

                        //3
                        sbIR8S.Append(irasSubmission.ZeroFill(203, 211, drs1[2]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(212, 220, drs1[2]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(221, 229, drs1[2]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(230, 238, drs1[2]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(239, 247, drs1[2]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(248, 256, drs1[2]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[2]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[2]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[2]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[2]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[2]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[2]["CPFAEE"]);

                        //4
                        sbIR8S.Append(irasSubmission.ZeroFill(257, 265, drs1[3]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(266, 274, drs1[3]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(275, 283, drs1[3]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(284, 292, drs1[3]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(293, 301, drs1[3]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(302, 310, drs1[3]["CPFAEE"].ToString(), 2, true, isNegative));


                        arixEr += Convert.ToDecimal(drs1[3]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[3]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[3]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[3]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[3]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[3]["CPFAEE"]);

                        //5
                        sbIR8S.Append(irasSubmission.ZeroFill(311, 319, drs1[4]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(320, 328, drs1[4]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(329, 337, drs1[4]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(338, 346, drs1[4]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(347, 355, drs1[4]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(356, 364, drs1[4]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[4]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[4]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[4]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[4]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[4]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[4]["CPFAEE"]);

                        //6
                        sbIR8S.Append(irasSubmission.ZeroFill(365, 373, drs1[5]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(374, 382, drs1[5]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(383, 391, drs1[5]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(392, 400, drs1[5]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(401, 409, drs1[5]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(410, 418, drs1[5]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[5]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[5]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[5]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[5]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[5]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[5]["CPFAEE"]);

                        //7
                        sbIR8S.Append(irasSubmission.ZeroFill(419, 427, drs1[6]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(428, 436, drs1[6]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(437, 445, drs1[6]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(446, 454, drs1[6]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(455, 463, drs1[6]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(464, 472, drs1[6]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[6]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[6]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[6]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[6]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[6]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[6]["CPFAEE"]);

                        //8

                        sbIR8S.Append(irasSubmission.ZeroFill(473, 481, drs1[7]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(482, 490, drs1[7]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(491, 499, drs1[7]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(500, 508, drs1[7]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(509, 517, drs1[7]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(518, 526, drs1[7]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[7]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[7]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[7]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[7]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[7]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[7]["CPFAEE"]);

                        //9
                        sbIR8S.Append(irasSubmission.ZeroFill(527, 535, drs1[8]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(536, 544, drs1[8]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(545, 553, drs1[8]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(554, 562, drs1[8]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(563, 571, drs1[8]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(572, 580, drs1[8]["CPFAEE"].ToString(), 2, true, isNegative));
                        arixEr += Convert.ToDecimal(drs1[8]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[8]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[8]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[8]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[8]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[8]["CPFAEE"]);

                        //10
                        sbIR8S.Append(irasSubmission.ZeroFill(581, 589, drs1[9]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(590, 598, drs1[9]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(599, 607, drs1[9]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(608, 616, drs1[9]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(617, 625, drs1[9]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(626, 634, drs1[9]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[9]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[9]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[9]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[9]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[9]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[9]["CPFAEE"]);

                        //11
                        sbIR8S.Append(irasSubmission.ZeroFill(635, 643, drs1[10]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(644, 652, drs1[10]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(653, 661, drs1[10]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(662, 670, drs1[10]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(671, 679, drs1[10]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(680, 688, drs1[10]["CPFAEE"].ToString(), 2, true, isNegative));

                        arixEr += Convert.ToDecimal(drs1[10]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[10]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[10]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[10]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[10]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[10]["CPFAEE"]);

                        //12
                        sbIR8S.Append(irasSubmission.ZeroFill(689, 697, drs1[11]["CPFOWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(698, 706, drs1[11]["ERCPF"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(707, 715, drs1[11]["EECPF"].ToString(), 2, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(716, 724, drs1[11]["CPFAWAGE"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(725, 733, drs1[11]["CPFAER"].ToString(), 2, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(734, 742, drs1[11]["CPFAEE"].ToString(), 2, true, isNegative));
                        arixEr += Convert.ToDecimal(drs1[11]["CPFOWAGE"]);
                        arixEe += Convert.ToDecimal(drs1[11]["ERCPF"]);
                        arixEmpee += Convert.ToDecimal(drs1[11]["EECPF"]);

                        arixAerEr += Convert.ToDecimal(drs1[11]["CPFAWAGE"]);
                        arixAerEe += Convert.ToDecimal(drs1[11]["CPFAER"]);
                        arixAerEmpee += Convert.ToDecimal(drs1[11]["CPFAEE"]);

                        // total                        
                        sbIR8S.Append(irasSubmission.ZeroFill(743, 749, arixEr.ToString(), 0, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(750, 756, arixEe.ToString(), 0, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(757, 763, Math.Ceiling(arixEmpee).ToString(), 0, true, isNegative));

                        sbIR8S.Append(irasSubmission.ZeroFill(764, 770, arixAerEr.ToString(), 0, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(771, 777, arixAerEe.ToString(), 0, true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(778, 784, Math.Ceiling(arixAerEmpee).ToString(), 0, true, isNegative));

                        // details 3
                        sbIR8S.Append(irasSubmission.SpaceFill(785, 792, irasSubmission.GetDateTimeString(drsAdditionalRec[0]["OVERSEA_FROM"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(793, 800, irasSubmission.GetDateTimeString(drsAdditionalRec[0]["OVERSEA_TO"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(801, 801, drsAdditionalRec[0]["OVERSEA_CONTRIBUTE"].ToString()));


                        // Detail 4

                        sbIR8S.Append(irasSubmission.SpaceFill(802, 802, " "));
                        // isGtEq2013 becomes "Y" only when position 803 is written as Y, and
                        // position 804 below depends on it.
                        string isGtEq2013 = "";

                        // A RENOUNCEMENT_SPR date takes precedence over PR_APPROVE_DATE. The
                        // cut-off is 1 January of item.sYear minus 2, and a date on or after it
                        // writes Y at 803.
                        if (drsAdditionalRec[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                        {
                            // Convert.ToInt16 needs item.sYear to be numeric text. Because day and
                            // month are both 01, the parsed cut-off does not depend on day-month
                            // order.
                            if (Convert.ToDateTime(drsAdditionalRec[0]["RENOUNCEMENT_SPR"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                            {
                                sbIR8S.Append(irasSubmission.SpaceFill(803, 803, "Y"));
                                isGtEq2013 = "Y";
                            }
                            else
                            {
                                sbIR8S.Append(irasSubmission.SpaceFill(803, 803, " "));
                            }
                        }
                        else
                        {
                            // With no renouncement date, a blank PR_APPROVE_DATE writes a space;
                            // otherwise it is parsed and compared with the same cut-off.
                            if (drDetailMain["PR_APPROVE_DATE"].ToString().Trim() == "")
                            {
                                sbIR8S.Append(irasSubmission.SpaceFill(803, 803, " "));
                            }
                            else if (Convert.ToDateTime(drDetailMain["PR_APPROVE_DATE"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                            {
                                sbIR8S.Append(irasSubmission.SpaceFill(803, 803, "Y"));
                                isGtEq2013 = "Y";
                            }
                            else
                            {
                                sbIR8S.Append(irasSubmission.SpaceFill(803, 803, " "));
                            }

                        }

                        // Position 804: a non-empty PR_CONT_STATUS maps 1 to Y, 2 to N and
                        // anything else to blank, but only when 803 was Y; otherwise 804 is blank.
                        string prMustValue = drsAdditionalRec[0]["PR_CONT_STATUS"].ToString().Trim();
                        if (prMustValue != string.Empty)
                        {
                            if (isGtEq2013 == string.Empty)
                            {
                                sbIR8S.Append(irasSubmission.SpaceFill(804, 804, ""));
                            }
                            else
                            {
                                if (prMustValue == "1") sbIR8S.Append(irasSubmission.SpaceFill(804, 804, "Y"));
                                else if (prMustValue == "2") sbIR8S.Append(irasSubmission.SpaceFill(804, 804, "N"));
                                else sbIR8S.Append(irasSubmission.SpaceFill(804, 804, ""));
                            }
                        }
                        else
                        {
                            // Without a status, 804 comes from the employee row: blank if
                            // PR_APPROVE_DATE is blank or 803 was not Y.
                            if (drDetailMain["PR_APPROVE_DATE"].ToString().Trim() == "") sbIR8S.Append(irasSubmission.SpaceFill(804, 804, ""));
                            else
                            {
                                if (isGtEq2013 == string.Empty)
                                {
                                    sbIR8S.Append(irasSubmission.SpaceFill(804, 804, ""));
                                }
                                else
                                {
                                    // Otherwise Y needs an approval year after 1900 and FUND_LEVY
                                    // exactly PR_ER; a year of 1900 or earlier writes N even with
                                    // PR_ER.
                                    if (Convert.ToDateTime(drDetailMain["PR_APPROVE_DATE"]).Year > 1900 && drDetailMain["FUND_LEVY"].ToString().Trim() == "PR_ER") sbIR8S.Append(irasSubmission.SpaceFill(804, 804, "Y"));
                                    else sbIR8S.Append(irasSubmission.SpaceFill(804, 804, "N"));
                                }
                            }

                        }

                        // The voluntary employer amount comes before the employee amount, 7
                        // positions each, through the ZeroFill overload without the precision
                        // argument.
                        sbIR8S.Append(irasSubmission.ZeroFill(805, 811, volEmpEr.ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(812, 818, volEmpEe.ToString(), true, isNegative));
                        // Refund fields read drsRefund[0] to [2]; missing refund rows are written
                        // blank. Each group holds wages, a period, a
                        // pay date, and employer and employee refund, interest and date.
                        drsRefund = PadRows(drsRefund, 3, "ADD_WAGES", "ER_REFUND", "ER_INT", "EE_REFUND", "EE_INT", "ADD_FROM_DATE", "ADD_TO_DATE", "ADD_PAY_DATE", "REFUND_ER_DATE", "REFUND_EE_DATE");
                        // The first refund group spans 819 to 893, 75 positions: wages; from, to
                        // and pay dates of 8 characters each; then employer refund, interest and
                        // date, followed by the same for the employee. The second group starts at
                        // 894 and the third at 969.
                        sbIR8S.Append(irasSubmission.ZeroFill(819, 825, drsRefund[0]["ADD_WAGES"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(826, 833, irasSubmission.GetDateTimeString(drsRefund[0]["ADD_FROM_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(834, 841, irasSubmission.GetDateTimeString(drsRefund[0]["ADD_TO_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(842, 849, irasSubmission.GetDateTimeString(drsRefund[0]["ADD_PAY_DATE"].ToString())));

                        // Employer refund and interest take 7 positions each, followed by their
                        // 8-character date; the employee set uses the same layout.
                        sbIR8S.Append(irasSubmission.ZeroFill(850, 856, drsRefund[0]["ER_REFUND"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(857, 863, drsRefund[0]["ER_INT"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(864, 871, irasSubmission.GetDateTimeString(drsRefund[0]["REFUND_ER_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.ZeroFill(872, 878, drsRefund[0]["EE_REFUND"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(879, 885, drsRefund[0]["EE_INT"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(886, 893, irasSubmission.GetDateTimeString(drsRefund[0]["REFUND_EE_DATE"].ToString())));
                        // The second group comes from refund row 1; a padded blank row yields
                        // empty text for every field.
                        sbIR8S.Append(irasSubmission.ZeroFill(894, 900, drsRefund[1]["ADD_WAGES"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(901, 908, irasSubmission.GetDateTimeString(drsRefund[1]["ADD_FROM_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(909, 916, irasSubmission.GetDateTimeString(drsRefund[1]["ADD_TO_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(917, 924, irasSubmission.GetDateTimeString(drsRefund[1]["ADD_PAY_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.ZeroFill(925, 931, drsRefund[1]["ER_REFUND"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(932, 938, drsRefund[1]["ER_INT"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(939, 946, irasSubmission.GetDateTimeString(drsRefund[1]["REFUND_ER_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.ZeroFill(947, 953, drsRefund[1]["EE_REFUND"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(954, 960, drsRefund[1]["EE_INT"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(961, 968, irasSubmission.GetDateTimeString(drsRefund[1]["REFUND_EE_DATE"].ToString())));

                        // The third group comes from refund row 2. Refund rows after the third are
                        // not written, though their ADD_WAGES still counted toward totalAddWages.
                        sbIR8S.Append(irasSubmission.ZeroFill(969, 975, drsRefund[2]["ADD_WAGES"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(976, 983, irasSubmission.GetDateTimeString(drsRefund[2]["ADD_FROM_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(984, 991, irasSubmission.GetDateTimeString(drsRefund[2]["ADD_TO_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.SpaceFill(992, 999, irasSubmission.GetDateTimeString(drsRefund[2]["ADD_PAY_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.ZeroFill(1000, 1006, drsRefund[2]["ER_REFUND"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(1007, 1013, drsRefund[2]["ER_INT"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(1014, 1021, irasSubmission.GetDateTimeString(drsRefund[2]["REFUND_ER_DATE"].ToString())));
                        sbIR8S.Append(irasSubmission.ZeroFill(1022, 1028, drsRefund[2]["EE_REFUND"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.ZeroFill(1029, 1035, drsRefund[2]["EE_INT"].ToString(), true, isNegative));
                        sbIR8S.Append(irasSubmission.SpaceFill(1036, 1043, irasSubmission.GetDateTimeString(drsRefund[2]["REFUND_EE_DATE"].ToString())));

                        // The rest of the record up to position 1200 is blank filler, matching the
                        // header's width.
                        sbIR8S.Append(irasSubmission.SpaceFill(1044, 1150, " "));
                        sbIR8S.Append(irasSubmission.SpaceFill(1151, 1200, " "));
                        sbIR8S.Append("\r\n");
                    }
                }
            }

            // The stored total is the number of employees written.
            Session["total_8s"] = totalEmpNo.ToString();
            // The text is queued only when at least one employee was written; otherwise the
            // header-only text is discarded, though the method still returns true.
            if (dtEmpMain != null && dtEmpMain.Rows.Count > 0 && totalEmpNo > 0)
            {
                // sbList and fileNameLsit are page-level lists kept in step: the builder and its
                // file name from txtIR8S are added together, so their indexes match.
                sbList.Add(sbIR8S);
                fileNameLsit.Add(this.txtIR8S.Text);
            }
            else
            {
                // Clearing drops the header text built above, and nothing from this call is
                // queued.
                sbIR8S.Clear();
            }

            // Reaching here means validation passed; the return value alone does not tell whether
            // a file was queued.
            return true;
        }

        /// <summary>
        /// Returns rows unchanged when it already has at least count entries. Otherwise it returns
        /// a new array of exactly count entries, with the existing rows kept at their indexes and
        /// the rest filled with new rows carrying the named string columns. Two refund rows with
        /// count 3 give row 0, row 1 and a blank row; null with count 1 gives one blank row.
        /// </summary>
        private static DataRow[] PadRows(DataRow[] rows, int count, params string[] columns)
        {
            // With count 3 and three or more rows, the original array, extra rows included, comes
            // back untouched.
            if (rows != null && rows.Length >= count) return rows;
            // Blank rows are created with NewRow but never added to dtBlank, so they stay detached
            // and only serve reads; every field is DBNull and reads as an empty string.
            DataTable dtBlank = new DataTable();
            foreach (string col in columns) dtBlank.Columns.Add(col);
            DataRow[] padded = new DataRow[count];
            for (int i = 0; i < count; i++)
                padded[i] = rows != null && i < rows.Length ? rows[i] : dtBlank.NewRow();
            return padded;
        }
        #endregion
    }
}
