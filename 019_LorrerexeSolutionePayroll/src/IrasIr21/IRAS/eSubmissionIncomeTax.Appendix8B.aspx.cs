/*
 * Builds the Appendix 8B e-submission text as fixed-width records: one header record per header
 * row, one detail record per employee and a trailer of totals, each padded out to column 9300 and
 * ended with CRLF. Header rows come from IRAS_REPORT.GeteSubmissionHeader, and employee rows come
 * from the dt_Main table in the shared DbConn data set. Validation runs before any text is
 * written, and each validation failure is logged through ErrorLog. SectionA to SectionD fill the
 * body of each detail record and pass the running column positions along by ref. Per-employee sums
 * and run totals are kept in page fields, and a finished builder is passed on through sbList with
 * its file name in fileNameLsit.
 */
#region Reference

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;

using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.Adapters;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;


#endregion

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Methods

        /// <summary>
        /// Returns false when any validation fails and true otherwise. A failed header fetch throws
        /// instead of returning.
        /// </summary>
        private bool GetAppendix8BE2015(CommonClass item, System.Data.DataTable dtIrasData = null, System.Data.DataTable dtIrasDataEmpNo = null)
        {
            IRAS_eSubmission adapter = new IRAS_eSubmission();
            IRAS_REPORT objC8A = new IRAS_REPORT();
            System.Data.DataTable dtMain = new System.Data.DataTable();
            System.Data.DataTable dtHeader = new System.Data.DataTable();
            System.Data.DataTable dtRec = new System.Data.DataTable();

            bool bCalculate = false;
            bool isError = false;
            // DbConn is passed by ref and stays open. On failure the connection is closed before
            // the adapter's ErrMsg is rethrown, so the caller gets an exception rather than false.
            bResult = objC8A.GeteSubmissionHeader(ref DbConn, false, item, ref dtHeader);

            if (!bResult)
            {
                CloseDB();
                throw new Exception(objC8A.ErrMsg);
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (System.Data.DataRow dr in dtHeader.Rows)
            {
                // Header checks log every problem they find before returning, so one run reports
                // all header faults at once. Employee rows are not checked if any header check
                // fails.
                if ((dr["COMPANY_TYPE"].ToString().Trim() != "6") && (dr["COMPANY_TYPE"].ToString().Trim() != "9"))
                {
                    ErrorLog(ErrorModule.IR8B, "Source must be: 6=Private Sector, 9=Other", "HEADER", "2");
                    isError = true;
                }

                // Only an upper bound is enforced. With the current year Y, a YEAR of Y+1 passes
                // and Y+2 is rejected.
                if (System.Convert.ToInt16(dr["YEAR"]) > (DateTime.Now.Year + 1))
                {
                    ErrorLog(ErrorModule.IR8B, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isError = true;
                }

                // A blank PAYER_ID is already rejected by the list of allowed codes, so the
                // trailing blank test adds no extra case.
                if (((dr["PAYER_ID"].ToString().Trim() != "7") && (dr["PAYER_ID"].ToString().Trim() != "8") && (dr["PAYER_ID"].ToString().Trim() != "A") && (dr["PAYER_ID"].ToString().Trim() != "I") && (dr["PAYER_ID"].ToString().Trim() != "G") && (dr["PAYER_ID"].ToString().Trim() != "U")) || (dr["PAYER_ID"].ToString().Trim() == ""))
                {
                    ErrorLog(ErrorModule.IR8B, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isError = true;
                }

                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isError = true;
                }

                // The blank test must come first. For an empty value the || short-circuits, and
                // Substring(0, 1) is never called on an empty string, where it would throw.
                if ((dr["AUTHORISED_PERSON"].ToString().Trim() == "") || (dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " "))
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isError = true;
                }

                if ((dr["COMPANYNAME"].ToString().Trim() == "") || (dr["COMPANYNAME"].ToString().Substring(0, 1) == " "))
                {
                    ErrorLog(ErrorModule.IR8B, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isError = true;
                }
            }

            if (isError)
                return false;

            // dt_Main is read from the connection's shared data set after the header call; this
            // method does not fill it itself. The result may be null, and that case is handled
            // below.
            dtMain = DbConn.dbDataSet.Tables["dt_Main"];

            #region "Validation"

            if ((dtMain != null) && (dtMain.Rows.Count > 0))
            {
                // Every employee row is checked and every fault is logged before returning, so one
                // run reports all row errors.
                foreach (System.Data.DataRow dr in dtMain.Rows)
                {
                    if ((dr["NEW_IC"].ToString().Trim() == "") && (dr["EMP_PASS_AC_NO"].ToString().Trim() == "") && (dr["PASSPORT_NO"].ToString().Trim() == ""))
                    {
                        ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                        isError = true;
                    }
                    // When NEW_IC is blank, the passport and work permit fields are checked
                    // instead. A non-blank NEW_IC goes only through ValidateNRIC.
                    if ((dr["NEW_IC"].ToString().Trim() == ""))
                    {
                        var isProceed = false;

                        // A passport is accepted only when OCCUPATION contains DIRECTOR or SEAMAN
                        // in any letter case. A passport row with a blank occupation skips this
                        // check entirely.
                        if ((dr["PASSPORT_NO"].ToString().Trim() != "") && (dr["OCCUPATION"].ToString().Trim() != String.Empty))
                        {
                            if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")) isProceed = true;
                            if (isProceed)
                            {
                                isProceed = false;
                                if (!dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")) isProceed = true;
                            }
                            if (isProceed)
                            {
                                ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                isError = true;
                            }
                        }
                        // The work permit number is checked only when it is present. Its format
                        // test is left to ValidateWp.
                        if ((dr["EMP_PASS_AC_NO"].ToString().Trim() != "") && (!adapter.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim())))
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            isError = true;
                        }
                    }
                    else if (!adapter.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        isError = true;
                    }
                    if ((dr["EMP_NAME"].ToString().Trim() == ""))
                    {
                        ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                        isError = true;
                    }
                    if ((dr["IRAS_NAL_CODE"].ToString().Trim() == ""))
                    {

                        ErrorLog(ErrorModule.IR8B, "Nationality cannot be blank (EMS-Detail Page)", dr["EMP_NO"].ToString(),"");
                        isError = true;
                    }
                    // DBNull converts to an empty string, so null columns are caught here. A value
                    // made only of spaces passes, since it is not trimmed.
                    if (string.IsNullOrEmpty(dr["GENDER"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Gender must be Male[M] or Female[F]", dr["EMP_NO"].ToString(), "6");
                        isError = true;
                    }
                    if (string.IsNullOrEmpty(dr["DOB"].ToString()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Birthday must not be empty.",dr["EMP_NO"].ToString(), "7");
                        isError = true;
                    }
                }
                if (isError)
                    return false;
            }

            #endregion

            // Header record type "0". The first two arguments of each SpaceFill call are
            // consecutive column ranges, from 1 up to the filler that ends at 9300.
            foreach (System.Data.DataRow dr in dtHeader.Rows)
            {
                sb.Append(adapter.SpaceFill(1, 1, "0"));
                sb.Append(adapter.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(7, 8, "13"));
                sb.Append(adapter.SpaceFill(9, 9, dr["PAYER_ID"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(10, 21, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(22, 51, dr["AUTHORISED_PERSON"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(52, 81, dr["DESIGNATION"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(82, 141, dr["COMPANYNAME"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(142, 161, dr["PHONENUMBER"].ToString().Trim()));
                sb.Append(adapter.SpaceFill(162, 221, dr["EMAIL_ADDR"].ToString().Trim()));
                // The batch indicator comes from the page's dropdown, not from the header row.
                sb.Append(adapter.SpaceFill(222, 222, this.ddlBatchIndi.SelectedValue));
                // The creation date is the server's current date, passed in as a short date
                // string.
                sb.Append(adapter.SpaceFill(223, 230, adapter.GetDateTimeString(DateTime.Now.ToShortDateString())));
                // ERIS_DATE is written only when it is non-blank and later than 1900; otherwise
                // the field is left blank. The empty test must come first so that
                // Convert.ToDateTime never sees an empty string.
                if (dr["ERIS_DATE"].ToString().Trim() != string.Empty && System.Convert.ToDateTime(dr["ERIS_DATE"]).Year > 1900)
                    sb.Append(adapter.SpaceFill(231, 238, adapter.GetDateTimeString(dr["ERIS_DATE"].ToString())));
                else
                    sb.Append(adapter.SpaceFill(231, 238, ""));
                sb.Append(adapter.SpaceFill(239, 268, "A8B"));
                sb.Append(adapter.SpaceFill(269, 278, ""));
                sb.Append(adapter.SpaceFill(279, 9300, ""));
                sb.Append("\r\n");
            }

            if ((dtMain != null) && (dtMain.Rows.Count > 0))
            {

                foreach (System.Data.DataRow dr in dtMain.Rows)
                {
                    // drRef stays null, and bCalculate stays false for every section and ZeroFill
                    // call in this method.
                    System.Data.DataRow drRef = null;
                    // Both positions start at 107, the first column after the fixed fields written
                    // below (DOB ends at 106). Each section receives them by ref and continues
                    // from where the previous one stopped, so the order SectionA to SectionD must
                    // be kept.
                    var len1 = 107; var len2 = 107;

                    // These are page fields, not locals. Clearing them here keeps one employee's
                    // values out of the next employee's columns 9072 to 9115.
                    sum1 = 0; sum2 = 0; sum3 = 0; sum4 = 0;

                    sb.Append(adapter.SpaceFill(1, 1, "1"));
                    // The ID type is derived from NEW_IC alone, even for rows that passed
                    // validation through a passport or work permit.
                    sb.Append(adapter.SpaceFill(2, 2, adapter.GetIDType(dr["NEW_IC"].ToString().Trim())));
                    sb.Append(adapter.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                    sb.Append(adapter.SpaceFill(15, 54, dr["EMP_NAME"].ToString().Trim()));
                    sb.Append(adapter.SpaceFill(55, 94, ""));
                    sb.Append(adapter.SpaceFill(95, 97, dr["IRAS_NAL_CODE"].ToString().Trim()));
                    sb.Append(adapter.SpaceFill(98, 98, dr["GENDER"].ToString().Trim()));
                    sb.Append(adapter.SpaceFill(99, 106, adapter.GetDateTimeString(dr["DOB"].ToString())));

                    // Every section gets the company type of the first header row, even when there
                    // are several header rows.
                    SectionA(adapter, dr, drRef, sb, bCalculate, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref len1, ref len2);
                    SectionB(adapter, dr, drRef, sb, bCalculate, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref len1, ref len2);
                    SectionC(adapter, dr, drRef, sb, bCalculate, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref len1, ref len2);
                    SectionD(adapter, dr, drRef, sb, bCalculate, dtHeader.Rows[0]["COMPANY_TYPE"].ToString(), ref len1, ref len2);

                    // The four per-employee sums are written as zero-filled numeric fields after
                    // the sections have run.
                    sb.Append(adapter.ZeroFill(9072, 9082, sum1.ToString(), 2, true, bCalculate));
                    sb.Append(adapter.ZeroFill(9083, 9093, sum2.ToString(), 2, true, bCalculate));
                    sb.Append(adapter.ZeroFill(9094, 9104, sum3.ToString(), 2, true, bCalculate));
                    sb.Append(adapter.ZeroFill(9105, 9115, sum4.ToString(), 2, true, bCalculate));

                    sb.Append(adapter.SpaceFill(9116, 9250, ""));
                    sb.Append(adapter.SpaceFill(9251, 9300, ""));
                    sb.Append("\r\n");
                }
                // Each trailer total adds four page fields. For example, total1 = item18 + item35
                // + item52 + ERISitem21, so values 100, 50, 0 and 25 give 175.
                total1 = item18 + item35 + item52 + ERISitem21;
                total2 = item19 + item36 + item53 + ERISitem22;
                total3 = item20 + item37 + item54 + ERISitem23;
                total4 = item21 + item38 + item55 + ERISitem24;

                // Trailer record type "2". Columns 2 to 7 hold the number of employee rows, then
                // the item and ERIS fields follow in 14-column blocks, with the four totals ending
                // at column 371.
                sb.Append(adapter.SpaceFill(1, 1, "2"));
                sb.Append(adapter.ZeroFill(2, 7, dtMain.Rows.Count.ToString(), true));
                sb.Append(adapter.ZeroFill(8, 21, item18.ToString(), 2, true, bCalculate));     // 18
                sb.Append(adapter.ZeroFill(22, 35, item19.ToString(), 2, true, bCalculate));    // 19
                sb.Append(adapter.ZeroFill(36, 49, item20.ToString(), 2, true, bCalculate));    // 20
                sb.Append(adapter.ZeroFill(50, 63, item21.ToString(), 2, true, bCalculate));    // 21
                sb.Append(adapter.ZeroFill(64, 77, item33.ToString(), 2, true, bCalculate));    // 33
                sb.Append(adapter.ZeroFill(78, 91, item34.ToString(), 2, true, bCalculate));    // 34
                sb.Append(adapter.ZeroFill(92, 105, item35.ToString(), 2, true, bCalculate));   // 35
                sb.Append(adapter.ZeroFill(106, 119, item36.ToString(), 2, true, bCalculate));  // 36
                sb.Append(adapter.ZeroFill(120, 133, item37.ToString(), 2, true, bCalculate));  // 37
                sb.Append(adapter.ZeroFill(134, 147, item38.ToString(), 2, true, bCalculate));  // 38
                sb.Append(adapter.ZeroFill(148, 161, item50.ToString(), 2, true, bCalculate));  // 50
                sb.Append(adapter.ZeroFill(162, 175, item51.ToString(), 2, true, bCalculate));  // 51
                sb.Append(adapter.ZeroFill(176, 189, item52.ToString(), 2, true, bCalculate));  // 52
                sb.Append(adapter.ZeroFill(190, 203, item53.ToString(), 2, true, bCalculate));  // 53
                sb.Append(adapter.ZeroFill(204, 217, item54.ToString(), 2, true, bCalculate));  // 54
                sb.Append(adapter.ZeroFill(218, 231, item55.ToString(), 2, true, bCalculate));  // 55
                sb.Append(adapter.ZeroFill(232, 245, ERISitem19.ToString(), 2, true, bCalculate));
                sb.Append(adapter.ZeroFill(246, 259, ERISitem20.ToString(), 2, true, bCalculate));
                sb.Append(adapter.ZeroFill(260, 273, ERISitem21.ToString(), 2, true, bCalculate));
                sb.Append(adapter.ZeroFill(274, 287, ERISitem22.ToString(), 2, true, bCalculate));
                sb.Append(adapter.ZeroFill(288, 301, ERISitem23.ToString(), 2, true, bCalculate));
                sb.Append(adapter.ZeroFill(302, 315, ERISitem24.ToString(), 2, true, bCalculate));
                sb.Append(adapter.ZeroFill(316, 329, total1.ToString(), 2, true, bCalculate));  // total item18 
                sb.Append(adapter.ZeroFill(330, 343, total2.ToString(), 2, true, bCalculate));  // total item19 
                sb.Append(adapter.ZeroFill(344, 357, total3.ToString(), 2, true, bCalculate));  // total item20 
                sb.Append(adapter.ZeroFill(358, 371, total4.ToString(), 2, true, bCalculate));  // total item21 
                sb.Append(adapter.SpaceFill(372, 9300, ""));
                sb.Append("\r\n");

                // The number of Appendix 8B records is kept in session under total_8b for later
                // use outside this method.
                Session["total_8b"] = dtMain.Rows.Count.ToString();
                if (dtMain != null && dtMain.Rows.Count > 0)
                {
                    // The builder and the file name from txtAppendix8B are added together, so
                    // matching indexes in sbList and fileNameLsit refer to the same file.
                    sbList.Add(sb);
                    fileNameLsit.Add(txtAppendix8B.Text);
                }
                else
                    sb.Clear();

                return true;
            }
            // With no employee rows, the header text built above is not added to sbList and no
            // trailer is written. The method still reports success.
            return true;
        }




        #endregion
    }
}
