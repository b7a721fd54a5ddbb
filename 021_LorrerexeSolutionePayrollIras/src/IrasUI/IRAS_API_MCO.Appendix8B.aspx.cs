/*
 * Builds the Appendix 8B fixed-width submission text for the selected employees. It loads a header
 * table and validates every header row, then every employee row, logging each problem through
 * ErrorLog and returning false if any were found. When validation passes, it writes one header
 * record (type 0), one detail record per employee (type 1) whose middle columns come from SectionA
 * through SectionD, and one trailer record (type 2) of totals, each padded to column 9300. The
 * section methods and this method share page-level fields: the per-employee sums sum1–sum4, and
 * the run-wide item, ERISitem and total counters that the trailer writes out. The finished
 * StringBuilder goes into sbList with its file name; in EINCOMETAXAPI mode, rows are also added to
 * the caller's dtIrasData and dtIrasDataEmpNo tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API_MCO : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        //<Functions>
        bool GetAppendix8BE2015(Lorrerex.eSolution.ePayroll.Adapters.CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The employee selection reaches the adapter through item: both list fields take
            // Api_A8B_All, while the stored-procedure field takes Api_A8B.
            item.sEmployeeList = Api_A8B_All;
            item.sEmp2 = Api_A8B_All;
            item.sEmpAll_SP = Api_A8B;

            // A fresh DataSet is set up because GetAppendix8B's result is read back below from
            // DbConn.dbDataSet.Tables["dt_Main"], so that table comes from this run.
            DbConn.dbDataSet = new DataSet();

            Lorrerex.eSolution.ePayroll.Adapters.IRAS_eSubmission iras_eSubmission = new Adapters.IRAS_eSubmission();
            Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT irasReport = new Adapters.IRAS_REPORT();
            DataTable dtMain = new DataTable();
            DataTable dtHeader = new DataTable();
            DataTable dtIM = new DataTable();
            bool IsOverlength = false;
            bool Invalid = false;

            // A header query failure is fatal: the database is closed and the adapter's ErrMsg is
            // thrown. The later detail query, by contrast, only returns false.
            bResult = irasReport.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);
            if (bResult == false)
            {
                base.CloseDB();
                throw (new Exception(irasReport.ErrMsg));
            }

            StringBuilder sbHeader = new StringBuilder();

            // Header checks do not stop at the first failure. Each rule logs its own error with
            // the header field number and sets Invalid, so the user sees every problem in one
            // pass.
            foreach (DataRow dr in dtHeader.Rows)
            {
                if (dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    Invalid = true;
                }

                // Only an upper bound is checked. If the clock reads year N, a YEAR of N+1 passes
                // and N+2 is rejected. A non-numeric YEAR makes Convert.ToInt16 throw rather than
                // log.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    Invalid = true;
                }

                // Because && binds tighter than ||, this reads as "not one of 7, 8, A, I, G, U, or
                // blank". The comparisons are case-sensitive, so a lower-case a is rejected.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A" && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    Invalid = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    Invalid = true;
                }

                // The Trim test runs first and short-circuits, so Substring(0, 1) is only reached
                // on a non-empty value. It then rejects a leading space: " X" fails, "X" passes.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    Invalid = true;
                }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    Invalid = true;
                }

                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    Invalid = true;
                }

                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    Invalid = true;
                }
            }

            // Header errors return false before the employee query runs.
            if (Invalid)
            {
                return false;
            }

            //Details A
            bResult = irasReport.GetAppendix8B(ref DbConn, false, item);
            if (bResult == false)
            {
                base.CloseDB();
                return false;
            }
            dtMain = DbConn.dbDataSet.Tables["dt_Main"];

            // iCheck is never changed below, so every section and ZeroFill call receives false.
            bool iCheck = false;

            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // Only these two columns go through CheckValidChars. Its non-empty result is the
                // message logged, under the IR8A module with field "0".
                List<string> Columns = new List<string>() { "EMP_NAME", "OCCUPATION" };

                foreach (DataRow dr in dtMain.Rows)
                {
                    foreach (string col in Columns)
                    {
                        var result = CheckValidChars(col, dr[col].ToString());
                        if (!string.IsNullOrEmpty(result))
                        {
                            ErrorLog(ErrorModule.IR8A, result, dr["EMP_NO"].ToString(), "0");
                            Invalid = true;
                        }
                    }

                    // An employee needs an NRIC/FIN or a work permit number. The ID written later
                    // uses NEW_IC when present, otherwise EMP_PASS_AC_NO.
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                        Invalid = true;
                    }

                    // With no NEW_IC, the passport rule and the work permit format are checked
                    // independently. With NEW_IC present, only its format is checked and the
                    // passport and permit columns are not examined.
                    if (dr["NEW_IC"].ToString().Trim() == "")
                    {
                        if (dr["PASSPORT_NO"].ToString().Trim() != "")
                        {
                            if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                            {
                                // Contains is an exact, case-sensitive substring test, so the
                                // occupation must hold "DIRECTOR" or "SEAMAN" for a
                                // passport-only employee to pass.
                                if (!dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                                {
                                    ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                    Invalid = true;
                                }
                            }
                        }

                        // The permit number goes through ValidateWp only when present; a failure
                        // is logged against field 3.
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                        {
                            var valid = iras_eSubmission.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                            if (valid == false)
                            {
                                ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                                Invalid = true;
                            }
                        }
                    }
                    else
                    {
                        var valid = iras_eSubmission.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                        if (valid == false)
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                            Invalid = true;
                        }
                    }

                    if (dr["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        Invalid = true;
                    }

                    if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                        Invalid = true;
                    }

                    // Only emptiness is tested here. Any non-empty GENDER passes and is written
                    // trimmed into column 98.
                    if (String.IsNullOrEmpty(dr["GENDER"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", dr["EMP_NO"].ToString(), "6");
                        Invalid = true;
                    }

                    if (String.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Birthday must not be empty.", dr["EMP_NO"].ToString(), "7");
                        Invalid = true;
                    }
                }

                // All employee rows are checked before returning, so one run logs every invalid
                // employee rather than stopping at the first.
                if (Invalid)
                {
                    return false;
                }
            }

            string dtFirstBigger;

            // The batch indicator comes from ddlBatchIndi; a selection of J is written as A in
            // column 222.
            dtFirstBigger = ddlBatchIndi.SelectedValue;
            if (dtFirstBigger == "J") dtFirstBigger = "A";

            foreach (DataRow dr in dtHeader.Rows)
            {
                // Header record: SpaceFill(start, end, value) fills the inclusive 1-based column
                // range, so 10–21 holds a 12-character registration number and 22–51 a
                // 30-character name. Record type 0 sits in column 1, and the constant 13 in
                // columns 7–8.
                sbHeader.Append(iras_eSubmission.SpaceFill(1, 1, "0"));
                sbHeader.Append(iras_eSubmission.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim())); //Source
                sbHeader.Append(iras_eSubmission.SpaceFill(3, 6, dr["YEAR"].ToString().Trim())); //Tax Year
                sbHeader.Append(iras_eSubmission.SpaceFill(7, 8, "13"));
                sbHeader.Append(iras_eSubmission.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                sbHeader.Append(iras_eSubmission.SpaceFill(222, 222, dtFirstBigger));
                // Columns 223–230 carry today's date, formatted by GetDateTimeString.
                sbHeader.Append(iras_eSubmission.SpaceFill(223, 230, iras_eSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));

                // A blank ERIS_DATE, or one whose year is 1900 or earlier, leaves 231–238 empty.
                // For example, a year of 1900 gives an empty field and 1901 is formatted. A
                // non-date string makes Convert.ToDateTime throw.
                if (dr["ERIS_DATE"].ToString().Trim() != string.Empty)
                {
                    if (Convert.ToDateTime(dr["ERIS_DATE"]).Year > 1900)
                    {
                        sbHeader.Append(iras_eSubmission.SpaceFill(231, 238, iras_eSubmission.GetDateTimeString(dr["ERIS_DATE"].ToString())));
                    }
                    else
                    {
                        sbHeader.Append(iras_eSubmission.SpaceFill(231, 238, ""));
                    }
                }
                else
                {
                    sbHeader.Append(iras_eSubmission.SpaceFill(231, 238, ""));
                }

                sbHeader.Append(iras_eSubmission.SpaceFill(239, 268, "A8B"));
                sbHeader.Append(iras_eSubmission.SpaceFill(269, 278, ""));
                // Columns 279–9300 are padding, so the header record spans the same 9300 columns
                // as the detail and trailer records.
                sbHeader.Append(iras_eSubmission.SpaceFill(279, 9300, ""));

                // In EINCOMETAXAPI mode, the record ends with the four characters backslash, r,
                // backslash, n instead of a real CR LF. Every record in this method follows the
                // same rule.
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sbHeader.Append("\\r\\n");
                else sbHeader.Append("\r\n");
            }

            // With no employee rows, nothing is added to sbList and the method still returns true,
            // so the header built above is dropped.
            if (dtMain != null && dtMain.Rows.Count > 0)
            {
                // The run-wide counters are cleared once, before the employee loop, so they
                // accumulate over all employees for the trailer. sum1–sum4 are cleared again for
                // each employee inside the loop.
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

                //Section A,B,C,D
                foreach (DataRow dr in dtMain.Rows)
                {
                    DataRow drCP159 = null;

                    // Detail columns 1–106 are written here, so the section writers start at
                    // column 107. Both counters are passed by ref, so whatever position a section
                    // leaves is what the next section receives.
                    int insLineCount = 107, iterableinsLineCount = 107;
                    sum1 = 0;
                    sum2 = 0;
                    sum3 = 0;
                    sum4 = 0;

                    sbHeader.Append(iras_eSubmission.SpaceFill(1, 1, "1"));
                    // For example, a blank NEW_IC with EMP_PASS_AC_NO set takes idNo from the
                    // permit and writes ID type 4. Otherwise GetIDType derives the type from the
                    // NRIC/FIN.
                    string idNo = dr["NEW_IC"].ToString().Trim() != "" ? dr["NEW_IC"].ToString().Trim() : dr["EMP_PASS_AC_NO"].ToString().Trim();
                    sbHeader.Append(iras_eSubmission.SpaceFill(2, 2, dr["NEW_IC"].ToString().Trim() != "" ? iras_eSubmission.GetIDType(idNo) : "4"));
                    sbHeader.Append(iras_eSubmission.SpaceFill(3, 14, idNo));
                    sbHeader.Append(iras_eSubmission.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));
                    sbHeader.Append(iras_eSubmission.SpaceFill(95, 97, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    sbHeader.Append(iras_eSubmission.SpaceFill(98, 98, dr["GENDER"].ToString().Trim()));
                    sbHeader.Append(iras_eSubmission.SpaceFill(99, 106, iras_eSubmission.GetDateTimeString(dr["DOB"].ToString())));

                    // The sections run in order A, B, C, D because all four append to the same
                    // StringBuilder. Each reads COMPANY_TYPE from the first header row, so
                    // dtHeader must have a row here; drCP159 is passed as null.
                    SectionA(iras_eSubmission, dr, drCP159, sbHeader, iCheck, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref insLineCount, ref iterableinsLineCount);
                    SectionB(iras_eSubmission, dr, drCP159, sbHeader, iCheck, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref insLineCount, ref iterableinsLineCount);
                    SectionC(iras_eSubmission, dr, drCP159, sbHeader, iCheck, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref insLineCount, ref iterableinsLineCount);
                    SectionD(iras_eSubmission, dr, drCP159, sbHeader, iCheck, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref insLineCount, ref iterableinsLineCount);

                    // After the sections, sum1–sum4 hold this employee's four totals, written in
                    // 11-character fields at 9072–9115. Columns 9116–9300 are padding.
                    sbHeader.Append(iras_eSubmission.ZeroFill(9072, 9082, sum1.ToString(), 2, true,iCheck));
                    sbHeader.Append(iras_eSubmission.ZeroFill(9083, 9093, sum2.ToString(), 2, true, iCheck));
                    sbHeader.Append(iras_eSubmission.ZeroFill(9094, 9104, sum3.ToString(), 2, true, iCheck));
                    sbHeader.Append(iras_eSubmission.ZeroFill(9105, 9115, sum4.ToString(), 2, true, iCheck));
                    sbHeader.Append(iras_eSubmission.SpaceFill(9116, 9250, ""));
                    sbHeader.Append(iras_eSubmission.SpaceFill(9251, 9300, ""));


                    if (sFormat.ToUpper() == "EINCOMETAXAPI") sbHeader.Append("\\r\\n");
                    else sbHeader.Append("\r\n");

                    // API mode keeps a per-employee index row, so dtIrasDataEmpNo must be
                    // supplied, since NewRow on the null default would throw. ID holds NEW_IC even
                    // when it is blank and the permit number was used.
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        DataRow drCP159EmpNo = dtIrasDataEmpNo.NewRow();
                        drCP159EmpNo["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                        drCP159EmpNo["ID"] = dr["NEW_IC"].ToString().Trim();
                        drCP159EmpNo["DOCUMENTID"] = "A8B";
                        // ACTIVE is T when the concatenated session and user query strings are
                        // non-empty, and F otherwise.
                        if (Adapters.PayrollSession.XQuery + Adapters.EMSGlobal.UserQuery() != string.Empty) drCP159EmpNo["ACTIVE"] = "T";
                        else drCP159EmpNo["ACTIVE"] = "F";
                        dtIrasDataEmpNo.Rows.Add(drCP159EmpNo);
                    }
                }

                // Each trailer total adds one counter from each of four groups. For example, with
                // item18 = 100, item35 = 20, item52 = 0 and ERISitem21 = 5, total1 is 125.
                total1 = item18 + item35 + item52 + ERISitem21;
                total2 = item19 + item36 + item53 + ERISitem22;
                total3 = item20 + item37 + item54 + ERISitem23;
                total4 = item21 + item38 + item55 + ERISitem24;

                // Trailer record type 2: the employee count goes into the 6-character field 2–7,
                // followed by 14-character amount fields from column 8 to 371 and padding to 9300.
                sbHeader.Append(iras_eSubmission.SpaceFill(1, 1, "2"));
                sbHeader.Append(iras_eSubmission.ZeroFill(2, 7, dtMain.Rows.Count.ToString(), true));
                sbHeader.Append(iras_eSubmission.ZeroFill(8, 21, item18.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(22, 35, item19.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(36, 49, item20.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(50, 63, item21.ToString(), 2, true, iCheck));

                sbHeader.Append(iras_eSubmission.ZeroFill(64, 77, item33.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(78, 91, item34.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(92, 105, item35.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(106, 119, item36.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(120, 133, item37.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(134, 147, item38.ToString(), 2, true, iCheck));

                sbHeader.Append(iras_eSubmission.ZeroFill(148, 161, item50.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(162, 175, item51.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(176, 189, item52.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(190, 203, item53.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(204, 217, item54.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(218, 231, item55.ToString(), 2, true, iCheck));

                sbHeader.Append(iras_eSubmission.ZeroFill(232, 245, ERISitem19.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(246, 259, ERISitem20.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(260, 273, ERISitem21.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(274, 287, ERISitem22.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(288, 301, ERISitem23.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(302, 315, ERISitem24.ToString(), 2, true, iCheck));

                sbHeader.Append(iras_eSubmission.ZeroFill(316, 329, total1.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(330, 343, total2.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(344, 357, total3.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.ZeroFill(358, 371, total4.ToString(), 2, true, iCheck));
                sbHeader.Append(iras_eSubmission.SpaceFill(372, 9300, ""));
                if (sFormat.ToUpper() == "EINCOMETAXAPI") sbHeader.Append("\\r\\n");
                else sbHeader.Append("\r\n");

                // Session["total_8b"] keeps the employee count as text.
                Session["total_8b"] = dtMain.Rows.Count.ToString();

                // The file text and its name from txtAppendix8B are added at matching positions of
                // sbList and fileNameLsit, so the two lists stay aligned.
                if (dtMain != null && dtMain.Rows.Count > 0)
                {
                    sbList.Add(sbHeader);
                    fileNameLsit.Add(txtAppendix8B.Text);
                    // API mode also stores the whole text in dtIrasData as a row named B with the
                    // employee count, so dtIrasData must be supplied in that mode.
                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        DataRow drCP159 = dtIrasData.NewRow();
                        drCP159["DATA"] = sbHeader.ToString();
                        drCP159["NAME"] = "B";
                        drCP159["TOTAL"] = dtMain.Rows.Count;
                        dtIrasData.Rows.Add(drCP159);
                    }
                }
                else
                {
                    sbHeader.Clear();
                }
                return true;
            }
            else return true;
        }
        //</Functions>
    }
}
