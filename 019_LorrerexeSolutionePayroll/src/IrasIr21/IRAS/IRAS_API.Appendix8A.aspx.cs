/*
 * Builds the fixed-width Appendix 8A submission text for the selected employees and reports
 * whether it succeeded. It first sets the employee filter on the shared item and loads the
 * employer header rows through GeteSubmissionHeader. It then loads the detail rows through
 * GetAppendixParameter into the table dt_APPENDIX8A of a fresh DbConn.dbDataSet. Both sets of rows
 * are checked field by field, and any error is written through ErrorLog. Only when both sets pass
 * does it write one record per header row and one per detail row into a single StringBuilder. It
 * hands that text to the page's output lists and, for the EINCOMETAXAPI format, also fills the two
 * DataTables the caller passes in.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.OracleClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Adapter;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when either adapter call fails or when any validation error was logged,
        /// and true otherwise. When sFormat is EINCOMETAXAPI and there are detail rows, both
        /// optional tables must be supplied. dtIrasDataEmpNo needs the columns EMPCODE, ID,
        /// DOCUMENTID and ACTIVE. dtIrasData needs the columns DATA, NAME and TOTAL. In any other
        /// format they are never touched and may stay null.
        /// </summary>
        private bool GetAppendix2015(CommonClass comItem, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            //批筛选的员工范围存储过程参数
            item.sEmployeeList = Api_A8A_All;
            // sEmployeeList and sEmp2 both take Api_A8A_All, while sEmpAll_SP takes Api_A8A. All
            // three are set before either adapter call below.
            item.sEmp2 = Api_A8A_All;
            item.sEmpAll_SP = Api_A8A;

            // A new DataSet drops any tables left by earlier work, so dt_APPENDIX8A is later
            // looked up by name only after GetAppendixParameter has returned.
            DbConn.dbDataSet = new DataSet();

            IRAS_REPORT oAdapter = new IRAS_REPORT();
            IRAS_eSubmission oAdapterComm = new IRAS_eSubmission();

             // sSum goes to GetAppendixParameter by ref and is not read again here. bSumReport
             // stays false, so every ZeroFill call that takes it receives false.
             string sSum = string.Empty;
            bool bSumReport = false;
            bool bBlankline = false;

            DataTable dtIrasHeader = new DataTable();

            // Fills dtIrasHeader by ref and reports success through bResult; on failure the error
            // text is in DbConn.ErrMsg.
            bResult = oAdapter.GeteSubmissionHeader(ref DbConn, false, comItem, ref dtIrasHeader);

            if (!bResult)
            {
                // An adapter failure shows the message, closes the connection and stops before any
                // text is built.
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            StringBuilder sbIrasData = new StringBuilder();

            bool bError = false;

            // Each check only sets bError and keeps going, so every problem in every header row is
            // logged before the method gives up.
            foreach (DataRow dr in dtIrasHeader.Rows)
            {
                // COMPANY_TYPE must trim to one of 1, 4, 5, 6 or 9; any other value, including
                // blank, is logged.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" &&
                    dr["COMPANY_TYPE"].ToString().Trim() != "5" && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                { ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2"); bError = true; }

                // Only the upper bound is checked: a run whose current year is N accepts N+1 but
                // logs N+2. A DBNull YEAR makes Convert.ToInt16 throw rather than log.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1) { ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3"); bError = true; }

                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" &&
                    dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" && dr["PAYER_ID"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4"); bError = true; }


                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "") { ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5"); bError = true; }
                // Because || short-circuits, an empty value is logged by the Trim test and never
                // reaches Substring. A non-empty value is logged when its first character is a
                // space.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ") { ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6"); bError = true; }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ") { ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8"); bError = true; }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "") { ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5"); bError = true; }

                if (dr["PHONENUMBER"].ToString().Trim() == "") { ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7"); bError = true; }

                if (dr["EMAIL_ADDR"].ToString().Trim() == "") { ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6"); bError = true; }

            }
            // Header errors end the method here without a prompt and without CloseDB; the details
            // are only in ErrorLog.
            if (bError) { return false; }

            // Loads the detail rows; the code below reads them from the table dt_APPENDIX8A in
            // DbConn.dbDataSet.
            bResult = oAdapter.GetAppendixParameter(ref DbConn, false, comItem,ref sSum);

            if (!bResult)
            {
                MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }


            //****************************tb to validate ***********************************

            DataTable dtIrasData8a = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];

            // Each detail check logs against the row's EMP_NO and sets bError, so all rows are
            // checked before the return after the loop.
            foreach (DataRow dr in dtIrasData8a.Rows)
            {
                // At least one of NEW_IC, EMP_PASS_AC_NO and PASSPORT_NO must be non-blank.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                { ErrorLog(ErrorModule.APPENDIX8A, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3"); bError = true; }

                if (dr["NEW_IC"].ToString().Trim() == "" )
                {
                    // bCheck ends up true only when OCCUPATION contains neither DIRECTOR nor
                    // SEAMAN. For example, with a passport, ENGINEER is logged but MARINE SEAMAN
                    // is not. Contains is case-sensitive, and a blank OCCUPATION skips this check.
                    bool bCheck = false;
                    if (dr["PASSPORT_NO"].ToString().Trim() != "" && dr["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        if (!dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR")) { bCheck = true; }

                        if (bCheck) { bCheck = false; if (!dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN")) { bCheck = true; } }

                        if (bCheck)
                        { ErrorLog(ErrorModule.APPENDIX8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3"); bError = true; }
                    }
                    // A work permit number is checked through ValidateWp only when present and
                    // only when NEW_IC is blank.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "" && (!oAdapterComm.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim())))
                    { ErrorLog(ErrorModule.APPENDIX8A, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3"); bError = true; }
                }
                else
                {
                    // A non-blank NEW_IC is checked through ValidateNRIC, and the passport and
                    // work permit checks above are skipped.
                    if (!oAdapterComm.ValidateNRIC(dr["NEW_IC"].ToString().Trim())) 
                        { ErrorLog(ErrorModule.APPENDIX8A, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3"); bError = true; }
                }

                if (Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) > 0 || Convert.ToDouble(dr["FURNITURE_RENT"]) > 0)
                {
                    if (dr["ADDR1"].ToString().Trim() == string.Empty) { ErrorLog(ErrorModule.APPENDIX8A, "Address cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "5a"); bError = true; }

                    // A blank OCCP_FROM is logged without being parsed, thanks to the
                    // short-circuit. A parsed date before 1900-01-01 is logged too.
                    if ((dr["OCCP_FROM"].ToString().Trim() == string.Empty) || Convert.ToDateTime(dr["OCCP_FROM"]) < Convert.ToDateTime("1900-01-01")) { ErrorLog(ErrorModule.APPENDIX8A, "Period of Occupation cannot be blank if Annual value / Rent paid by Employer > 0 or Rent paid to landlord including rental of Furniture/ Fittings > 0.", dr["EMP_NO"].ToString(), "5B"); bError = true; }
                }

                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()))
                {
                    // Compares the year of each occupation date with item.sYear. For example, a
                    // date in year N fails when item.sYear holds N-1.
                    if (Convert.ToDateTime(dr["OCCP_FROM"]).Year != Convert.ToInt16(item.sYear))   { ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B"); bError = true; }
                }

                if (!string.IsNullOrEmpty(dr["OCCP_TO"].ToString()))
                {
                    if (Convert.ToDateTime(dr["OCCP_TO"]).Year != Convert.ToInt16(item.sYear))   { ErrorLog(ErrorModule.APPENDIX8A, "Year must be equal to the basic year in the header record.", dr["EMP_NO"].ToString(), "5B"); bError = true; }
                }

                // Runs only when both dates are present. For equal dates the > test is false and
                // nothing is logged.
                if (!string.IsNullOrEmpty(dr["OCCP_FROM"].ToString()) && !string.IsNullOrEmpty(dr["OCCP_TO"].ToString()) && Convert.ToDateTime(dr["OCCP_FROM"]) > Convert.ToDateTime(dr["OCCP_TO"])) { ErrorLog(ErrorModule.APPENDIX8A, "[From date] must be earlier than or equal to the [To Date] .", dr["EMP_NO"].ToString(), "5B"); bError = true; }

                // A blank NO_OF_DAY is allowed; a value of 367 or more is logged.
                if (!string.IsNullOrEmpty(dr["NO_OF_DAY"].ToString()) && Convert.ToInt16(dr["NO_OF_DAY"]) > 366) { ErrorLog(ErrorModule.APPENDIX8A, "No of days must not be > 366.", dr["EMP_NO"].ToString(), "5B"); bError = true; }
               

            }
            // As with the header, detail errors return false without a prompt. No text has been
            // written to sbIrasData yet.
            if (bError) { return false; }

            //**********************************************************************
            foreach (DataRow dr in dtIrasHeader.Rows)
            {
                // Header record: type 0 in column 1. Each SpaceFill range begins where the
                // previous one ended, so the fields run from column 1 through 700 without gaps.
                sbIrasData.Append(oAdapterComm.SpaceFill(1, 1, "0"));
                sbIrasData.Append(oAdapterComm.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(7, 7, dr["PAYER_ID"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(8, 19, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(20, 49, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(50, 79, dr["DESIGNATION"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(80, 139, dr["COMPANYNAME"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(140, 159, dr["PHONENUMBER"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(160, 219, dr["EMAIL_ADDR"].ToString().Trim()));
                // Column 220 takes the batch indicator chosen in ddlBatchIndi, not a value from
                // the header row.
                sbIrasData.Append(oAdapterComm.SpaceFill(220, 220, ddlBatchIndi.SelectedValue));
                // The current date is passed as a short date string, so what GetDateTimeString
                // receives depends on the thread's culture.
                sbIrasData.Append(oAdapterComm.SpaceFill(221, 228, oAdapterComm.GetDateTimeString(DateTime.Now.ToShortDateString())));
                sbIrasData.Append(oAdapterComm.SpaceFill(229, 258, ""));
                // Columns 259 to 268 hold the constant A8A, and columns 269 to 700 are blank
                // filler.
                sbIrasData.Append(oAdapterComm.SpaceFill(259, 268, "A8A"));
                sbIrasData.Append(oAdapterComm.SpaceFill(269, 700, ""));
                // For EINCOMETAXAPI the escaped literal writes the four characters backslash, r,
                // backslash, n as text. Every other format gets a real CR LF line break.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    sbIrasData.Append("\\r\\n");
                }
                else
                {
                    sbIrasData.Append("\r\n");
                }

            }


            //----------------------------------------------------
            //批开始 -- 循环
            //----------------------------------------------------


            //Download detail data
            foreach (DataRow dr in dtIrasData8a.Rows)
            {
                // dPTotal is reused for the three derived amounts in this record and is recomputed
                // before each one is written.
                double dPTotal = 0;

                //--------------------------8a detail  -----------------------------------

                sbIrasData.Append(oAdapterComm.SpaceFill(1, 1, "1"));

                // NEW_IC is tested here without Trim, unlike the validation above. When NEW_IC is
                // set, GetIDType derives the type from it.
                if (dr["NEW_IC"].ToString() != string.Empty)
                {
                    sbIrasData.Append(oAdapterComm.SpaceFill(2, 2, oAdapterComm.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    sbIrasData.Append(oAdapterComm.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                }
                else if (dr["EMP_PASS_AC_NO"].ToString().Trim() == string.Empty && dr["PASSPORT_NO"].ToString().Trim() != string.Empty)
                {
                    // The passport with type 6 is used only when there is no work permit. When
                    // both are present, the work permit branch with type 4 wins.
                    sbIrasData.Append(oAdapterComm.SpaceFill(2, 2, "6"));
                    sbIrasData.Append(oAdapterComm.SpaceFill(3, 14, dr["PASSPORT_NO"].ToString().Trim()));
                }
                else
                {
                    sbIrasData.Append(oAdapterComm.SpaceFill(2, 2, "4"));
                    sbIrasData.Append(oAdapterComm.SpaceFill(3, 14, dr["EMP_PASS_AC_NO"].ToString().Trim()));
                }
                
                // Columns 55 to 94 after the name are written blank.
                sbIrasData.Append(oAdapterComm.SpaceFill(15, 54, dr["EMP_NAME"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(55, 94, ""));
                sbIrasData.Append(oAdapterComm.SpaceFill(95, 124, dr["ADDR1"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(125, 154, dr["ADDR2"].ToString().Trim()));
                sbIrasData.Append(oAdapterComm.SpaceFill(155, 184, dr["ADDR3"].ToString().Trim()));
                // Occupation dates are formatted by GetDateTimeString from their string form; a
                // blank date passes an empty string.
                sbIrasData.Append(oAdapterComm.SpaceFill(185, 192, oAdapterComm.GetDateTimeString(dr["OCCP_FROM"].ToString())));
                sbIrasData.Append(oAdapterComm.SpaceFill(193, 200, oAdapterComm.GetDateTimeString(dr["OCCP_TO"].ToString())));
                sbIrasData.Append(oAdapterComm.ZeroFill(201, 203, dr["NO_OF_DAY"].ToString().Trim(), true));
                sbIrasData.Append(oAdapterComm.ZeroFill(204, 205, dr["NO_OF_EMP_SHARE"].ToString().Trim(), true));
                string sFurnitureInd = dr["FURNITURE_INDICATOR"].ToString().Trim();
                sbIrasData.Append(oAdapterComm.ZeroFill(206, 214, dr["AV_RENT_EMPLOYER"].ToString().Trim(), 2, true, bSumReport));
                // Indicator N is written as a blank in column 215, and any other value is written
                // as is.
                sbIrasData.Append(oAdapterComm.SpaceFill(215, 215, sFurnitureInd == "N" ? "" : sFurnitureInd));
                sbIrasData.Append(oAdapterComm.ZeroFill(216, 224, dr["FURNITURE_VALUE"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(225, 233, dr["FURNITURE_RENT"].ToString().Trim(), 2, true, bSumReport));
                // The total in columns 234 to 242 depends on the indicator. With N and
                // FURNITURE_RENT 1200, it is 1200. Otherwise, with AV_RENT_EMPLOYER 24000 and
                // FURNITURE_VALUE 1200, it is 25200.
                if (sFurnitureInd == "N")
                    dPTotal = Convert.ToDouble(dr["FURNITURE_RENT"]);
                else
                    dPTotal = Convert.ToDouble(dr["AV_RENT_EMPLOYER"]) + Convert.ToDouble(dr["FURNITURE_VALUE"]);
                sbIrasData.Append(oAdapterComm.ZeroFill(234, 242, dPTotal.ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(243, 251, dr["AV_RENT_EMPLOYEE"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(252, 260, dr["RESIDENCE_VALUE"].ToString().Trim(), 2, true, bSumReport));

                sbIrasData.Append(oAdapterComm.ZeroFill(261, 269, dr["G"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(270, 278, dr["H"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(279, 287, dr["I"].ToString().Trim(), 2, true, bSumReport));
                dPTotal = 0;
                // Sum of the columns G, H and I. For example, 100 + 200 + 300 = 600. This call
                // uses the ZeroFill overload without bSumReport.
                dPTotal = Convert.ToDouble(dr["G"]) + Convert.ToDouble(dr["H"]) + Convert.ToDouble(dr["I"]);
                sbIrasData.Append(oAdapterComm.ZeroFill(288, 296, dPTotal.ToString().Trim(), 2, true));
                sbIrasData.Append(oAdapterComm.ZeroFill(297, 305, dr["HOTEL_ACCOMMODATION"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(306, 314, dr["HOTEL_AMT"].ToString().Trim(), 2, true, bSumReport));
                // HOTEL_ACCOMMODATION minus HOTEL_AMT. For example, 5000 - 1000 gives 4000 in
                // columns 315 to 323.
                dPTotal = Convert.ToDouble(dr["HOTEL_ACCOMMODATION"]) - Convert.ToDouble(dr["HOTEL_AMT"]);
                sbIrasData.Append(oAdapterComm.ZeroFill(315, 323, dPTotal.ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(324, 332, dr["COST_OF_HOME"].ToString().Trim(), 2, true, bSumReport));
                // The three home passage counts use two-digit fields with no decimal-place
                // argument. Column 339 after them is a single space.
                sbIrasData.Append(oAdapterComm.ZeroFill(333, 334, dr["HOME_PASSAGE_SELF"].ToString().Trim(), true));
                sbIrasData.Append(oAdapterComm.ZeroFill(335, 336, dr["HOME_PASSAGE_WIFE"].ToString().Trim(), true));
                sbIrasData.Append(oAdapterComm.ZeroFill(337, 338, dr["HOME_PASSAGE_CHILD"].ToString().Trim(), true));
                sbIrasData.Append(oAdapterComm.SpaceFill(339, 339, " "));
                sbIrasData.Append(oAdapterComm.ZeroFill(340, 348, dr["INTEREST_PAYMENT"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(349, 357, dr["LIFE_INSURANCE"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(358, 366, dr["FREE_HOLIDAY"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(367, 375, dr["EDUCATIOANL_EXPENSE"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(376, 384, dr["NON_MONETORY_AWARD"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(385, 393, dr["CLUD_FEE"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(394, 402, dr["ASSET_GAIN"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(403, 411, dr["VEHICLE_COST"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(412, 420, dr["CAR_BENEFIT1"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(421, 429, dr["OTHER_BENEFIT1"].ToString().Trim(), 2, true, bSumReport));
                sbIrasData.Append(oAdapterComm.ZeroFill(430, 438, dr["AG"].ToString().Trim(), 2, true, bSumReport));
                // Columns 439 to 700 are blank filler, so every detail record covers 700 columns
                // like the header.
                sbIrasData.Append(oAdapterComm.SpaceFill(439, 650, ""));
                sbIrasData.Append(oAdapterComm.SpaceFill(651, 700, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    sbIrasData.Append("\\r\\n");
                }
                else
                {
                    sbIrasData.Append("\r\n");
                }

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // One row per employee, with EMP_NO as EMPCODE and NEW_IC as ID. ID stays
                    // empty for employees identified only by passport or work permit.
                    DataRow row = dtIrasDataEmpNo.NewRow();
                    row["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                    row["ID"] = dr["NEW_IC"].ToString().Trim();
                    row["DOCUMENTID"] = "A8A"; // 源文件名
                    // ACTIVE is T when EPayrollSession.XQuery joined with EMSGlobal.UserQuery() is
                    // non-empty, and F otherwise.
                    if (EPayrollSession.XQuery + EMSGlobal.UserQuery() != String.Empty) { row["ACTIVE"] = "T"; } else { row["ACTIVE"] = "F"; } //源文件活动标记
                    dtIrasDataEmpNo.Rows.Add(row);
                }
            }


            // 批循环结束

            if (dtIrasData8a != null && dtIrasData8a.Rows.Count > 0)
            {
                // sbList and fileNameLsit are appended together, so the text and its file name
                // from txtAppendix8A share an index.
                sbList.Add(sbIrasData);
                fileNameLsit.Add(txtAppendix8A.Text);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // A single summary row holds the whole text. TOTAL counts the detail rows
                    // only, so the header records are not included.
                    DataRow row = dtIrasData.NewRow();
                    row["DATA"] = sbIrasData.ToString();
                    row["NAME"] = "A";// 源文件名
                    row["TOTAL"] = dtIrasData8a.Rows.Count;//源文件总行数
                    dtIrasData.Rows.Add(row);
                }

            }
            else
            {
                // With no detail rows the header text is discarded, and nothing is added to the
                // lists or to dtIrasData.
                sbIrasData.Clear();
            }
          
            // The detail row count is stored in session as a string, including 0 when there were
            // no rows.
            Session["total_a8a"] = dtIrasData8a.Rows.Count.ToString();

            return true;
        }
    }
}
