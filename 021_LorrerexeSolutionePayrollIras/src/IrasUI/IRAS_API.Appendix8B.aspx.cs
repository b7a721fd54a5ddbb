/*
 * Builds the Appendix 8B submission as fixed-width text: it loads the employer header and employee
 * rows through IRAS_REPORT, checks both and logs each problem through ErrorLog, then writes a
 * header record, one detail record per employee and a trailer record into a StringBuilder. The
 * body of each detail record is written by SectionA through SectionD, which share the column
 * cursors passed by ref and the page's sum, item and ERIS fields that are read after those calls.
 * All checks run before any text is written, so a failed check returns false with nothing added to
 * the output lists. On success the text and the name from txtAppendix8B go to sbList and
 * fileNameLsit, and in the EINCOMETAXAPI format extra rows go to the two DataTables passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Xml.Serialization;
using RestSharp;

using Lorrerex.eSolution.ePayroll.Iras;
using Lorrerex.eSolution.ePayroll.Adapters;
using Newtonsoft.Json;
using Lorrerex.eSolution.Class;
using System.IO.Compression;
using System.Security.Policy;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Its Text is stored in fileNameLsit next to the generated text, in the same list
        /// position.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtAppendix8B;
        /// <summary>
        /// Its SelectedValue is written as the batch indicator at column 222 of the header record,
        /// with "J" sent as "A".
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlBatchIndi;



        //section a

        //section b


        //section c

        //eris section

        private bool GetAppendix8BE2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // These list selections are set on item before both IRAS_REPORT calls receive it.
            item.sEmployeeList = Api_A8B_All;
            item.sEmp2 = Api_A8B_All;
            item.sEmpAll_SP = Api_A8B;

            // A fresh DataSet means the "dt_Main" table read after GetAppendix8B comes from this
            // run and not from an earlier query.
            DbConn.dbDataSet = new DataSet();

            IRAS_eSubmission eSubm = new IRAS_eSubmission();
            IRAS_REPORT ir = new IRAS_REPORT();

            DataTable dt = new DataTable();

            DataTable dtHeader = new DataTable();

            // Set by any failed check; the checks keep running after a failure so every problem is
            // logged in one pass before the method returns.
            bool isOveride = false;

            // A header read failure closes the connection and throws, while the later failures
            // return false.
            bResult = ir.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);
            if (!bResult)
            {
                CloseDB();
                throw new Exception(ir.ErrMsg);
            }

            StringBuilder sb = new StringBuilder();

            foreach (DataRow dr in dtHeader.Rows)
            {
                if (dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    isOveride = true;
                }
                // Only years later than the current year plus one are rejected here.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isOveride = true;
                }
                // This fires when PAYER_ID is blank or outside the listed codes.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isOveride = true;
                }
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isOveride = true;
                }
                // Substring(0, 1) is only reached when the trimmed value is non-empty, so the
                // string has at least one character and cannot throw.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isOveride = true;
                }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isOveride = true;
                }
                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    isOveride = true;
                }
                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    isOveride = true;
                }
            }

            // Returning here means no employee data is read when the header is invalid.
            if (isOveride)
            {
                return false;
            }

            // On failure the connection is closed and false is returned, without logging through
            // ErrorLog.
            bResult = ir.GetAppendix8B(ref DbConn, false, item);
            if (!bResult)
            {
                CloseDB();
                return false;
            }
            // Tables["dt_Main"] yields null when the query produced no such table; the null and
            // empty cases then skip all employee checks and records.
            dt = DbConn.dbDataSet.Tables["dt_Main"];
            if (dt != null && dt.Rows.Count > 0)
            {
                // CheckValidChars returns a message for a bad value and an empty string or null
                // for a good one; these messages are logged under IR8A, not IR8B.
                List<string> x = new List<string>() { "EMP_NAME", "OCCUPATION" };
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (string title in x)
                    {
                        string s = CheckValidChars(title, dr[title].ToString());
                        if (!string.IsNullOrEmpty(s))
                        {
                            ErrorLog(ErrorModule.IR8A, s, dr["EMP_NO"].ToString(), "0");
                            isOveride = true;
                        }
                    }
                    // Logged when both NRIC and work permit number are blank; the branch below
                    // then still runs its own checks.
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                        isOveride = true;
                    }
                    // Without an NRIC, a passport holder is checked by occupation and a work
                    // permit number by ValidateWp; with an NRIC only ValidateNRIC runs.
                    if (dr["NEW_IC"].ToString().Trim() == "")
                    {
                        // A passport holder with a blank occupation is not flagged by this check.
                        if (dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                            {
                                // The occupation must contain "DIRECTOR" or "SEAMAN" for a
                                // passport-only employee to pass.
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR") && !dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN"))
                                {
                                    ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                    isOveride = true;
                                }
                            }
                        }
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                        {
                            bool valid = eSubm.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                            if (!valid)
                            {
                                ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                                isOveride = true;
                            }
                        }
                    }
                    else
                    {
                        bool nric = eSubm.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                        if (!nric)
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                            isOveride = true;
                        }
                    }
                    if (dr["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        isOveride = true;
                    }
                    if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                        isOveride = true;
                    }
                    if (string.IsNullOrEmpty(dr["GENDER"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", dr["EMP_NO"].ToString(), "6");
                        isOveride = true;
                    }
                    if (string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Birthday must not be empty.", dr["EMP_NO"].ToString(), "7");
                        isOveride = true;
                    }
                }
                if (isOveride)
                {
                    return false;
                }
            }

            // Read only after all checks pass, so the dropdown value affects output alone.
            string batchIndi = ddlBatchIndi.SelectedValue;

            if (batchIndi == "J") batchIndi = "A";

            // Header record, type "0"; each SpaceFill call gets start and end columns that run on
            // from the previous field, and the last field ends at 9300, the common width of every
            // record.
            foreach (DataRow dr in dtHeader.Rows)
            {
                sb.Append(eSubm.SpaceFill(1, 1, "0"));
                sb.Append(eSubm.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                // Fixed value "13" in columns 7 to 8.
                sb.Append(eSubm.SpaceFill(7, 8, "13"));
                sb.Append(eSubm.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                sb.Append(eSubm.SpaceFill(222, 222, batchIndi));
                // The submission date is today's date, not a value from the header row.
                sb.Append(eSubm.SpaceFill(223, 230, eSubm.GetDateTimeString(DateTime.Now.ToShortDateString())));
                // A DBNull ERIS_DATE gives an empty string and stays blank; a date in year 1900 or
                // earlier is also left blank instead of being formatted.
                if (dr["ERIS_DATE"].ToString().Trim() != string.Empty)
                {
                    if (Convert.ToDateTime(dr["ERIS_DATE"]).Year > 1900)
                    {
                        sb.Append(eSubm.SpaceFill(231, 238, eSubm.GetDateTimeString(dr["ERIS_DATE"].ToString())));
                    }
                    else
                    {
                        sb.Append(eSubm.SpaceFill(231, 238, ""));
                    }
                }
                else
                {
                    sb.Append(eSubm.SpaceFill(231, 238, ""));
                }
                sb.Append(eSubm.SpaceFill(239, 268, "A8B"));
                sb.Append(eSubm.SpaceFill(269, 278, ""));
                sb.Append(eSubm.SpaceFill(279, 9300, ""));
                // In EINCOMETAXAPI format the four characters backslash, r, backslash, n are
                // appended instead of a real carriage return and line feed; the same choice ends
                // every record below.
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append("\\r\\n"); else sb.Append("\r\n");
            } 
            if (dt != null && dt.Rows.Count > 0)
            {
                // The item and ERIS fields are zeroed once, before the loop, so whatever the
                // section calls add to them builds up across all employees and feeds the trailer.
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

                foreach (DataRow dr in dt.Rows)
                {
                    DataRow dRow = null;
                    // 107 is the first column after the date of birth field (99 to 106); the
                    // section calls move these cursors by ref so each continues where the previous
                    // one stopped.
                    int sec_d_index = 107;
                    int sub_sec_d_index = 107;
                    // The four per-employee sums are reset for each employee and written at the
                    // end of that employee's detail record.
                    sum1 = 0;
                    sum2 = 0;
                    sum3 = 0;
                    sum4 = 0;
                    sb.Append(eSubm.SpaceFill(1, 1, "1"));
                    // The NRIC is used when present, otherwise the work permit number; a passport
                    // number is never written to the ID field here.
                    string idNo = dr["NEW_IC"].ToString().Trim() != "" ? dr["NEW_IC"].ToString().Trim() : dr["EMP_PASS_AC_NO"].ToString().Trim();
                    // ID type comes from GetIDType for an NRIC and is fixed at "4" when the work
                    // permit number is used.
                    sb.Append(eSubm.SpaceFill(2, 2, dr["NEW_IC"].ToString().Trim() != "" ? eSubm.GetIDType(idNo) : "4"));
                    sb.Append(eSubm.SpaceFill(3, 14, idNo));
                    sb.Append(eSubm.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                    sb.Append(eSubm.SpaceFill(95, 97, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    sb.Append(eSubm.SpaceFill(98, 98, dr["GENDER"].ToString().Trim()));
                    sb.Append(eSubm.SpaceFill(99, 106, eSubm.GetDateTimeString(dr["DOB"].ToString())));

                    // Every section receives the first header row's COMPANY_TYPE, so only one
                    // employer header is assumed per detail record.
                    SectionA(eSubm, dr, dRow, sb, isOveride, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref sec_d_index, ref sub_sec_d_index);


                    SectionB(eSubm, dr, dRow, sb, isOveride, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref sec_d_index, ref sub_sec_d_index);

                    SectionC(eSubm, dr, dRow, sb, isOveride, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref sec_d_index, ref sub_sec_d_index);

                    SectionD(eSubm, dr, dRow, sb, isOveride, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref sec_d_index, ref sub_sec_d_index);

                    // isOveride is always false at this point, because any failed check returned
                    // earlier.
                    sb.Append(eSubm.ZeroFill(9072, 9082, sum1.ToString(), 2, true, isOveride));
                    sb.Append(eSubm.ZeroFill(9083, 9093, sum2.ToString(), 2, true, isOveride));
                    sb.Append(eSubm.ZeroFill(9094, 9104, sum3.ToString(), 2, true, isOveride));
                    sb.Append(eSubm.ZeroFill(9105, 9115, sum4.ToString(), 2, true, isOveride));
                    sb.Append(eSubm.SpaceFill(9116, 9250, ""));

                    sb.Append(eSubm.SpaceFill(9251, 9300, ""));

                    if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append("\\r\\n"); else sb.Append("\r\n");

                    // dtIrasDataEmpNo must be supplied whenever sFormat is EINCOMETAXAPI, as
                    // NewRow is called on it here.
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        DataRow row = dtIrasDataEmpNo.NewRow();
                        row["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                        // For work permit holders NEW_IC is blank, so ID is empty in this row.
                        row["ID"] = dr["NEW_IC"].ToString().Trim();
                        row["DOCUMENTID"] = "A8B";
                        // ACTIVE is "T" when the concatenated query strings are non-empty,
                        // otherwise "F".
                        if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                            row["ACTIVE"] = "T";
                        else
                            row["ACTIVE"] = "F";
                        dtIrasDataEmpNo.Rows.Add(row);
                    }
                }

                // Each total adds one of four parallel item groups; for example item18 = 100,
                // item35 = 50, item52 = 0 and ERISitem21 = 25 give total1 = 175.
                total1 = item18 + item35 + item52 + ERISitem21;
                total2 = item19 + item36 + item53 + ERISitem22;
                total3 = item20 + item37 + item54 + ERISitem23;
                total4 = item21 + item38 + item55 + ERISitem24;

                // Trailer record, type "2": employee count in columns 2 to 7, then 14-character
                // money fields from column 8 to 371, then blanks to column 9300.
                sb.Append(eSubm.SpaceFill(1, 1, "2"));
                sb.Append(eSubm.ZeroFill(2, 7, dt.Rows.Count.ToString(), true));
                sb.Append(eSubm.ZeroFill(8, 21, item18.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(22, 35, item19.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(36, 49, item20.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(50, 63, item21.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(64, 77, item33.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(78, 91, item34.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(92, 105, item35.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(106, 119, item36.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(120, 133, item37.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(134, 147, item38.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(148, 161, item50.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(162, 175, item51.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(176, 189, item52.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(190, 203, item53.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(204, 217, item54.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(218, 231, item55.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(232, 245, ERISitem19.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(246, 259, ERISitem20.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(260, 273, ERISitem21.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(274, 287, ERISitem22.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(288, 301, ERISitem23.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(302, 315, ERISitem24.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(316, 329, total1.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(330, 343, total2.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(344, 357, total3.ToString(), 2, true, isOveride));
                sb.Append(eSubm.ZeroFill(358, 371, total4.ToString(), 2, true, isOveride));

                sb.Append(eSubm.SpaceFill(372, 9300, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI") sb.Append("\\r\\n"); else sb.Append("\r\n");

                // The employee count is kept in session as a string under "total_8b".
                Session["total_8b"] = dt.Rows.Count.ToString();
            }
            if (dt != null && dt.Rows.Count > 0)
            {
                // Only a run with at least one employee adds its text and file name; both lists
                // gain one entry together, keeping their positions aligned.
                sbList.Add(sb);
                fileNameLsit.Add(txtAppendix8B.Text);

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // dtIrasData must also be supplied in EINCOMETAXAPI format; its row carries
                    // the full text under NAME "B" with the employee count.
                    DataRow row = dtIrasData.NewRow();
                    row["DATA"] = sb.ToString();
                    row["NAME"] = "B";
                    row["TOTAL"] = dt.Rows.Count;
                    dtIrasData.Rows.Add(row);
                }
            }
            else
            {
                // With no employees the header record already written is discarded, yet the method
                // still returns true.
                sb.Clear();
            }
            return true;
        }
    }
}
