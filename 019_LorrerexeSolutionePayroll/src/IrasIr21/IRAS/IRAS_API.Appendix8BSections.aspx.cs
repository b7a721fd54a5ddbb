/*
 * Builds the fixed-width Appendix 8B submission text. It loads the employer header and the
 * employee rows through the report adapter and validates both. Every problem is logged through
 * ErrorLog before the build is refused. Otherwise it writes one header record, one detail record
 * per employee and one trailer record into a single StringBuilder. The detail records are filled
 * by SectionA to SectionD, which share a column cursor passed by ref and the running amount fields
 * (sum1–sum4, item18 onward) that the trailer totals. Positions inside the repeated share slots
 * come from the Size, SizeB, sizeTotal and sizeTotalB width arrays through the getstart/getend
 * helper pairs.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution;
using System.Text;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using System.Data.SqlClient;
using RestSharp;
using ePayrollLayer;
using Lorrerex.eSolution.ePayroll.DDL;
using Lorrerex.eSolution.ePayroll.IrasIr21.HTML;
using Lorrerex.eSolution.InterfaceReport;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Returns false when validation logs any error or when GetAppendix8B fails, and throws
        /// when the header cannot be loaded. It returns true otherwise, including when there are no
        /// employee rows; in that case nothing is queued. In the EINCOMETAXAPI format both
        /// DataTable arguments must be supplied. With the null defaults, the NewRow calls below
        /// would throw.
        /// </summary>
        private bool GetAppendix8BE2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The CommonClass filters are set before any adapter call below receives item.
            item.sEmployeeList = Api_A8B_All;
            item.sEmp2 = Api_A8B_All;
            item.sEmpAll_SP = Api_A8B;
            // A fresh DataSet replaces whatever an earlier report left on DbConn. The tables read
            // by name below (dt_Main, dt_AESOP, dt_BEESOP) must be filled into it by the adapter
            // calls that follow.
            DbConn.dbDataSet = new DataSet();
            IRAS_eSubmission eSubmissionAdapter = new IRAS_eSubmission();
            IRAS_REPORT ReportAdapter = new IRAS_REPORT();
            DataTable dt_IRAS = new DataTable();
            DataTable dtHeader = new DataTable();
            DataTable tHeaderC = new DataTable();
            // Overlap is never reassigned in this method. The section writers therefore always
            // receive false as IsNegative, and so do the ZeroFill calls here that pass it.
            bool Overlap = false;
            // Had_Error lets every check run and log its message before the method gives up, so
            // the user sees all problems in one pass.
            bool Had_Error = false;

            // A header load failure closes the connection and throws with the adapter's message,
            // unlike the data load below, which only returns false.
            bResult = ReportAdapter.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);
            if (!bResult)
            {
                base.CloseDB();
                throw new Exception(ReportAdapter.ErrMsg);
            }
            StringBuilder sbErrorList = new StringBuilder();
            foreach (DataRow dr in dtHeader.Rows)
            {
                // Each header check logs and sets Had_Error but keeps going, so one bad row can
                // produce several log entries.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    Had_Error = true;
                }

                // Only the upper bound is checked here: with the clock in year Y, YEAR = Y+1
                // passes and Y+2 is rejected. A non-numeric YEAR makes Convert.ToInt16 throw.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    Had_Error = true;
                }

                // Accepted trimmed values are exactly 7, 8, A, I, G and U. A blank value is also
                // caught by the trailing test.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A"
                    && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U" || dr["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    Had_Error = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    Had_Error = true;
                }

                // Because || short-circuits, Substring(0, 1) runs only when the trimmed value is
                // non-blank. The untrimmed string then has at least one character, so the
                // leading-space test cannot fail on an empty string.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || (dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " "))
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    Had_Error = true;
                }

                if (dr["COMPANYNAME"].ToString().Trim() == "" || (dr["COMPANYNAME"].ToString().Substring(0, 1) == " "))
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    Had_Error = true;
                }

                if (dr["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    Had_Error = true;
                }

                if (dr["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    Had_Error = true;
                }
            }
            // Header errors stop the run before any employee data is loaded.
            if (Had_Error)
            {
                return false;
            }

            // GetAppendix8B is expected to place dt_Main and the share tables into
            // DbConn.dbDataSet. Its failure closes the connection and returns false without
            // logging anything here.
            bResult = ReportAdapter.GetAppendix8B(ref DbConn, false, item);
            if (!bResult)
            {
                base.CloseDB();
                return false;
            }

            // dt_Main supplies one row per employee. Each row becomes one detail record, and the
            // row count becomes the trailer count.
            DataTable dt_IR8A = DbConn.dbDataSet.Tables["dt_Main"];
            if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
            {
                foreach (DataRow dr in dt_IR8A.Rows)
                {
                    // This row still goes through the checks below, so an employee with no IDs at
                    // all may collect further messages.
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                        Had_Error = true;
                    }
                    if (dr["NEW_IC"].ToString().Trim() == "")
                    {
                        // When there is no NRIC, a passport number is accepted only when
                        // occupation is empty or contains "DIRECTOR" or "SEAMAN".
                        if (dr["PASSPORT_NO"].ToString().Trim() != "" && dr["OCCUPATION"].ToString().Trim() != String.Empty && !dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                        {
                            ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                            Had_Error = true;
                        }
                        // The work permit format is checked only when a number is present. A row
                        // with neither ID has already been logged above.
                        if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "" && !eSubmissionAdapter.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            Had_Error = true;
                        }
                    }
                    else
                    {
                        // When NEW_IC is present, only the NRIC format is validated; passport and
                        // work permit fields are not consulted.
                        if (!eSubmissionAdapter.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                            Had_Error = true;
                        }
                    }

                    if (dr["EMP_NAME"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        Had_Error = true;
                    }

                    if (dr["IRAS_NAL_CODE"].ToString().Trim() == "")
                    {
                        ErrorLog(ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(), "");
                        Had_Error = true;
                    }

                    if (string.IsNullOrEmpty(dr["GENDER"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", dr["EMP_NO"].ToString(), "6");
                        Had_Error = true;
                    }

                    if (string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Birthday must not be empty.", dr["EMP_NO"].ToString(), "7");
                        Had_Error = true;
                    }
                }

                // Every employee row is checked before this return, so all employee errors are
                // logged together.
                if (Had_Error)
                {
                    return false;
                }
            }

            // Header record of type "0". Each SpaceFill call covers an inclusive start–end column
            // range that continues from the previous one. For example, REGISTRATIONNUMBER fills
            // columns 10–21, twelve positions.
            foreach (DataRow dr in dtHeader.Rows)
            {
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(1, 1, "0"));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(7, 8, "13"));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                // The batch indicator comes from the page's dropdown, not from the header data.
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(222, 222, ddlBatchIndi.SelectedValue));
                // Columns 223–230 take the current date as formatted by GetDateTimeString.
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(223, 230, eSubmissionAdapter.GetDateTimeString(DateTime.Now.ToShortDateString())));
                // ERIS_DATE is written only when present and its year is after 1900; a year of
                // 1900 or earlier leaves the eight columns blank. A non-empty value that cannot be
                // parsed makes Convert.ToDateTime throw.
                if (dr["ERIS_DATE"].ToString().Trim() != string.Empty)
                {
                    if (Convert.ToDateTime(dr["ERIS_DATE"]).Year > 1900)
                        sbErrorList.Append(eSubmissionAdapter.SpaceFill(231, 238, eSubmissionAdapter.GetDateTimeString(dr["ERIS_DATE"].ToString())));
                    else
                        sbErrorList.Append(eSubmissionAdapter.SpaceFill(231, 238, ""));

                }
                else
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(231, 238, ""));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(239, 268, "A8B"));
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(269, 278, ""));
                // The padding brings the header to column 9300, the same end column that the
                // detail and trailer records are padded to.
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(279, 9300, ""));

                // The EINCOMETAXAPI format gets the four literal characters backslash, r,
                // backslash, n instead of a real carriage return and line feed. Every other format
                // gets real line breaks. The same choice is repeated after each record.
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    sbErrorList.Append("\\r\\n");
                }
                else
                {
                    sbErrorList.Append("\r\n");
                }
            }

            if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
            {
                foreach (DataRow dR in dt_IR8A.Rows)
                {
                    // Passing null is harmless: each section writer assigns its own by-value
                    // itemrow parameter before using it.
                    DataRow itemrow = null;
                    // Column 107 is the first free column after the DOB field at 99–106. Both
                    // cursor values start equal, and the sections keep them equal between fields.
                    int iAdd = 107;
                    int iAdd2 = 107;
                    // sum1–sum4 are reset per employee for the record's own totals. The item
                    // fields are not reset here and accumulate across all employees for the
                    // trailer.
                    sum1 = 0;
                    sum2 = 0;
                    sum3 = 0;
                    sum4 = 0;

                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(1, 1, "1"));
                    // The ID type code is derived from NEW_IC alone, and columns 3–14 also take
                    // NEW_IC.
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(2, 2, eSubmissionAdapter.GetIDType(dR["NEW_IC"].ToString().Trim())));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(3, 14, dR["NEW_IC"].ToString().Trim()));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(15, 54, dR["EMP_NAME"].ToString().Trim()));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(55, 94, ""));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(95, 97, dR["IRAS_NAL_CODE"].ToString().Trim()));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(98, 98, dR["GENDER"].ToString().Trim()));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(99, 106, eSubmissionAdapter.GetDateTimeString(dR["DOB"].ToString())));


                    // The order matters. Each section starts at the columns the previous one left
                    // in iAdd/iAdd2, so reordering these calls shifts every later field.
                    this.SectionA(eSubmissionAdapter, dR, itemrow, sbErrorList, Overlap, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref iAdd, ref iAdd2);
                    this.SectionB(eSubmissionAdapter, dR, itemrow, sbErrorList, Overlap, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref iAdd, ref iAdd2);
                    this.SectionC(eSubmissionAdapter, dR, itemrow, sbErrorList, Overlap, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref iAdd, ref iAdd2);
                    this.SectionD(eSubmissionAdapter, dR, itemrow, sbErrorList, Overlap, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref iAdd, ref iAdd2);

                    // The per-employee totals sit at fixed columns 9072–9115, whatever columns the
                    // sections ended on.
                    sbErrorList.Append(eSubmissionAdapter.ZeroFill(9072, 9082, sum1.ToString(), 2, true, Overlap));
                    sbErrorList.Append(eSubmissionAdapter.ZeroFill(9083, 9093, sum2.ToString(), 2, true, Overlap));
                    sbErrorList.Append(eSubmissionAdapter.ZeroFill(9094, 9104, sum3.ToString(), 2, true, Overlap));
                    sbErrorList.Append(eSubmissionAdapter.ZeroFill(9105, 9115, sum4.ToString(), 2, true, Overlap));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(9116, 9250, ""));
                    sbErrorList.Append(eSubmissionAdapter.SpaceFill(9251, 9300, ""));

                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        sbErrorList.Append("\\r\\n");
                    }
                    else
                    {
                        sbErrorList.Append("\r\n");
                    }

                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        // One tracking row per employee is added in the API format, tagged with
                        // document id A8B.
                        DataRow drIrasDataEmpNo = dtIrasDataEmpNo.NewRow();
                        drIrasDataEmpNo["EMPCODE"] = dR["EMP_NO"].ToString().Trim();
                        drIrasDataEmpNo["ID"] = dR["NEW_IC"].ToString().Trim();
                        drIrasDataEmpNo["DOCUMENTID"] = "A8B";
                        // ACTIVE is "T" when the session query and the user query together form a
                        // non-empty string, otherwise "F".
                        if ((EPayrollSession.XQuery + Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal.UserQuery()) != string.Empty)
                            drIrasDataEmpNo["ACTIVE"] = "T";
                        else
                            drIrasDataEmpNo["ACTIVE"] = "F";
                        dtIrasDataEmpNo.Rows.Add(drIrasDataEmpNo);
                    }
                }

                // Trailer totals combine the per-section accumulators: item18–21 from SectionA,
                // item35–38 from SectionB and the remaining terms added to the same formula.
                total1 = item18 + item35 + item52 + ERISitem21;
                total2 = item19 + item36 + item53 + ERISitem22;
                total3 = item20 + item37 + item54 + ERISitem23;
                total4 = item21 + item38 + item55 + ERISitem24;
                // Trailer record of type "2". The employee count goes in columns 2–7, followed by
                // fourteen-column amount fields from column 8 to 371.
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(1, 1, "2"));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(2, 7, dt_IR8A.Rows.Count.ToString(), true));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(8, 21, item18.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(22, 35, item19.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(36, 49, item20.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(50, 63, item21.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(64, 77, item33.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(78, 91, item34.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(92, 105, item35.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(106, 119, item36.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(120, 133, item37.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(134, 147, item38.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(148, 161, item50.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(162, 175, item51.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(176, 189, item52.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(190, 203, item53.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(204, 217, item54.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(218, 231, item55.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(232, 245, ERISitem19.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(246, 259, ERISitem20.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(260, 273, ERISitem21.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(274, 287, ERISitem22.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(288, 301, ERISitem23.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(302, 315, ERISitem24.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(316, 329, total1.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(330, 343, total2.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(344, 357, total3.ToString(), 2, true, Overlap));
                sbErrorList.Append(eSubmissionAdapter.ZeroFill(358, 371, total4.ToString(), 2, true, Overlap));
                // The trailer is padded to column 9300 like the header and detail records.
                sbErrorList.Append(eSubmissionAdapter.SpaceFill(372, 9300, ""));

                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    sbErrorList.Append("\\r\\n");
                }
                else
                {
                    sbErrorList.Append("\r\n");
                }

                // The session keeps the employee count of this run.
                Page.Session["total_8b"] = dt_IR8A.Rows.Count.ToString();
                if (dt_IR8A != null && dt_IR8A.Rows.Count > 0)
                {
                    // sbList and fileNameLsit are appended in the same step, so the text and its
                    // file name share an index.
                    sbList.Add(sbErrorList);
                    fileNameLsit.Add(txtAppendix8B.Text);

                    if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    {
                        // In the API format the whole text is also stored as one row, tagged "B",
                        // with the employee count as its total.
                        DataRow drIrasData = dtIrasData.NewRow();

                        drIrasData["DATA"] = sbErrorList.ToString();
                        drIrasData["NAME"] = "B";
                        drIrasData["TOTAL"] = dt_IR8A.Rows.Count;
                        dtIrasData.Rows.Add(drIrasData);
                    }
                }
                else
                {
                    sbErrorList.Clear();
                }

                return true;
            }

            // With no employee rows, the header text already built is dropped: the method returns
            // true with nothing queued and no session count set.
            return true;
        }

        /// <summary>
        /// Writes the 15 share slots and four totals of section A for one employee, starting at the
        /// cursor s/e and leaving it just past the last total. Slot totals are split by share type
        /// and grant date. They are added to the employee sums (sum1–sum4) and to the trailer
        /// fields item18–item21.
        /// </summary>
        protected void SectionA(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            DataTable dtAESOP = DbConn.dbDataSet.Tables["dt_AESOP"];
            // Copy followed by Clear keeps dt_AESOP's schema in an empty table, which then
            // receives only this employee's rows.
            DataTable dtAESOPTemp = dtAESOP.Copy();
            // Single quotes in EMP_NO are doubled so the filter expression stays valid. Rows come
            // back ordered by GRPID, which fixes their slot order.
            DataRow[] RecList = dtAESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtAESOPTemp.Clear();
            foreach (DataRow r in RecList)
            {
                dtAESOPTemp.ImportRow(r);
            }

            decimal totalGN = 0;
            decimal totalGSOG = 0;
            decimal totalGGN = 0;
            decimal totalGGSOG = 0;
            // Exactly 15 slots are always written, keeping the record layout fixed; rows beyond
            // the fifteenth are not written.
            for (int i = 0; i < 15; i++)
            {
                if (dtAESOPTemp.Rows.Count > i)
                    itemrow = dtAESOPTemp.Rows[i];
                else
                {
                    // A missing slot gets a row cloned from the same schema, with empty text, null
                    // dates and zero amounts. It writes as blanks and zeros and adds nothing to
                    // the totals.
                    DataTable dtADD = dtAESOPTemp.Clone();

                    dtADD.Rows.Add();
                    itemrow = dtADD.Rows[0];

                    dtADD.Rows[0]["RCB_NO_DESC"] = "";
                    dtADD.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtADD.Rows[0]["SHARE_TYPE"] = "";
                    dtADD.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtADD.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtADD.Rows[0]["PRICE_SO"] = 0;
                    dtADD.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtADD.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtADD.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtADD.Rows[0]["GROSS_NQTE"] = 0;
                    dtADD.Rows[0]["GROSS_SOG"] = 0;
                }
                // At each slot start e equals s, so this writes from column s to s before the
                // slot's fields, which begin at offset Size[0].
                sb.Append(adt.SpaceFill(s, e, ""));
                // The reference, company and share-type text appear only when shares were
                // acquired; a zero quantity blanks them.
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 1), getend(e, 1), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 2), getend(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 3), getend(e, 3), ""));

                // A DBNull date becomes an empty string through ToString, so padding slots get
                // blank date columns.
                if (String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));

                if (String.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // GROSS_NQTE goes through CommonAdapter.Truncate with 2 before it is written and
                // added to a total. The written value and the summed value are therefore the same.
                decimal gradeN = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));

                sb.Append(adt.ZeroFill(getstart(s, 6), getend(e, 6), itemrow["PRICE_SO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 7), getend(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 8), getend(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true));
                sb.Append(adt.ZeroFill(getstart(s, 9), getend(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 10), getend(e, 10), gradeN.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstart(s, 11), getend(e, 11), Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2)).ToString(), 2, true, true, IsNegative));

                // Moves the cursor past the slot, whose width is Size[0] through Size[11] added
                // together. For instance, a slot starting at 107 with widths summing to 200 ends
                // at 306, and the next slot begins at 307.
                s = getend(e, 11) + 1;
                e = s;
                // Only ESOP rows granted before 2003-01-01 go to totalGN/totalGSOG; every other
                // row goes to totalGGN/totalGGSOG. Convert.ToDateTime needs a DATE_SOG value on
                // ESOP rows, since a DBNull there throws. Padding rows have an empty SHARE_TYPE
                // and never reach it.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        totalGN += gradeN;
                        totalGSOG += Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                    }
                    else
                    {
                        totalGGN += gradeN;
                        totalGGSOG += Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                    }
                }
                else
                {
                    totalGGN += gradeN;
                    totalGGSOG += Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_SOG"]), 2));
                }
            }

            // The four totals follow the last slot in the order GGN, GN, GGSOG, GSOG, with widths
            // taken from sizeTotal[0..3].
            sb.Append(adt.ZeroFill(s, getendTotal(e, 0), totalGGN.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 1), getendTotal(e, 1), totalGN.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 2), getendTotal(e, 2), totalGGSOG.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotal(s, 3), getendTotal(e, 3), totalGSOG.ToString(), 2, true, IsNegative));

            // Each total feeds both the employee's own sum and the matching trailer field.
            item18 = item18 + totalGGN;
            sum1 = sum1 + totalGGN;
            item19 = item19 + totalGN;
            sum2 = sum2 + totalGN;
            item20 = item20 + totalGGSOG;
            sum3 = sum3 + totalGGSOG;
            item21 = item21 + totalGSOG;
            sum4 = sum4 + totalGSOG;

            // Leaves the cursor on the first column after the totals, where the next section
            // begins.
            s = getendTotal(e, 3) + 1;
            e = s;
        }

        /// <summary>
        /// Adds the first Rcount widths of sizeTotal to sValue. For example, Rcount 2 gives sValue
        /// + sizeTotal[0] + sizeTotal[1]; Rcount must stay below the array length.
        /// </summary>
        private int getstartTotal(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue = sValue + sizeTotal[i];
            }
            return sValue;
        }

        /// <summary>
        /// Last column of total field Rcount: its start plus its own width minus one.
        /// </summary>
        protected int getendTotal(int sValue, int Rcount)
        {
            return getstartTotal(sValue, Rcount) + sizeTotal[Rcount] - 1;
        }

        /// <summary>
        /// Same offset sum as getstartTotal, but over the slot field widths in Size.
        /// </summary>
        private int getstart(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue = sValue + Size[i];
            }
            return sValue;
        }

        /// <summary>
        /// Inclusive end column of slot field Rcount, derived from getstart and Size.
        /// </summary>
        private int getend(int sValue, int Rcount)
        {
            return getstart(sValue, Rcount) + Size[Rcount] - 1;
        }

        /// <summary>
        /// Writes section B for one employee: 15 share slots from dt_BEESOP, then six totals,
        /// moving the cursor s/e forward the same way as SectionA. Each slot has one more amount
        /// than section A, the EESOP value. The totals feed sum1–sum4 and item33–item38.
        /// </summary>
        protected void SectionB(IRAS_eSubmission adt, DataRow mainrow, DataRow itemrow, StringBuilder sb, bool IsNegative, string companyname, ref int s, ref int e)
        {
            DataTable dt = new DataTable();
            DataTable dtBESOP = DbConn.dbDataSet.Tables["dt_BEESOP"];
            DataTable dtBESOPTemp = dtBESOP.Copy();
            // The quote escaping and GRPID ordering match SectionA, so slot order follows GRPID.
            DataRow[] RecList = dtBESOP.Select("EMP_NO = '" + mainrow["EMP_NO"].ToString().Replace("'", "''") + "'", "GRPID ASC");
            dtBESOPTemp.Clear();
            foreach (DataRow r in RecList)
            {
                dtBESOPTemp.ImportRow(r);
            }

            decimal totalGN = 0;
            decimal totalGSOG = 0;
            decimal totalGGN = 0;
            decimal totalGGSOG = 0;
            decimal totalEESOP = 0;
            decimal totalGGE = 0;
            // Exactly 15 slots are written, with rows beyond the fifteenth left out and missing
            // ones padded with blank/zero rows.
            for (int i = 0; i < 15; i++)
            {
                if (dtBESOPTemp.Rows.Count > i)
                    itemrow = dtBESOPTemp.Rows[i];
                else
                {
                    DataTable dtADD = dtBESOPTemp.Clone();

                    dtADD.Rows.Add();
                    itemrow = dtADD.Rows[0];

                    dtADD.Rows[0]["RCB_NO_DESC"] = "";
                    dtADD.Rows[0]["COMPY_NAME_DESC"] = "";
                    dtADD.Rows[0]["SHARE_TYPE"] = "";
                    dtADD.Rows[0]["DATE_SOG"] = DBNull.Value;
                    dtADD.Rows[0]["DATE_ESO"] = DBNull.Value;
                    dtADD.Rows[0]["PRICE_SO"] = 0;
                    dtADD.Rows[0]["MKT_VAL_SOG"] = 0;
                    dtADD.Rows[0]["MKT_VAL_ESO"] = 0;
                    dtADD.Rows[0]["NUM_SHARE_ACQ"] = 0;
                    dtADD.Rows[0]["EESOP"] = 0;
                    dtADD.Rows[0]["GROSS_NQTE"] = 0;
                    dtADD.Rows[0]["GROSS_SOG"] = 0;
                }
                // At each slot start e equals s, so this writes from column s to s before field 1,
                // which begins at offset SizeB[0].
                sb.Append(adt.SpaceFill(s, e, ""));
                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), itemrow["RCB_NO_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 1), getendB(e, 1), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), itemrow["COMPY_NAME_DESC"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 2), getendB(e, 2), ""));

                if (Convert.ToDecimal(itemrow["NUM_SHARE_ACQ"]) != 0)
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), itemrow["SHARE_TYPE"].ToString().Trim()));
                else
                    sb.Append(adt.SpaceFill(getstartB(s, 3), getendB(e, 3), ""));

                if (String.IsNullOrEmpty(itemrow["DATE_SOG"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 4), getend(e, 4), adt.GetDateTimeString(itemrow["DATE_SOG"].ToString())));


                if (String.IsNullOrEmpty(itemrow["DATE_ESO"].ToString()))
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), ""));
                else
                    sb.Append(adt.SpaceFill(getstart(s, 5), getend(e, 5), adt.GetDateTimeString(itemrow["DATE_ESO"].ToString())));

                // gradeSOG is the sum of the two truncated amounts. For example, EESOP 100.50 and
                // GROSS_NQTE 200.25 give gradeSOG 300.75.
                decimal gradeE = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["EESOP"]), 2));
                decimal gradeN = Convert.ToDecimal(CommonAdapter.Truncate(Convert.ToDouble(itemrow["GROSS_NQTE"]), 2));
                decimal gradeSOG = gradeE + gradeN;

                sb.Append(adt.ZeroFill(getstartB(s, 6), getendB(e, 6), itemrow["PRICE_SO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 7), getendB(e, 7), itemrow["MKT_VAL_SOG"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 8), getendB(e, 8), itemrow["MKT_VAL_ESO"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 9), getendB(e, 9), itemrow["NUM_SHARE_ACQ"].ToString(), 5, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 10), getendB(e, 10), gradeE.ToString(), 2, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 11), getendB(e, 11), gradeN.ToString(), 2, true, true, IsNegative));
                sb.Append(adt.ZeroFill(getstartB(s, 12), getendB(e, 12), gradeSOG.ToString(), 2, true, true, IsNegative));

                // The slot width here is SizeB[0] through SizeB[12] added together, so the next
                // slot starts right after field 12.
                s = getendB(e, 12) + 1;
                e = s;
                // Pre-2003 ESOP grants go to totalGGE/totalGGSOG/totalGSOG and all other rows to
                // totalGGN/totalGN/totalEESOP. The same DATE_SOG requirement as in SectionA
                // applies.
                if (itemrow["SHARE_TYPE"].ToString().Trim() == "ESOP")
                {
                    if (Convert.ToDateTime(itemrow["DATE_SOG"]) < Convert.ToDateTime("2003-01-01"))
                    {
                        totalGGE += gradeE;
                        totalGGSOG += gradeN;
                        totalGSOG += gradeSOG;
                    }
                    else
                    {
                        totalGGN += gradeE;
                        totalGN += gradeN;
                        totalEESOP += gradeSOG;
                    }
                }
                else
                {
                    totalGGN += gradeE;
                    totalGN += gradeN;
                    totalEESOP += gradeSOG;
                }
            }

            // The six totals are written in the order GGN, GGE, GN, GGSOG, EESOP, GSOG, with
            // widths from sizeTotalB[0..5].
            sb.Append(adt.ZeroFill(s, getendTotalB(e, 0), totalGGN.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 1), getendTotalB(e, 1), totalGGE.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 2), getendTotalB(e, 2), totalGN.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 3), getendTotalB(e, 3), totalGGSOG.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 4), getendTotalB(e, 4), totalEESOP.ToString(), 2, true, IsNegative));
            sb.Append(adt.ZeroFill(getstartTotalB(s, 5), getendTotalB(e, 5), totalGSOG.ToString(), 2, true, IsNegative));



            // All six totals go to item33–item38, but only totalGN, totalGGSOG, totalEESOP and
            // totalGSOG are added to the employee sums.
            item33 = item33 + totalGGN;
            item34 = item34 + totalGGE;
            item35 = item35 + totalGN;
            sum1 = sum1 + totalGN;
            item36 = item36 + totalGGSOG;
            sum2 = sum2 + totalGGSOG;
            item37 = item37 + totalEESOP;
            sum3 = sum3 + totalEESOP;
            item38 = item38 + totalGSOG;
            sum4 = sum4 + totalGSOG;

            // Leaves the cursor on the first column after the sixth total, where SectionC begins.
            s = getendTotalB(e, 5) + 1;
            e = s;
        }

        /// <summary>
        /// Adds the first Rcount widths of sizeTotalB to sValue, for the six section B total
        /// fields.
        /// </summary>
        private int getstartTotalB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue = sValue + sizeTotalB[i];
            }
            return sValue;
        }

        /// <summary>
        /// Inclusive end column of section B total field Rcount.
        /// </summary>
        private int getendTotalB(int sValue, int Rcount)
        {
            return getstartTotalB(sValue, Rcount) + sizeTotalB[Rcount] - 1;
        }

        /// <summary>
        /// Adds the first Rcount widths of SizeB to sValue to give the start column of slot field
        /// Rcount.
        /// </summary>
        private int getstartB(int sValue, int Rcount)
        {
            for (int i = 0; i < Rcount; i++)
            {
                sValue = sValue + SizeB[i];
            }
            return sValue;
        }

        /// <summary>
        /// Inclusive end column of section B slot field Rcount: its start plus SizeB[Rcount] minus
        /// one.
        /// </summary>
        private int getendB(int sValue, int Rcount)
        {
            return getstartB(sValue, Rcount) + SizeB[Rcount] - 1;
        }
    }
}
