/*
 * Builds the fixed-width IR8S e-submission text for one payroll year. GetIR8S2015 loads the
 * employer header, validates header and employee identity fields, then writes one header line and
 * one 1200-position detail line for each qualifying employee into a StringBuilder. Header rows
 * come from IRAS_REPORT.GeteSubmissionHeader through the page's shared DbConn. Employee, CPF,
 * additional-record and refund rows are read by table name from DbConn.dbDataSet and matched per
 * employee with DataTable.Select. All validation finishes before any text is written, and the text
 * with its file name from txtIR8S joins the page's sbList and fileNameLsit only when a detail line
 * was written.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region GET IR8S2015 WITH BATCH INDICATOR 221 
        /// <summary>
        /// Returns false when the header query fails or any validation error is logged, and true
        /// otherwise. That includes the case where there are no IR8S employee rows and nothing is
        /// emitted. item supplies the year through sYear and the IsNegative setting used for
        /// numeric fields.
        /// </summary>
        private bool GetIR8S2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // Both helpers are local to this call: the adapter runs the header query and the
            // formatter does validation and fixed-width field formatting.
            IRAS_REPORT reportAdapter = new IRAS_REPORT();
            IRAS_eSubmission eSubToll = new IRAS_eSubmission();

            bool isErrorFlag = false;
            // Read once and passed to every ZeroFill call for the numeric fields of the detail
            // lines.
            bool isNegativeFlag = item.IsNegative;
            DataTable dt_IrasHeader = new DataTable();
            // Fills dt_IrasHeader for item through the shared DbConn and stores success in the
            // page field bResult. On failure the connection's error text is shown, the connection
            // is closed and the method stops before any validation runs.
            bResult = reportAdapter.GeteSubmissionHeader(ref DbConn, false, item, ref dt_IrasHeader); ;
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            // Accumulates the whole file: the header line first, then the detail lines, each
            // ending in CRLF.
            StringBuilder SbFileEntire = new StringBuilder();

            #region Validations tblHeader 
            // Every header row is checked and errors only set isErrorFlag, so all header problems
            // are logged before the single return that follows the loop.
            foreach (DataRow dr in dt_IrasHeader.Rows)
            {
                // COMPANY_TYPE is trimmed and must be one of the five codes 1, 4, 5, 6 or 9. For
                // example "2" or an empty value is logged against field 2.
                if (dr["COMPANY_TYPE"].ToString().Trim() != "1" && dr["COMPANY_TYPE"].ToString().Trim() != "4" && dr["COMPANY_TYPE"].ToString().Trim() != "5"
                   && dr["COMPANY_TYPE"].ToString().Trim() != "6" && dr["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    // ErrorLog takes the module, the message, the record key (HEADER here, the
                    // employee number in the employee checks) and the field number reported with
                    // the error.
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    isErrorFlag = true;
                }
                // Only an upper bound is enforced. With the clock in 2016, a YEAR of 2017 passes
                // and 2018 is logged, while no earlier year is rejected here. A YEAR that cannot
                // convert to Int16 throws instead of being logged.
                if (Convert.ToInt16(dr["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    isErrorFlag = true;
                }
                // Because && binds tighter than ||, this reads as "not one of the six codes, or
                // blank". A blank value already fails each of the six comparisons.
                if (dr["PAYER_ID"].ToString().Trim() != "7" && dr["PAYER_ID"].ToString().Trim() != "8" && dr["PAYER_ID"].ToString().Trim() != "A"
                        && dr["PAYER_ID"].ToString().Trim() != "I" && dr["PAYER_ID"].ToString().Trim() != "G" && dr["PAYER_ID"].ToString().Trim() != "U"
                        || dr["PAYER_ID"].ToString().Trim() == ""
                    )
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    isErrorFlag = true;
                }
                // Registration number is only tested for being blank after Trim; unlike the two
                // name checks below, it has no separate leading-space test.
                if (dr["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    isErrorFlag = true;
                }
                // The Trim test runs first and short-circuits, so Substring(0, 1) only sees values
                // with at least one non-space character and cannot fail on an empty string. A
                // value of "  ABC" passes the first test but fails the leading-space test.
                if (dr["AUTHORISED_PERSON"].ToString().Trim() == "" || dr["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    isErrorFlag = true;
                }
                if (dr["COMPANYNAME"].ToString().Trim() == "" || dr["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    isErrorFlag = true;
                }
            }
            #endregion

            // Header errors stop the method here, so employee validation never runs against an
            // invalid header.
            if (isErrorFlag)
                return false;

            // The employee table and four lookup tables are fetched by name from the shared data
            // set; a missing name yields null. The lookup tables are each null-checked before
            // Select, and dt_IR8S_MAIN is checked just below.
            var dt_IR8S_MAIN = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"];
            DataTable dt_CPF = DbConn.dbDataSet.Tables["dt_CPF"];
            DataTable dt_addtional_rec = DbConn.dbDataSet.Tables["dt_additional_rec"];
            DataTable dtCPF_CPF = DbConn.dbDataSet.Tables["dtCPF_CPF"];
            DataTable dt_Refund = DbConn.dbDataSet.Tables["dt_Refund"];

            // These match arrays are declared outside the employee loop. Each is reassigned per
            // employee only when its table has rows; otherwise it stays null.
            DataRow[] dr_CPF = null;
            DataRow[] dr_additonal = null;
            DataRow[] dr_Cpf_Refund = null;
            DataRow[] dr_add_Refund = null;
            // With no employee rows there is nothing to submit. The method reports success without
            // adding a file, even though the header was valid.
            if (dt_IR8S_MAIN == null || dt_IR8S_MAIN.Rows.Count == 0)
                return true;

            #region Validation dt_IR8S_MAIN
            // As with the header, every employee is checked and errors only set the flag, so one
            // pass logs every identity problem.
            foreach (DataRow dr in dt_IR8S_MAIN.Rows)
            {

                // An employee needs at least one of NRIC/FIN, work permit or passport number; all
                // three blank is logged against fields 2 and 3.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                    isErrorFlag = true;
                }
                // Without an NRIC, the passport rule and the work-permit format are each checked,
                // and both can log for the same employee.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    bool checkFlag = false;
                    // The passport rule applies only when occupation is filled in. checkFlag ends
                    // true only if the uppercased occupation contains neither DIRECTOR nor SEAMAN.
                    // For example "SALES ENGINEER" is logged, while "Marine Seaman" or "director"
                    // is accepted.
                    if ((dr["PASSPORT_NO"].ToString().Trim()) != "" && dr["OCCUPATION"].ToString().Trim() != string.Empty)
                    {
                        if (!(dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("DIRECTOR")))
                        {
                            checkFlag = true;
                        }
                        if (checkFlag)
                        {
                            checkFlag = false;
                            if (!(dr["OCCUPATION"].ToString().Trim().ToUpper().Contains("SEAMAN")))
                            {
                                checkFlag = true;
                            }
                        }
                        if (checkFlag)
                        {
                            ErrorLog(ErrorModule.IR8A, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                            isErrorFlag = true;
                        }
                    }
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        // The trimmed work-permit number must satisfy ValidateWp; a failure is
                        // logged against field 3.
                        if (!eSubToll.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            isErrorFlag = true;
                        }
                    }

                }
                else
                {
                    // When an NRIC is present, passport and work permit are not examined at all;
                    // only ValidateNRIC decides.
                    if (!eSubToll.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                    {
                        ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        isErrorFlag = true;
                    }

                }
                // Only names that are blank after Trim are rejected here. The name is trimmed
                // again when written, so leading spaces do not reach the file.
                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    isErrorFlag = true;
                }
            }

            // Any employee identity error stops generation before the header line is written, so
            // the builder stays empty.
            if (isErrorFlag)
                return false;

            #endregion
            #region File Generating tblHdr
            // Writes one header line per header row, using the same 1200-position layout as the
            // detail lines.
            if (dt_IrasHeader.Rows.Count != 0)
            {
                foreach (DataRow dr in dt_IrasHeader.Rows)
                {
                    // Each SpaceFill call receives inclusive start and end positions. The pairs
                    // run back to back from 1 to 1200, so a field's width is end minus start plus
                    // one. For example 8..19 gives twelve positions for the registration number
                    // and 80..139 gives sixty for the employer name. Position 1 holds "0" on the
                    // header line, against "1" on detail lines.
                    SbFileEntire.Append(eSubToll.SpaceFill(1, 1, "0"));
                    SbFileEntire.Append(eSubToll.SpaceFill(2, 2, dr["COMPANY_TYPE"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(3, 6, dr["YEAR"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(7, 7, dr["PAYER_ID"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(8, 19, dr["REGISTRATIONNUMBER"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(20, 49, dr["AUTHORISED_PERSON"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(50, 79, dr["DESIGNATION"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(80, 139, dr["COMPANYNAME"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(140, 159, dr["PHONENUMBER"].ToString().Trim()));
                    SbFileEntire.Append(eSubToll.SpaceFill(160, 219, dr["EMAIL_ADDR"].ToString().Trim()));
                    // The batch indicator comes straight from the page's dropdown selection.
                    SbFileEntire.Append(eSubToll.SpaceFill(220, 220, ddlBatchIndi.SelectedValue));
                    // The submission date comes from the server clock via ToShortDateString and is
                    // reformatted by GetDateTimeString into the eight positions 221..228.
                    SbFileEntire.Append(eSubToll.SpaceFill(221, 228, eSubToll.GetDateTimeString(DateTime.Now.ToShortDateString())));
                    SbFileEntire.Append(eSubToll.SpaceFill(229, 258, ""));
                    // Positions 259..268 carry the literal form name, and 269..1200 are blank,
                    // padding the line to 1200 positions.
                    SbFileEntire.Append(eSubToll.SpaceFill(259, 268, "IR8S"));
                    SbFileEntire.Append(eSubToll.SpaceFill(269, 1200, ""));
                    SbFileEntire.Append("\r\n");
                }
            }
            #endregion
            // total_8 counts employees who have CPF rows but whose voluntary and additional-wage
            // amounts are all zero. totalIR8S counts employees who get a detail line. Employees
            // with no CPF rows add to neither count.
            int total_8 = 0, totalIR8S = 0;
            foreach (DataRow dr in dt_IR8S_MAIN.Rows)
            {
                // These three amounts are reset for each employee and together decide whether that
                // employee gets a line.
                double eeMab = 0;
                double eerMab = 0;
                double addAmt = 0;
                // Single quotes are doubled for the Select filter expression, so an employee
                // number such as AB'12 becomes the literal 'AB''12' instead of ending the string
                // early.
                string empNoFilter = dr["EMP_NO"].ToString().Replace("'", "''");
                if (dt_CPF != null && dt_CPF.Rows.Count > 0)
                {
                    // dt_CPF is matched on EMP_CODE, while the other three tables are matched on
                    // EMP_NO.
                    dr_CPF = dt_CPF.Select("EMP_CODE='" + empNoFilter + "'");
                }
                if (dt_addtional_rec != null && dt_addtional_rec.Rows.Count > 0)
                {
                    dr_additonal = dt_addtional_rec.Select("EMP_NO='" + empNoFilter + "'");
                }
                if (dtCPF_CPF != null && dtCPF_CPF.Rows.Count > 0)
                {
                    // dr_add_Refund is filled from dtCPF_CPF and supplies the voluntary amounts.
                    // dr_Cpf_Refund below is filled from dt_Refund and supplies the
                    // additional-wage and refund rows.
                    dr_add_Refund = dtCPF_CPF.Select("EMP_NO='" + empNoFilter + "'");
                }
                if (dt_Refund != null && dt_Refund.Rows.Count > 0)
                {
                    dr_Cpf_Refund = dt_Refund.Select("EMP_NO='" + empNoFilter + "'");
                }

                // Employees with no CPF rows are skipped entirely: they get no line and no count.
                if (dr_CPF != null && dr_CPF.Length > 0)
                {
                    if (dr_add_Refund != null && dr_add_Refund.Length > 0)
                    {
                        // Only the first matching voluntary row is read. VOLEMPEE feeds eeMab and
                        // VOLEMPER feeds eerMab, and both stay 0 when nothing matches.
                        eeMab = Convert.ToDouble(dr_add_Refund[0]["VOLEMPEE"]);
                        eerMab = Convert.ToDouble(dr_add_Refund[0]["VOLEMPER"]);
                    }
                    decimal cpfowage1 = 0;
                    decimal cpfer1 = 0;
                    decimal cpfee1 = 0;
                    decimal cpfowage2 = 0;
                    decimal cpfer2 = 0;
                    decimal cpfee2 = 0;

                    //Checking whether all the values are zero or not if the values are zero the records will not be included in the file.
                    if (dr_Cpf_Refund != null && dr_Cpf_Refund.Length != 0)
                    {
                        for (int i = 0; i < dr_Cpf_Refund.Length; i++)
                        {
                            // Blank or DBNull ADD_WAGES cells are written back as 0 into the row
                            // itself before summing, so the later ZeroFill of ADD_WAGES also sees
                            // 0. For rows holding "", 150.50 and 0, addAmt becomes 150.5.
                            if (dr_Cpf_Refund[i]["ADD_WAGES"].ToString() == string.Empty) dr_Cpf_Refund[i]["ADD_WAGES"] = 0;
                            addAmt += Convert.ToDouble(dr_Cpf_Refund[i]["ADD_WAGES"]);
                        }
                    }

                    // An employee gets no detail record when both voluntary amounts and the summed
                    // additional wages are all zero. Such employees are only counted in total_8.
                    if ((eeMab == 0 && eerMab == 0) && (addAmt == 0))
                    {
                        total_8 = total_8 + 1;
                    }
                    else
                    {
                        // From here the detail line is written. It indexes dr_additonal[0],
                        // dr_CPF[0] to [11] and dr_Cpf_Refund[0] to [2], so the employee needs at
                        // least one additional-record row, twelve CPF rows and three refund rows,
                        // or the access throws.
                        totalIR8S = totalIR8S + 1;
                        dr_additonal[0]["IS_CAPPING"] = "N";


                        if (dr_additonal[0]["IS_CAPPING"].ToString().Trim() == "1")
                            dr_additonal[0]["IS_CAPPING"] = "Y";
                        cpfowage1 = 0;
                        cpfer1 = 0;
                        cpfee1 = 0;
                        cpfowage2 = 0;
                        cpfer2 = 0;
                        cpfee2 = 0;

                        #region File Generating Iras8s
                        // A detail line starts with "1". The ID type and the twelve-position ID at
                        // 3..14 both come from NEW_IC alone, so passport and work-permit numbers
                        // are not written here. The name takes forty positions at 15..54, and
                        // 55..94 is blank.
                        SbFileEntire.Append(eSubToll.SpaceFill(1, 1, "1"));
                        SbFileEntire.Append(eSubToll.SpaceFill(2, 2, eSubToll.GetIDType(dr["NEW_IC"].ToString().Trim())));
                        SbFileEntire.Append(eSubToll.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                        SbFileEntire.Append(eSubToll.SpaceFill(15, 54, dr["EMP_NAME"].ToString().Trim()));
                        SbFileEntire.Append(eSubToll.SpaceFill(55, 94, ""));
                        // Months are taken by row position in dr_CPF, so the order Select returns
                        // is treated as month order. Month 1 fills 95..148 with six nine-position
                        // amounts, and each later month starts 54 positions on, with month 12
                        // ending at 742 (95 + 12 × 54 − 1).
                        SbFileEntire.Append(eSubToll.ZeroFill(95, 103, dr_CPF[0]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(104, 112, dr_CPF[0]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(113, 121, dr_CPF[0]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(122, 130, dr_CPF[0]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(131, 139, dr_CPF[0]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(140, 148, dr_CPF[0]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        // Each month's six amounts are also added to the running totals. A blank
                        // or DBNull cell here makes Convert.ToDecimal throw.
                        cpfowage1 += Convert.ToDecimal(dr_CPF[0]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[0]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[0]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[0]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[0]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[0]["CPFAEE"]);
                        //month 2
                        SbFileEntire.Append(eSubToll.ZeroFill(149, 157, dr_CPF[1]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(158, 166, dr_CPF[1]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(167, 175, dr_CPF[1]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(176, 184, dr_CPF[1]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(185, 193, dr_CPF[1]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(194, 202, dr_CPF[1]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[1]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[1]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[1]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[1]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[1]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[1]["CPFAEE"]);

                        //month 3
                        SbFileEntire.Append(eSubToll.ZeroFill(203, 211, dr_CPF[2]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(212, 220, dr_CPF[2]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(221, 229, dr_CPF[2]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(230, 238, dr_CPF[2]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(239, 247, dr_CPF[2]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(248, 256, dr_CPF[2]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[2]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[2]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[2]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[2]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[2]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[2]["CPFAEE"]);

                        //month 4
                        SbFileEntire.Append(eSubToll.ZeroFill(257, 265, dr_CPF[3]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(266, 274, dr_CPF[3]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(275, 283, dr_CPF[3]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(284, 292, dr_CPF[3]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(293, 301, dr_CPF[3]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(302, 310, dr_CPF[3]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[3]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[3]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[3]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[3]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[3]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[3]["CPFAEE"]);

                        //month 5
                        SbFileEntire.Append(eSubToll.ZeroFill(311, 319, dr_CPF[4]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(320, 328, dr_CPF[4]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(329, 337, dr_CPF[4]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(338, 346, dr_CPF[4]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(347, 355, dr_CPF[4]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(356, 364, dr_CPF[4]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[4]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[4]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[4]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[4]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[4]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[4]["CPFAEE"]);

                        //month 6
                        SbFileEntire.Append(eSubToll.ZeroFill(365, 373, dr_CPF[5]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(374, 382, dr_CPF[5]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(383, 391, dr_CPF[5]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(392, 400, dr_CPF[5]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(401, 409, dr_CPF[5]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(410, 418, dr_CPF[5]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[5]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[5]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[5]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[5]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[5]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[5]["CPFAEE"]);

                        //month 7
                        SbFileEntire.Append(eSubToll.ZeroFill(419, 427, dr_CPF[6]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(428, 436, dr_CPF[6]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(437, 445, dr_CPF[6]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(446, 454, dr_CPF[6]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(455, 463, dr_CPF[6]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(464, 472, dr_CPF[6]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[6]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[6]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[6]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[6]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[6]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[6]["CPFAEE"]);

                        //month 8
                        SbFileEntire.Append(eSubToll.ZeroFill(473, 481, dr_CPF[7]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(482, 490, dr_CPF[7]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(491, 499, dr_CPF[7]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(500, 508, dr_CPF[7]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(509, 517, dr_CPF[7]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(518, 526, dr_CPF[7]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[7]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[7]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[7]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[7]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[7]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[7]["CPFAEE"]);

                        //month 9
                        SbFileEntire.Append(eSubToll.ZeroFill(527, 535, dr_CPF[8]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(536, 544, dr_CPF[8]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(545, 553, dr_CPF[8]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(554, 562, dr_CPF[8]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(563, 571, dr_CPF[8]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(572, 580, dr_CPF[8]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[8]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[8]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[8]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[8]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[8]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[8]["CPFAEE"]);

                        //month 10
                        SbFileEntire.Append(eSubToll.ZeroFill(581, 589, dr_CPF[9]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(590, 598, dr_CPF[9]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(599, 607, dr_CPF[9]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(608, 616, dr_CPF[9]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(617, 625, dr_CPF[9]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(626, 634, dr_CPF[9]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[9]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[9]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[9]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[9]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[9]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[9]["CPFAEE"]);

                        //month 11
                        SbFileEntire.Append(eSubToll.ZeroFill(635, 643, dr_CPF[10]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(644, 652, dr_CPF[10]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(653, 661, dr_CPF[10]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(662, 670, dr_CPF[10]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(671, 679, dr_CPF[10]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(680, 688, dr_CPF[10]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[10]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[10]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[10]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[10]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[10]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[10]["CPFAEE"]);

                        //month 12 
                        SbFileEntire.Append(eSubToll.ZeroFill(689, 697, dr_CPF[11]["CPFOWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(698, 706, dr_CPF[11]["ERCPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(707, 715, dr_CPF[11]["EECPF"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(716, 724, dr_CPF[11]["CPFAWAGE"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(725, 733, dr_CPF[11]["CPFAER"].ToString(), 2, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(734, 742, dr_CPF[11]["CPFAEE"].ToString(), 2, true, isNegativeFlag));
                        cpfowage1 += Convert.ToDecimal(dr_CPF[11]["CPFOWAGE"]);
                        cpfer1 += Convert.ToDecimal(dr_CPF[11]["ERCPF"]);
                        cpfee1 += Convert.ToDecimal(dr_CPF[11]["EECPF"]);
                        cpfowage2 += Convert.ToDecimal(dr_CPF[11]["CPFAWAGE"]);
                        cpfer2 += Convert.ToDecimal(dr_CPF[11]["CPFAER"]);
                        cpfee2 += Convert.ToDecimal(dr_CPF[11]["CPFAEE"]);


                        // Yearly totals use seven positions and pass 0 where the monthly fields
                        // pass 2. Only the two employee totals are rounded up: an employee total
                        // of 1234.20 is passed as "1235" and -12.5 as "-12". Employer and wage
                        // totals keep their decimal strings, such as "1234.20".
                        SbFileEntire.Append(eSubToll.ZeroFill(743, 749, cpfowage1.ToString(), 0, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(750, 756, cpfer1.ToString(), 0, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(757, 763, Math.Ceiling(cpfee1).ToString(), 0, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(764, 770, cpfowage2.ToString(), 0, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(771, 777, cpfer2.ToString(), 0, true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(778, 784, Math.Ceiling(cpfee2).ToString(), 0, true, isNegativeFlag));
                        // Overseas period from and to dates take eight positions each at 785..800,
                        // the contribution flag is written untrimmed at 801, and 802 is a blank.
                        SbFileEntire.Append(eSubToll.SpaceFill(785, 792, eSubToll.GetDateTimeString(dr_additonal[0]["OVERSEA_FROM"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(793, 800, eSubToll.GetDateTimeString(dr_additonal[0]["OVERSEA_TO"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(801, 801, dr_additonal[0]["OVERSEA_CONTRIBUTE"].ToString()));
                        SbFileEntire.Append(eSubToll.SpaceFill(802, 802, " "));
                        // temp1 records whether position 803 got "Y"; position 804 can only get Y
                        // or N when it did.
                        string temp1 = "";
                        // A renouncement date takes precedence over PR_APPROVE_DATE for position
                        // 803. The cutoff is 1 January two years before item.sYear: for sYear 2016
                        // the string is 01/01/2014, which reads the same whether the culture
                        // parses day or month first. A date of 2014-06-30 gives "Y" and 2013-12-31
                        // gives a blank.
                        if (dr_additonal[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                        {
                            if (Convert.ToDateTime(dr_additonal[0]["RENOUNCEMENT_SPR"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2)))
                            {
                                SbFileEntire.Append(eSubToll.SpaceFill(803, 803, "Y"));
                                temp1 = "Y";
                            }
                            else
                            {
                                SbFileEntire.Append(eSubToll.SpaceFill(803, 803, " "));
                            }

                        }
                        else
                        {
                            // Without a renouncement date, a blank approval date leaves 803 blank
                            // and temp1 empty.
                            if (dr["PR_APPROVE_DATE"].ToString().Trim() == "")
                                SbFileEntire.Append(eSubToll.SpaceFill(803, 803, " "));
                            else
                            {
                                if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2)))
                                {
                                    SbFileEntire.Append(eSubToll.SpaceFill(803, 803, "Y"));
                                    temp1 = "Y";
                                }
                                else
                                {
                                    SbFileEntire.Append(eSubToll.SpaceFill(803, 803, " "));
                                }
                            }

                        }


                        // An explicit PR_CONT_STATUS overrides the FUND_LEVY rule used when the
                        // status is empty.
                        string temp = dr_additonal[0]["PR_CONT_STATUS"].ToString().Trim();

                        if (temp != string.Empty)
                        {
                            if (temp1 == string.Empty)
                            {
                                SbFileEntire.Append(eSubToll.SpaceFill(804, 804, ""));
                            }
                            else
                            {
                                // Status "1" maps to Y and "2" to N; any other value leaves 804
                                // blank.
                                if (temp == "1")
                                    SbFileEntire.Append(eSubToll.SpaceFill(804, 804, "Y"));
                                else if (temp == "2")
                                    SbFileEntire.Append(eSubToll.SpaceFill(804, 804, "N"));
                                else
                                    SbFileEntire.Append(eSubToll.SpaceFill(804, 804, ""));
                            }


                        }
                        else
                        {
                            // With no status recorded, a Y needs a non-blank PR_APPROVE_DATE,
                            // temp1 set by the cutoff test, an approval year after 1900, and
                            // FUND_LEVY exactly "PR_ER". For example a 2015 approval with
                            // FUND_LEVY "PR_EE" gives N.
                            if (dr["PR_APPROVE_DATE"].ToString().Trim() == "")
                                SbFileEntire.Append(eSubToll.SpaceFill(804, 804, ""));
                            else
                            {
                                if (temp1 == string.Empty)
                                {
                                    SbFileEntire.Append(eSubToll.SpaceFill(804, 804, ""));
                                }
                                else
                                {
                                    DateTime prApproveDate = Convert.ToDateTime(dr["PR_APPROVE_DATE"]);
                                    if (prApproveDate.Year > 1900 && dr["FUND_LEVY"].ToString().Trim() == "PR_ER")
                                    {
                                        SbFileEntire.Append(eSubToll.SpaceFill(804, 804, "Y"));
                                    }
                                    else
                                    {
                                        SbFileEntire.Append(eSubToll.SpaceFill(804, 804, "N"));
                                    }
                                }
                            }
                        }


                        // These fields use the ZeroFill overload without the decimal-places
                        // argument. The employer voluntary amount (eerMab) comes before the
                        // employee one (eeMab). double.ToString drops trailing zeros, so 100.50
                        // arrives as "100.5".
                        SbFileEntire.Append(eSubToll.ZeroFill(805, 811, eerMab.ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(812, 818, eeMab.ToString(), true, isNegativeFlag));
                        // Three refund slots follow, each 75 positions: additional wages with its
                        // from, to and pay dates, then employer refund and interest with the
                        // refund date, then employee refund and interest with the refund date.
                        // Slot 1 spans 819..893 from the first refund row.
                        SbFileEntire.Append(eSubToll.ZeroFill(819, 825, dr_Cpf_Refund[0]["ADD_WAGES"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(826, 833, eSubToll.GetDateTimeString(dr_Cpf_Refund[0]["ADD_FROM_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(834, 841, eSubToll.GetDateTimeString(dr_Cpf_Refund[0]["ADD_TO_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(842, 849, eSubToll.GetDateTimeString(dr_Cpf_Refund[0]["ADD_PAY_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.ZeroFill(850, 856, dr_Cpf_Refund[0]["ER_REFUND"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(857, 863, dr_Cpf_Refund[0]["ER_INT"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(864, 871, eSubToll.GetDateTimeString(dr_Cpf_Refund[0]["REFUND_ER_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.ZeroFill(872, 878, dr_Cpf_Refund[0]["EE_REFUND"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(879, 885, dr_Cpf_Refund[0]["EE_INT"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(886, 893, eSubToll.GetDateTimeString(dr_Cpf_Refund[0]["REFUND_EE_DATE"].ToString())));

                        // Slot 2 spans 894..968 and is read from the second refund row in Select
                        // order.
                        SbFileEntire.Append(eSubToll.ZeroFill(894, 900, dr_Cpf_Refund[1]["ADD_WAGES"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(901, 908, eSubToll.GetDateTimeString(dr_Cpf_Refund[1]["ADD_FROM_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(909, 916, eSubToll.GetDateTimeString(dr_Cpf_Refund[1]["ADD_TO_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(917, 924, eSubToll.GetDateTimeString(dr_Cpf_Refund[1]["ADD_PAY_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.ZeroFill(925, 931, dr_Cpf_Refund[1]["ER_REFUND"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(932, 938, dr_Cpf_Refund[1]["ER_INT"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(939, 946, eSubToll.GetDateTimeString(dr_Cpf_Refund[1]["REFUND_ER_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.ZeroFill(947, 953, dr_Cpf_Refund[1]["EE_REFUND"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(954, 960, dr_Cpf_Refund[1]["EE_INT"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(961, 968, eSubToll.GetDateTimeString(dr_Cpf_Refund[1]["REFUND_EE_DATE"].ToString())));

                        // Slot 3 spans 969..1043 and is read from the third refund row.
                        SbFileEntire.Append(eSubToll.ZeroFill(969, 975, dr_Cpf_Refund[2]["ADD_WAGES"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(976, 983, eSubToll.GetDateTimeString(dr_Cpf_Refund[2]["ADD_FROM_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(984, 991, eSubToll.GetDateTimeString(dr_Cpf_Refund[2]["ADD_TO_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.SpaceFill(992, 999, eSubToll.GetDateTimeString(dr_Cpf_Refund[2]["ADD_PAY_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.ZeroFill(1000, 1006, dr_Cpf_Refund[2]["ER_REFUND"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(1007, 1013, dr_Cpf_Refund[2]["ER_INT"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(1014, 1021, eSubToll.GetDateTimeString(dr_Cpf_Refund[2]["REFUND_ER_DATE"].ToString())));
                        SbFileEntire.Append(eSubToll.ZeroFill(1022, 1028, dr_Cpf_Refund[2]["EE_REFUND"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.ZeroFill(1029, 1035, dr_Cpf_Refund[2]["EE_INT"].ToString(), true, isNegativeFlag));
                        SbFileEntire.Append(eSubToll.SpaceFill(1036, 1043, eSubToll.GetDateTimeString(dr_Cpf_Refund[2]["REFUND_EE_DATE"].ToString())));

                        // Positions 1044..1200 are blank filler, so the detail line, like the
                        // header, spans 1200 positions before the CRLF.
                        SbFileEntire.Append(eSubToll.SpaceFill(1044, 1150, " "));
                        SbFileEntire.Append(eSubToll.SpaceFill(1151, 1200, " "));
                        SbFileEntire.Append("\r\n");
                        #endregion
                    }
                }
            }

            // This is the number of employees that received a detail record.
            Session["total_8s"] = totalIR8S.ToString();

            // The else belongs to the innermost if. The builder is cleared only when employee rows
            // exist but no detail line was written, so a header-only file is dropped and nothing
            // is added. Otherwise the builder and the file name typed in txtIR8S are appended
            // together, keeping the two page lists paired by position.
            if (dt_IR8S_MAIN != null)
                if (dt_IR8S_MAIN.Rows.Count > 0)
                    if (totalIR8S > 0)
                    {
                        sbList.Add(SbFileEntire);
                        fileNameLsit.Add(txtIR8S.Text);
                    }
                    else
                        SbFileEntire.Clear();
            // Reaching here means success whether or not a file was added; the return value alone
            // does not tell a caller which case occurred.
            return true;
        }
        #endregion
    }
}
