/*
 * Builds the Appendix 8B fixed-width submission text: a header record, one detail record per
 * employee, and a trailer record of totals, each ending at column 9300. The only method loads the
 * header rows and checks them, then loads the employee rows and checks them. Each problem is
 * logged through ErrorLog and the method returns false if any was found. Only after both checks
 * pass does it write records, letting SectionA to SectionD fill each detail record's middle
 * columns through shared column cursors and adding class-level counters into the trailer. The text
 * goes to sbList and fileNameLsit, and for the API format also into the two DataTables the caller
 * passes in.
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
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Text;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_APEX : EPayrollBasePage
    {
        #region E. RETIREMENT INSURANCE SCHEME (ERIS) CONTRIBUTIONS

        /*******************************
     * Local method
     * To collect data for App.8 B E2015 onwards
     * *******************************/
        private bool GetAppendix8BE2015(CommonClass item,
            DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The item is passed to both report queries below (header and employee rows), so these
            // selection fields must be set before either call.
            item.sEmployeeList = Api_A8B_All;
            item.sEmp2 = Api_A8B_All;
            item.sEmpAll_SP = Api_A8B;

            // ERRORNO() variable is from DBUtil, hence set a new session
            DbConn.dbDataSet = new DataSet();
            // One e_submission instance serves every validation helper and every SpaceFill and
            // ZeroFill call in this method.
            IRAS_eSubmission e_submission = new IRAS_eSubmission();

            // To get header data
            IRAS_REPORT irasReport = new IRAS_REPORT();
            DataTable dtMain = new DataTable();
            DataTable dtHead = new DataTable();
            DataTable dtIrasError = new DataTable();
            // Works as an "any error found" flag. Each check logs and sets it without stopping, so
            // every problem in every row is logged in one pass before the method returns false.
            bool bGetCSVFile = false;

            // If the header query fails, the connection is closed and an exception carrying the
            // report's message is thrown. A failure of the employee query further down closes the
            // connection and returns false instead.
            bResult = irasReport.GeteSubmissionHeader(ref DbConn, false, item, ref dtHead);
            if (!bResult)
            {
                base.CloseDB();
                throw new Exception(irasReport.ErrMsg);
            }

            // Collects the whole output text: header records, then detail records, then the
            // trailer. Nothing is added to it until both validation passes have finished without
            // errors.
            StringBuilder oItem = new StringBuilder();

            // Validation: header
            foreach (DataRow dr1 in dtHead.Rows)
            {
                if (dr1["COMPANY_TYPE"].ToString().Trim() != "6" && 
                    dr1["COMPANY_TYPE"].ToString().Trim() != "9") {
                    ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other"
                        , "HEADER", "2");
                    bGetCSVFile = true; 
                }
                //Check Year 
                if (Convert.ToInt16(dr1["YEAR"]) > DateTime.Now.Year + 1) {
                    // Reached only when YEAR is more than one past the current year. With current
                    // year Y, Y+1 passes and Y+2 is logged. No lower bound is checked here.
                    ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year"
                      , "HEADER", "3");
                    bGetCSVFile = true;
                }

                //check validation to IRAS file
                switch (dr1["PAYER_ID"].ToString().Trim())
                {
                    case "7":
                    case "8":
                    case "A":
                    case "I":
                    case "G":
                    case "U":
                        break;
                    default:
                        switch (dr1["PAYER_ID"].ToString().Trim())
                        {
                            case "":
                                ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U"
                                 , "HEADER", "4");
                                bGetCSVFile = true;                             
                                break;
                        }
                        break;
                }


                // Trim makes an all-space registration number count as blank.
                if (dr1["REGISTRATIONNUMBER"].ToString().Trim() == "") {
                    ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)"
                        , "HEADER", "5");
                    bGetCSVFile = true;                 
                }

                // Because || short-circuits, Substring(0, 1) runs only when the trimmed value is
                // non-blank, so an empty string never reaches it. A value such as "  X" passes the
                // first test but fails the second, since its first character is a space.
                if (dr1["AUTHORISED_PERSON"].ToString().Trim() == ""
                    || dr1["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ") {
                    ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)"
                        , "HEADER", "6");
                    bGetCSVFile = true;                 
                }

                if (dr1["COMPANYNAME"].ToString().Trim() == "" || dr1["COMPANYNAME"].ToString().Substring(0, 1) == " ") {                  
                    ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)"
                        , "HEADER", "8");
                    bGetCSVFile = true;                 
                }

                if (dr1["PHONENUMBER"].ToString().Trim() == "") {
                    ErrorLog(IRAS_API_APEX.ErrorModule.APPENDIX8A, "Telephone number cannot be blank."
                     , "HEADER", "7");
                    bGetCSVFile = true;                 
                }

                if (dr1["EMAIL_ADDR"].ToString().Trim() == "") {
                    ErrorLog (IRAS_API_APEX.ErrorModule.APPENDIX8A, "Email address cannot be blank."
                        , "HEADER", "6");
                    bGetCSVFile = true;                 
                }
            }

            // Header errors end the method here, before the employee query runs, so employee
            // errors are not logged in the same call.
            if (bGetCSVFile == true)
                return false;

            // END Validation: header


            bResult = irasReport.GetAppendix8B(ref DbConn, false, item);
            // No further error is logged here; the caller only sees false.
            if (!bResult)
            {
                base.CloseDB();
                return false;
            }

            // dt_Main is read from the DataSet that was replaced at the start of this method and
            // filled by GetAppendix8B, so no table from an earlier call can be picked up. A
            // missing table gives null, which the next check allows.
            dtMain = DbConn.dbDataSet.Tables["dt_Main"];

            // Check invalid chars
            // Validation: employees
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // CheckValidChars returns an empty string when the text is acceptable and error
                // text otherwise. That text is logged against the employee number.
                List<string> lstCheckTextFields = new List<string> { "EMP_NAME", "OCCUPATION" };
                foreach (DataRow drM in dtMain.Rows)
                {
                    foreach (string textField in lstCheckTextFields)
                    {
                        string resultErrorCode = CheckValidChars(textField, drM[textField].ToString());
                        if (!string.IsNullOrEmpty(resultErrorCode))
                        {
                            ErrorLog(IRAS_API_APEX.ErrorModule.IR8A, resultErrorCode, drM["EMP_NO"].ToString(), "0");
                            bGetCSVFile = true;       
                        }

                    }

                    // Logged only when both NEW_IC and the work permit number are blank. Either
                    // one alone is enough to pass this check.
                    if (drM["NEW_IC"].ToString().Trim() == "" & drM["EMP_PASS_AC_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank."
                        , drM["EMP_NO"].ToString(), "2 and 3");

                        bGetCSVFile = true;
                    }

                    if (drM["NEW_IC"].ToString().Trim() == "")
                    {
                        // With NEW_IC blank, the passport and work permit checks both run if both
                        // values are present, and each can log its own error.
                        if (drM["PASSPORT_NO"].ToString().Trim() != "") {
                            if (drM["OCCUPATION"].ToString().Trim() != string.Empty) {
                                // A passport holder without NRIC passes only when OCCUPATION
                                // contains "DIRECTOR" or "SEAMAN". A blank occupation
                                // skips this check entirely.
                                if (!drM["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !drM["OCCUPATION"].ToString().Trim().Contains("SEAMAN")) {
                                    ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only."
                                        , drM["EMP_NO"].ToString(), "2 and 3");
                                    bGetCSVFile = true;
                                }
                            }
                        }
                        // ValidateWp is given the trimmed number, so spaces around it do not
                        // affect the result.
                        if (drM["EMP_PASS_AC_NO"].ToString().Trim() != "") {
                            bool result2 = e_submission.ValidateWp(drM["EMP_PASS_AC_NO"].ToString().Trim());
                            if (!result2) {
                                ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]"
                                                  , drM["EMP_NO"].ToString(), "3");
                                bGetCSVFile = true;
                            }
                        }                     
                    }
                    else
                    {
                        // An NRIC is validated only when present. If it is, the passport and work
                        // permit fields are not checked at all.
                        bool result = e_submission.ValidateNRIC(drM["NEW_IC"].ToString().Trim());
                        if (!result) {
                            ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G"
                                       , drM["EMP_NO"].ToString(), "3");
                            bGetCSVFile = true;                 
                        }
                    }

                    if (drM["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)"
                       , drM["EMP_NO"].ToString(), "4");

                        bGetCSVFile = true;
                    }

                    if (drM["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)"
                                               , drM["EMP_NO"].ToString(), "");
                        bGetCSVFile = true;
                    }

                    // DBNull.ToString() gives an empty string, so a null GENDER or DOB is caught
                    // here. A value made only of spaces is not.
                    if (string.IsNullOrEmpty(drM["GENDER"].ToString()))
                    {
                        ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Gender must be Male[M] or Female[F]"
                            , drM["EMP_NO"].ToString(), "6");
                        bGetCSVFile = true;
                    }
                    if (string.IsNullOrEmpty(drM["DOB"].ToString()))
                    {
                        ErrorLog(IRAS_API_APEX.ErrorModule.IR8B, "Birthday must not be empty."
                            , drM["EMP_NO"].ToString(), "7");
                        bGetCSVFile = true;
                    }
                }


                // Employee errors end the method before any record is written, so sbList and the
                // output tables stay untouched.
                if (bGetCSVFile == true)
                    return false;

            }
            // END Validation: employees        

            var batch = ddlBatchIndi.SelectedValue;
            // Column 222 of the header carries the batch indicator from the drop-down, with J
            // written as A.
            if (batch == "J")
                batch = "A";

            // One header record is written per header row. Each SpaceFill call takes a start and
            // end column, and the ranges follow on from one another up to 9300.
            foreach (DataRow drH in dtHead.Rows)
            {
                oItem.Append(e_submission.SpaceFill(1, 1, "0"));
                oItem.Append(e_submission.SpaceFill(2, 2, drH["COMPANY_TYPE"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(3, 6, drH["YEAR"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(7, 8, "13"));
                oItem.Append(e_submission.SpaceFill(9, 9, drH["PAYER_ID"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(10, 21, drH["REGISTRATIONNUMBER"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(22, 51, drH["AUTHORISED_PERSON"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(52, 81, drH["DESIGNATION"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(82, 141, drH["COMPANYNAME"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(142, 161, drH["PHONENUMBER"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(162, 221, drH["EMAIL_ADDR"].ToString().Trim()));
                oItem.Append(e_submission.SpaceFill(222, 222, batch)); //on 17/08/2016 change for payload format, cater J = annual batch 
                oItem.Append(e_submission.SpaceFill(223, 230, e_submission.GetDateTimeString(DateTime.Now.ToShortDateString())));
                // ERIS_DATE columns 231 to 238 stay blank when the value is empty or its year is
                // 1900 or earlier. For example, a value in 1900 gives blanks and a value in 1901
                // is formatted. Only a non-empty value is passed to Convert.ToDateTime.
                if (drH["ERIS_DATE"].ToString().Trim() != string.Empty)
                {
                    if (Convert.ToDateTime(drH["ERIS_DATE"]).Year > 1900)
                    {
                        oItem.Append(e_submission.SpaceFill(231, 238, e_submission.GetDateTimeString(drH["ERIS_DATE"].ToString())));
                    }
                    else
                    {
                        oItem.Append(e_submission.SpaceFill(231, 238, ""));
                    }
                }
                else
                {
                    oItem.Append(e_submission.SpaceFill(231, 238, ""));
                }

                oItem.Append(e_submission.SpaceFill(239, 268, "A8B"));
                oItem.Append(e_submission.SpaceFill(269, 278, ""));
                oItem.Append(e_submission.SpaceFill(279, 9300, ""));
                // For the API format this appends the literal characters backslash, r, backslash,
                // n as text, not a real line break. Other formats end the record with
                // Environment.NewLine.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    oItem.Append("\\r\\n");
                else
                    oItem.Append(Environment.NewLine);
            }

            // With no employee rows, the header built above is not added to sbList and the method
            // still returns true.
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // These class-level accumulators are zeroed before the loop so values from an
                // earlier run do not carry into this trailer.
                sum1 = 0;
                sum2 = 0;
                sum3 = 0;
                sum4 = 0;

                total1 = 0;
                total2 = 0;
                total3 = 0;
                total4 = 0;

                item18 = 0;
                item19 = 0;
                item20 = 0;
                item21 = 0;
                item33 = 0;
                item34 = 0;
                item35 = 0;
                item36 = 0;
                item37 = 0;
                item38 = 0;
                item50 = 0;
                item51 = 0;
                item52 = 0;
                item53 = 0;
                item54 = 0;
                item55 = 0;

                ERISitem19 = 0;
                ERISitem20 = 0;
                ERISitem21 = 0;
                ERISitem22 = 0;
                ERISitem23 = 0;
                ERISitem24 = 0;


                foreach (DataRow dr2 in dtMain.Rows)
                {
                    DataRow drC = null;
                    // The cursors start at 107, the first column after DOB (99 to 106). They are
                    // passed by ref through SectionA to SectionD in that order, so each section
                    // can continue from where the previous one stopped.
                    int colstart = 107;
                    int colend = 107;

                    sum1 = 0;
                    sum2 = 0;
                    sum3 = 0;
                    sum4 = 0;

                    oItem.Append(e_submission.SpaceFill(1, 1, "1"));

                    // The ID type and the number at columns 3–14 come from NEW_IC, or are type 4
                    // with the work permit number when NEW_IC is blank.
                    string sIdNo = dr2["NEW_IC"].ToString().Trim();
                    string sIdType = e_submission.GetIDType(sIdNo);
                    if (sIdNo == "")
                    {
                        sIdNo = dr2["EMP_PASS_AC_NO"].ToString().Trim();
                        sIdType = "4";
                    }
                    oItem.Append(e_submission.SpaceFill(2, 2, sIdType));
                    oItem.Append(e_submission.SpaceFill(3, 14, sIdNo));
                    oItem.Append(e_submission.SpaceFill(15, 94, dr2["EMP_NAME"].ToString().Trim()));
                    oItem.Append(e_submission.SpaceFill(95, 97, dr2["IRAS_NAL_CODE"].ToString().Trim()));
                    oItem.Append(e_submission.SpaceFill(98, 98, dr2["GENDER"].ToString().Trim()));
                     oItem.Append(e_submission.SpaceFill(99, 106, e_submission.GetDateTimeString(dr2["DOB"].ToString())));

                    // The company type always comes from the first header row, so at least one
                    // header row must exist when there are employee rows. bGetCSVFile is always
                    // false at this point, because any validation error returned earlier, and it
                    // is passed by value.
                    SectionA(e_submission, dr2, drC, oItem, bGetCSVFile, dtHead.Rows[0]["COMPANY_TYPE"].ToString()
                         , ref colstart, ref colend);

                    SectionB(e_submission, dr2, drC, oItem, bGetCSVFile, dtHead.Rows[0]["COMPANY_TYPE"].ToString()
                    , ref colstart, ref colend);

                    SectionC(e_submission, dr2, drC, oItem, bGetCSVFile, dtHead.Rows[0]["COMPANY_TYPE"].ToString()
                     , ref colstart, ref colend);

                    SectionD(e_submission, dr2, drC, oItem, bGetCSVFile, dtHead.Rows[0]["COMPANY_TYPE"].ToString()
                     , ref colstart, ref colend);

                    // sum1 to sum4 are zeroed per row and not assigned by this method's own
                    // statements. Their values at columns 9072 to 9115 are whatever the section
                    // calls above leave in them.
                    oItem.Append(e_submission.ZeroFill(9072, 9082, sum1.ToString(), 2, true, bGetCSVFile));
                    oItem.Append(e_submission.ZeroFill(9083, 9093, sum2.ToString(), 2, true, bGetCSVFile));
                    oItem.Append(e_submission.ZeroFill(9094, 9104, sum3.ToString(), 2, true, bGetCSVFile));
                    oItem.Append(e_submission.ZeroFill(9105, 9115, sum4.ToString(), 2, true, bGetCSVFile));

                    // These blank fills close the detail record at column 9300, the same width as
                    // the header.
                    oItem.Append(e_submission.SpaceFill(9116, 9250, ""));
                    oItem.Append(e_submission.SpaceFill(9251, 9300, ""));
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                        oItem.Append("\\r\\n");
                    else
                        oItem.Append(Environment.NewLine);

                    // To log the employees submitted through the API
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        // dtIrasDataEmpNo defaults to null, so the caller must pass a table with
                        // EMPCODE, ID, DOCUMENTID and ACTIVE columns whenever sFormat is
                        // EINCOMETAXAPI.
                        DataRow dr = dtIrasDataEmpNo.NewRow();
                        dr["EMPCODE"] = dr2["EMP_NO"].ToString().Trim();
                        // ID is always taken from NEW_IC, so for an employee identified by a work
                        // permit number this column holds an empty string.
                        dr["ID"] = dr2["NEW_IC"].ToString().Trim();
                        dr["DOCUMENTID"] = "A8B";
                        if (Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.XQuery
                            + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery() != string.Empty)
                            dr["ACTIVE"] = "T";
                        else
                            dr["ACTIVE"] = "F";
                        dtIrasDataEmpNo.Rows.Add(dr);
                    }
                }
                // Each total adds one item from each of three groups and one ERIS item. For
                // example, item18 = 100, item35 = 50, item52 = 0 and ERISitem21 = 25 give total1 =
                // 175.
                total1 = item18 + item35 + item52
                            + ERISitem21;
                total2 = item19 + item36 + item53
                            + ERISitem22;
                total3 = item20 + item37 + item54
                            + ERISitem23;
                total4 = item21 + item38 + item55
                            + ERISitem24;

                oItem.Append(e_submission.SpaceFill(1, 1, "2"));
                // The trailer starts with record type 2 and the employee count at columns 2 to 7.
                // The sixteen item fields follow, each 14 columns wide.
                oItem.Append(e_submission.ZeroFill(2, 7, dtMain.Rows.Count.ToString(), true));
                oItem.Append(e_submission.ZeroFill(8, 21, item18.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(22, 35, item19.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(36, 49, item20.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(50, 63, item21.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(64, 77, item33.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(78, 91, item34.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(92, 105, item35.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(106, 119, item36.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(120, 133, item37.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(134, 147, item38.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(148, 161, item50.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(162, 175, item51.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(176, 189, item52.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(190, 203, item53.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(204, 217, item54.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(218, 231, item55.ToString(), 2, true, bGetCSVFile));

                // The six ERIS fields follow the items, again 14 columns each, from 232 to 315.
                // The four totals then take 316 to 371.
                oItem.Append(e_submission.ZeroFill(232, 245, ERISitem19.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(246, 259, ERISitem20.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(260, 273, ERISitem21.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(274, 287, ERISitem22.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(288, 301, ERISitem23.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(302, 315, ERISitem24.ToString(), 2, true, bGetCSVFile));

                oItem.Append(e_submission.ZeroFill(316, 329, total1.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(330, 343, total2.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(344, 357, total3.ToString(), 2, true, bGetCSVFile));
                oItem.Append(e_submission.ZeroFill(358, 371, total4.ToString(), 2, true, bGetCSVFile));
                // Blank fill from 372 to 9300 gives the trailer the same width as the other
                // records.
                oItem.Append(e_submission.SpaceFill(372, 9300, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    oItem.Append("\\r\\n");
                else
                    oItem.Append(Environment.NewLine);

                // The employee count is kept in the session as a string.
                Session["total_8b"] = dtMain.Rows.Count.ToString();
                if (dtMain != null && dtMain.Rows.Count > 0)
                {
                    // update on 01/08/2014
                    sbList.Add(oItem);
                    // sbList and fileNameLsit get one entry each here, so the text and its file
                    // name stay paired by index.
                    fileNameLsit.Add(txtAppendix8B.Text);

                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        // dtIrasData also defaults to null and must be supplied, with DATA, NAME
                        // and TOTAL columns, when sFormat is EINCOMETAXAPI. The row holds the full
                        // text with the record separators chosen above.
                        DataRow dr = dtIrasData.NewRow();
                        dr["DATA"] = oItem.ToString();
                        dr["NAME"] = "B";
                        dr["TOTAL"] = dtMain.Rows.Count;                
                        dtIrasData.Rows.Add(dr);
                    }
                    
                }
                else
                {
                    oItem.Clear();
                }

                // True here means the text was built and stored. The caller reads the result from
                // sbList, the session and the tables it passed in.
                return true;
            }
            else
                return true;
        }


        #endregion
    }
}
