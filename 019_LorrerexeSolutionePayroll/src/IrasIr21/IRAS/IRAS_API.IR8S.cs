/*
 * Builds the fixed-width IR8S submission text for one employer. GetIR8S2015 checks the header rows
 * and every employee row, writes a 1200-column header record for each header row, then writes a
 * 1200-column detail record for each employee whose voluntary CPF amounts or refunded additional
 * wages are non-zero. Its data comes from DbConn.dbDataSet, which the method resets and which
 * GeteSubmissionHeader and GetIR8SParameter fill, so those calls must run before any named table
 * is read. A validation error is logged through ErrorLog and makes the method return false before
 * anything reaches the output. The finished text goes out through the page fields sbList and
 * fileNameLsit and, in the EINCOMETAXAPI format, through rows added to the two tables the caller
 * passes in.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Linq;

using Lorrerex.Solution.Shared;
using Lorrerex.WebUtil;
using Lorrerex.WebUtil.UtilClass;
using Lorrerex.DbUtil;
using Lorrerex.Base;
using Lorrerex.DataAccess.Oracle;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_API : EPayrollBasePage
    {
        /// <summary>
        /// Returns false when header or employee validation fails, and true otherwise, including
        /// when there are no IR8S rows at all. If the IR8S parameter query fails, it throws.
        /// dtIrasData and dtIrasDataEmpNo are written only in the EINCOMETAXAPI format, so a caller
        /// using that format must pass both tables.
        /// </summary>
        private bool GetIR8S2015(CommonClass item, DataTable dtIrasData = null, DataTable  dtIrasDataEmpNo = null)
        {
            // The employee selections are set on item before item is handed to both report queries
            // below. sEmpAll_SP takes Api_IR8S, while the other two take Api_IR8S_All.
            item.sEmployeeList = Api_IR8S_All;
            item.sEmp2 = Api_IR8S_All;
            item.sEmpAll_SP = Api_IR8S;

            // A fresh DataSet replaces whatever earlier work left on DbConn, so the tables looked
            // up after GetIR8SParameter come from this run's queries.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT objIRAR = new IRAS_REPORT();
            IRAS_eSubmission objIRAeS = new IRAS_eSubmission();
            string sHeaderRec = String.Empty;
            bool bErrorFound = false;
            // This flag is passed unchanged to every ZeroFill call in the detail records.
            bool negative = item.IsNegative;

            DataTable dt_header = new DataTable();
            // GeteSubmissionHeader fills dt_header through the ref argument. Each header row later
            // yields one header record.
            bResult = objIRAR.GeteSubmissionHeader(ref DbConn, false, item, ref dt_header);
            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                base.CloseDB();
            }
            // One builder holds the header records and all detail records, and it becomes a single
            // output entry at the end.
            StringBuilder sb = new StringBuilder();

            #region Header
            // Every header check runs for every row before the method returns, so the log gets
            // every problem rather than only the first. bErrorFound collects the outcome.
            foreach (DataRow drH in dt_header.Rows)
            {

                // COMPANY_TYPE must trim to one of 1, 4, 5, 6 or 9. Anything else, including a
                // blank value, is logged.
                if (drH["COMPANY_TYPE"].ToString().Trim() != "1" && drH["COMPANY_TYPE"].ToString().Trim() != "4" && drH["COMPANY_TYPE"].ToString().Trim() != "5" &&
                    drH["COMPANY_TYPE"].ToString().Trim() != "6" && drH["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bErrorFound = true;
                }
                // Only years later than the next calendar year are rejected here. Convert.ToInt16
                // throws if YEAR does not hold a number.
                if (Convert.ToInt16(drH["YEAR"]) > DateTime.Now.Year + 1)
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bErrorFound = true;
                }
                if (drH["PAYER_ID"].ToString().Trim() != "7" && drH["PAYER_ID"].ToString().Trim() != "8" && drH["PAYER_ID"].ToString().Trim() != "A" && drH["PAYER_ID"].ToString().Trim() != "I" &&
                    drH["PAYER_ID"].ToString().Trim() != "G" && drH["PAYER_ID"].ToString().Trim() != "U" && drH["PAYER_ID"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bErrorFound = true;
                }
                if (drH["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bErrorFound = true;
                }
                // The || short-circuits, so Substring(0, 1) runs only on a value with at least one
                // non-space character. It then flags an untrimmed leading space: " Admin" fails
                // while "Admin" passes.
                if (drH["AUTHORISED_PERSON"].ToString().Trim() == "" || drH["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bErrorFound = true;
                }
                // Same two-part test as for the authorised person: the value is blank after
                // trimming, or the raw value starts with a space.
                if (drH["COMPANYNAME"].ToString().Trim() == "" || drH["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bErrorFound = true;
                }
                if (drH["PHONENUMBER"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    bErrorFound = true;
                }
                if (drH["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    bErrorFound = true;
                }
            }

            // Header errors stop the method before the IR8S parameter query runs, so in that case
            // no employee rows are checked.
            if (bErrorFound)
                return false;
            #endregion

            // GetIR8SParameter loads the detail tables into DbConn.dbDataSet. Unlike the header
            // query, a failure here closes the connection and throws with the database message.
            bResult = objIRAR.GetIR8SParameter(ref DbConn, false, item);
            if (!bResult)
            {
                base.CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }

            #region General Detail
            // These names must match the tables GetIR8SParameter creates. A missing name gives
            // null, which the guards below treat as no data.
            DataTable dt_IR8S = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"];
            DataTable dt_cpf = DbConn.dbDataSet.Tables["dt_CPF"];
            DataTable dt_additional_rec = DbConn.dbDataSet.Tables["dt_additional_rec"];
            DataTable dt_CPFadv_vol = DbConn.dbDataSet.Tables["dtCPF_CPF"];
            DataTable dt_CPF_refund = DbConn.dbDataSet.Tables["dt_Refund"];

            // These arrays live outside the employee loop. Each is reassigned on every pass
            // whenever its table has rows, and stays null for the whole run when its table is null
            // or empty.
            DataRow[] drCPF = null;
            DataRow[] drAddRec = null;
            DataRow[] drCPF_submit = null;
            DataRow[] drCPFrefund = null;

            // With no IR8S rows the method reports success without adding anything to sbList.
            if (dt_IR8S == null || dt_IR8S.Rows.Count == 0)
                return true;

            // Employee checks run over every row before the method fails, so all problem employees
            // are logged in one pass.
            foreach (DataRow dr in dt_IR8S.Rows)
            {
                // An employee needs either an NRIC/FIN or a work permit number. A passport number
                // alone does not satisfy this check.
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                    bErrorFound = true;
                }
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    // Passport-only IDs are rejected unless the occupation contains "DIRECTOR" or
                    // "SEAMAN". An empty occupation also passes this check.
                    if (dr["PASSPORT_NO"].ToString().Trim() != "" && dr["OCCUPATION"].ToString().Trim() != string.Empty && !dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                    {
                        this.ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                        bErrorFound = true;
                    }
                    // Without NEW_IC, a work permit number, when present, must also pass
                    // ValidateWp.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        if (!objIRAeS.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim()))
                        {
                            this.ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            bErrorFound = true;
                        }
                    }
                }
                else
                {
                    // When NEW_IC is present, the passport and work permit checks are skipped and
                    // only ValidateNRIC applies.
                    if (!objIRAeS.ValidateNRIC(dr["NEW_IC"].ToString().Trim()))
                    {
                        this.ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        bErrorFound = true;
                    }
                }
                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    this.ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    bErrorFound = true;
                }
            }

            // Any employee error returns false before the header record is written, so sb is still
            // empty at that point.
            if (bErrorFound)
                return false;

            // Header record: each SpaceFill call names an inclusive column range, and the ranges
            // run without gaps from 1 to 1200. Column 1 is "0", column 220 takes the page's batch
            // indicator, 221-228 take today's date through GetDateTimeString, and 259-268 carry
            // the form name IR8S.
            foreach (DataRow drH in dt_header.Rows)
            {
                //1
                sb.Append(objIRAeS.SpaceFill(1, 1, "0"));
                //2
                sb.Append(objIRAeS.SpaceFill(2, 2, drH["COMPANY_TYPE"].ToString().Trim()));
                //3-6
                sb.Append(objIRAeS.SpaceFill(3, 6, drH["YEAR"].ToString().Trim()));
                //7
                sb.Append(objIRAeS.SpaceFill(7, 7, drH["PAYER_ID"].ToString().Trim()));
                //8-19
                sb.Append(objIRAeS.SpaceFill(8, 19, drH["REGISTRATIONNUMBER"].ToString().Trim()));
                //20-49
                sb.Append(objIRAeS.SpaceFill(20, 49, drH["AUTHORISED_PERSON"].ToString().Trim()));
                //50-79
                sb.Append(objIRAeS.SpaceFill(50, 79, drH["DESIGNATION"].ToString().Trim()));
                //80-139
                sb.Append(objIRAeS.SpaceFill(80, 139, drH["COMPANYNAME"].ToString().Trim()));
                 //140-159
                sb.Append(objIRAeS.SpaceFill(140, 159, drH["PHONENUMBER"].ToString().Trim()));
                 //160-219
                sb.Append(objIRAeS.SpaceFill(160, 219, drH["EMAIL_ADDR"].ToString().Trim()));
                //220
                sb.Append(objIRAeS.SpaceFill(220, 220, ddlBatchIndi.SelectedValue));
                //221-228
                sb.Append(objIRAeS.SpaceFill(221, 228, objIRAeS.GetDateTimeString(DateTime.Now.ToShortDateString())));
                //229-258
                sb.Append(objIRAeS.SpaceFill(229, 258, ""));
                //259-268
                sb.Append(objIRAeS.SpaceFill(259, 268, "IR8S"));
                //269-1200
                sb.Append(objIRAeS.SpaceFill(269, 1200, ""));
                // In the EINCOMETAXAPI format the record ends with the four literal characters
                // backslash, r, backslash, n. In every other format it ends with a real carriage
                // return and line feed.
                if (this.sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    sb.Append("\\r\\n");
                }
                else
                {
                    sb.Append("\r\n");
                }
            }
          
            #endregion

            #region Detail
            // iTotalWithoutLines counts employees whose voluntary and refund amounts are all zero.
            // iTotalLines counts employees written as detail records.
            int iTotalWithoutLines = 0;
            int iTotalLines = 0;
            // Each detail record starts with "1" in column 1 and, like the header, fills columns 1
            // to 1200 with no gaps.
            foreach (DataRow dr in dt_IR8S.Rows)
            {
                // Reset for each employee so amounts never carry over from the previous row.
                double EECPF_VOL = 0.00;
                double ERCPF_VOL = 0.00;
                double ADD_WAGES_VOL = 0.00;

                // Each lookup filters on the current employee number. The CPF table is matched on
                // column EMP_CODE, the other three tables on EMP_NO.
                if (dt_cpf != null && dt_cpf.Rows.Count > 0)
                {
                    drCPF = dt_cpf.Select("EMP_CODE='" + dr["EMP_NO"].ToString() + "'");
                }
                if (dt_additional_rec != null && dt_additional_rec.Rows.Count > 0)
                {
                    drAddRec = dt_additional_rec.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                }
                if (dt_CPFadv_vol != null && dt_CPFadv_vol.Rows.Count > 0)
                {
                    drCPF_submit = dt_CPFadv_vol.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                }
                if (dt_CPF_refund != null && dt_CPF_refund.Rows.Count > 0)
                {
                    drCPFrefund = dt_CPF_refund.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                }

                // Detail output needs twelve contribution rows and an additional record for the
                // employee. Without them the row is neither written nor counted.
                if (drCPF != null && drCPF.Length >= 12 && drAddRec != null && drAddRec.Length > 0)
                {
                    // Get refunded additional wages
                    if (drCPFrefund != null && drCPFrefund.Length > 0)
                    {

                        // Blank ADD_WAGES cells are written back as 0 in the DataRow itself, so
                        // the ZeroFill calls later in this record read 0 rather than an empty
                        // string. For example, refund rows holding 500, blank and 250 give
                        // ADD_WAGES_VOL 750.
                        for (int z = 0; z < drCPFrefund.Length; z++)
                        {
                            if (drCPFrefund[z]["ADD_WAGES"].ToString() == System.String.Empty)
                                drCPFrefund[z]["ADD_WAGES"] = 0;
                            ADD_WAGES_VOL = ADD_WAGES_VOL + Convert.ToDouble(drCPFrefund[z]["ADD_WAGES"]);
                        }
                    }
                    // Only the first voluntary-contribution row is used. Any further rows for the
                    // employee are ignored.
                    if (drCPF_submit != null && drCPF_submit.Length > 0)
                    {
                        EECPF_VOL = Convert.ToDouble(drCPF_submit[0]["VOLEMPEE"]);
                        ERCPF_VOL = Convert.ToDouble(drCPF_submit[0]["VOLEMPER"]);
                    }
                    // An employee with no voluntary employee CPF, no voluntary employer CPF and no
                    // refunded additional wages gets no detail record. For example, EECPF_VOL 0,
                    // ERCPF_VOL 0 and ADD_WAGES_VOL 120 still produces a record.
                    if (EECPF_VOL == 0.0 && ERCPF_VOL == 0.0 && ADD_WAGES_VOL == 0.0)
                    {
                        iTotalWithoutLines++;
                    }
                    else
                    {
                        // This branch reads drCPFrefund[0] to drCPFrefund[2] directly, so an
                        // employee reaching it needs at least three refund rows or the indexing
                        // throws.
                        iTotalLines++;

                        // The status is saved in sPR_CONT_STATUS before the row's PR_CONT_STATUS
                        // and IS_CAPPING cells are overwritten. Column 804 is decided from this
                        // saved copy, not from the row.
                        string sPR_CONT_STATUS = drAddRec[0]["PR_CONT_STATUS"].ToString().Trim();
                        drAddRec[0]["IS_CAPPING"] = "N";
                        drAddRec[0]["PR_CONT_STATUS"] = "N";

                        if (drAddRec[0]["IS_CAPPING"].ToString().Trim() == "1")
                        {
                            drAddRec[0]["IS_CAPPING"] = "Y";
                        }
                        if (drAddRec[0]["PR_CONT_STATUS"].ToString().Trim() == "1")
                        {
                            drAddRec[0]["PR_CONT_STATUS"] = "Y";
                        }

                        // Create Amount Handling
                        decimal hdAmnt_01 = 0.0M;
                        // Six running totals, one for each column read from drCPF in the order
                        // CPFOWAGE, ERCPF, EECPF, CPFAWAGE, CPFAER and CPFAEE. Each one sums that
                        // column over drCPF rows 0 to 11.
                        decimal hdAmnt_02 = 0.0M;
                        decimal hdAmnt_03 = 0.0M;
                        decimal hdAmnt_04 = 0.0M;
                        decimal hdAmnt_05 = 0.0M;
                        decimal hdAmnt_06 = 0.0M;

                        //1
                        sb.Append(objIRAeS.SpaceFill(1, 1, "1"));
                        //2
                        sb.Append(objIRAeS.SpaceFill(2, 2, objIRAeS.GetIDType(dr["NEW_IC"].ToString().Trim())));
                        //3-14
                        sb.Append(objIRAeS.SpaceFill(3, 14, dr["NEW_IC"].ToString().Trim()));
                        //15-54
                        sb.Append(objIRAeS.SpaceFill(15, 54, dr["EMP_NAME"].ToString().Trim()));
                        //55-94
                        sb.Append(objIRAeS.SpaceFill(55, 94, ""));
                        //95-103
                        sb.Append(objIRAeS.ZeroFill(95, 103, drCPF[0]["CPFOWAGE"].ToString(), 2, true, negative));
                        //104-112
                        sb.Append(objIRAeS.ZeroFill(104, 112, drCPF[0]["ERCPF"].ToString(), 2, true, negative));
                        //113-121
                        sb.Append(objIRAeS.ZeroFill(113, 121, drCPF[0]["EECPF"].ToString(), 2, true, negative));
                        //122-130
                        sb.Append(objIRAeS.ZeroFill(122, 130, drCPF[0]["CPFAWAGE"].ToString(), 2, true, negative));
                        //131-139
                        sb.Append(objIRAeS.ZeroFill(131, 139, drCPF[0]["CPFAER"].ToString(), 2, true, negative));
                        //140-148
                        sb.Append(objIRAeS.ZeroFill(140, 148, drCPF[0]["CPFAEE"].ToString(), 2, true, negative));

                        // drCPF[0] has just filled columns 95-148 with ZeroFill at 2 decimals. Row
                        // index k takes its own 54-column block of six 9-column fields starting at
                        // 95 + 54k; for example, index 11 starts at 689 and ends at 742. The same
                        // six values are then added to the totals.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[0]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[0]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[0]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[0]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[0]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[0]["CPFAEE"]);

                        //149-157
                        sb.Append(objIRAeS.ZeroFill(149, 157, drCPF[1]["CPFOWAGE"].ToString(), 2, true, negative));
                        //158-166
                        sb.Append(objIRAeS.ZeroFill(158, 166, drCPF[1]["ERCPF"].ToString(), 2, true, negative));
                        //167-175
                        sb.Append(objIRAeS.ZeroFill(167, 175, drCPF[1]["EECPF"].ToString(), 2, true, negative));
                        //176-184
                        sb.Append(objIRAeS.ZeroFill(176, 184, drCPF[1]["CPFAWAGE"].ToString(), 2, true, negative));
                        //185-193
                        sb.Append(objIRAeS.ZeroFill(185, 193, drCPF[1]["CPFAER"].ToString(), 2, true, negative));
                        //194-202
                        sb.Append(objIRAeS.ZeroFill(194, 202, drCPF[1]["CPFAEE"].ToString(), 2, true, negative));

                        // Row 1 took columns 149-202. Its amounts are folded into the totals
                        // before row 2 is written.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[1]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[1]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[1]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[1]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[1]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[1]["CPFAEE"]);

                        //203-211
                        sb.Append(objIRAeS.ZeroFill(203, 211, drCPF[2]["CPFOWAGE"].ToString(), 2, true, negative));
                        //212-220
                        sb.Append(objIRAeS.ZeroFill(212, 220, drCPF[2]["ERCPF"].ToString(), 2, true, negative));
                        //221-229
                        sb.Append(objIRAeS.ZeroFill(221, 229, drCPF[2]["EECPF"].ToString(), 2, true, negative));
                        //230-238
                        sb.Append(objIRAeS.ZeroFill(230, 238, drCPF[2]["CPFAWAGE"].ToString(), 2, true, negative));
                        //239-247
                        sb.Append(objIRAeS.ZeroFill(239, 247, drCPF[2]["CPFAER"].ToString(), 2, true, negative));
                        //248-256
                        sb.Append(objIRAeS.ZeroFill(248, 256, drCPF[2]["CPFAEE"].ToString(), 2, true, negative));

                        // Row 2 took 203-256. Each group of six additions mirrors the six appends
                        // above it, so the totals and the printed rows draw on the same cells.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[2]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[2]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[2]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[2]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[2]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[2]["CPFAEE"]);

                        //257-265
                        sb.Append(objIRAeS.ZeroFill(257, 265, drCPF[3]["CPFOWAGE"].ToString(), 2, true, negative));
                        //266-274
                        sb.Append(objIRAeS.ZeroFill(266, 274, drCPF[3]["ERCPF"].ToString(), 2, true, negative));
                        //275-283
                        sb.Append(objIRAeS.ZeroFill(275, 283, drCPF[3]["EECPF"].ToString(), 2, true, negative));
                        //284-292
                        sb.Append(objIRAeS.ZeroFill(284, 292, drCPF[3]["CPFAWAGE"].ToString(), 2, true, negative));
                        //293-301
                        sb.Append(objIRAeS.ZeroFill(293, 301, drCPF[3]["CPFAER"].ToString(), 2, true, negative));
                        //302-310
                        sb.Append(objIRAeS.ZeroFill(302, 310, drCPF[3]["CPFAEE"].ToString(), 2, true, negative));

                        // Row 3 took 257-310.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[3]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[3]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[3]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[3]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[3]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[3]["CPFAEE"]);

                        //311-319
                        sb.Append(objIRAeS.ZeroFill(311, 319, drCPF[4]["CPFOWAGE"].ToString(), 2, true, negative));
                        //320-328
                        sb.Append(objIRAeS.ZeroFill(320, 328, drCPF[4]["ERCPF"].ToString(), 2, true, negative));
                        //329-337
                        sb.Append(objIRAeS.ZeroFill(329, 337, drCPF[4]["EECPF"].ToString(), 2, true, negative));
                        //338-346
                        sb.Append(objIRAeS.ZeroFill(338, 346, drCPF[4]["CPFAWAGE"].ToString(), 2, true, negative));
                        //347-355
                        sb.Append(objIRAeS.ZeroFill(347, 355, drCPF[4]["CPFAER"].ToString(), 2, true, negative));
                        //356-364
                        sb.Append(objIRAeS.ZeroFill(356, 364, drCPF[4]["CPFAEE"].ToString(), 2, true, negative));

                        // Row 4 took 311-364. The totals stay decimal, so nothing is rounded until
                        // the Math.Ceiling calls on the final sums.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[4]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[4]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[4]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[4]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[4]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[4]["CPFAEE"]);

                        //365-373
                        sb.Append(objIRAeS.ZeroFill(365, 373, drCPF[5]["CPFOWAGE"].ToString(), 2, true, negative));
                        //374-382
                        sb.Append(objIRAeS.ZeroFill(374, 382, drCPF[5]["ERCPF"].ToString(), 2, true, negative));
                        //383-391
                        sb.Append(objIRAeS.ZeroFill(383, 391, drCPF[5]["EECPF"].ToString(), 2, true, negative));
                        //392-400
                        sb.Append(objIRAeS.ZeroFill(392, 400, drCPF[5]["CPFAWAGE"].ToString(), 2, true, negative));
                        //401-409
                        sb.Append(objIRAeS.ZeroFill(401, 409, drCPF[5]["CPFAER"].ToString(), 2, true, negative));
                        //410-418
                        sb.Append(objIRAeS.ZeroFill(410, 418, drCPF[5]["CPFAEE"].ToString(), 2, true, negative));

                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[5]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[5]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[5]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[5]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[5]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[5]["CPFAEE"]);

                        //419-427
                        sb.Append(objIRAeS.ZeroFill(419, 427, drCPF[6]["CPFOWAGE"].ToString(), 2, true, negative));
                        //428-436
                        sb.Append(objIRAeS.ZeroFill(428, 436, drCPF[6]["ERCPF"].ToString(), 2, true, negative));
                        //437-445
                        sb.Append(objIRAeS.ZeroFill(437, 445, drCPF[6]["EECPF"].ToString(), 2, true, negative));
                        //446-454
                        sb.Append(objIRAeS.ZeroFill(446, 454, drCPF[6]["CPFAWAGE"].ToString(), 2, true, negative));
                        //455-463
                        sb.Append(objIRAeS.ZeroFill(455, 463, drCPF[6]["CPFAER"].ToString(), 2, true, negative));
                        //464-472
                        sb.Append(objIRAeS.ZeroFill(464, 472, drCPF[6]["CPFAEE"].ToString(), 2, true, negative));

                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[6]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[6]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[6]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[6]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[6]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[6]["CPFAEE"]);

                        //473-481
                        sb.Append(objIRAeS.ZeroFill(473, 481, drCPF[7]["CPFOWAGE"].ToString(), 2, true, negative));
                        //482-490
                        sb.Append(objIRAeS.ZeroFill(482, 490, drCPF[7]["ERCPF"].ToString(), 2, true, negative));
                        //491-499
                        sb.Append(objIRAeS.ZeroFill(491, 499, drCPF[7]["EECPF"].ToString(), 2, true, negative));
                        //500-508
                        sb.Append(objIRAeS.ZeroFill(500, 508, drCPF[7]["CPFAWAGE"].ToString(), 2, true, negative));
                        //509-517
                        sb.Append(objIRAeS.ZeroFill(509, 517, drCPF[7]["CPFAER"].ToString(), 2, true, negative));
                        //518-526
                        sb.Append(objIRAeS.ZeroFill(518, 526, drCPF[7]["CPFAEE"].ToString(), 2, true, negative));

                        // Rows 5 to 7 have taken columns 365-526 by here, each block keeping the
                        // CPFOWAGE to CPFAEE field order.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[7]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[7]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[7]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[7]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[7]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[7]["CPFAEE"]);

                        //527-535
                        sb.Append(objIRAeS.ZeroFill(527, 535, drCPF[8]["CPFOWAGE"].ToString(), 2, true, negative));
                        //536-544
                        sb.Append(objIRAeS.ZeroFill(536, 544, drCPF[8]["ERCPF"].ToString(), 2, true, negative));
                        //545-553
                        sb.Append(objIRAeS.ZeroFill(545, 553, drCPF[8]["EECPF"].ToString(), 2, true, negative));
                        //554-562
                        sb.Append(objIRAeS.ZeroFill(554, 562, drCPF[8]["CPFAWAGE"].ToString(), 2, true, negative));
                        //563-571
                        sb.Append(objIRAeS.ZeroFill(563, 571, drCPF[8]["CPFAER"].ToString(), 2, true, negative));
                        //572-580
                        sb.Append(objIRAeS.ZeroFill(572, 580, drCPF[8]["CPFAEE"].ToString(), 2, true, negative));

                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[8]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[8]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[8]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[8]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[8]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[8]["CPFAEE"]);

                        //581-589
                        sb.Append(objIRAeS.ZeroFill(581, 589, drCPF[9]["CPFOWAGE"].ToString(), 2, true, negative));
                        //590-598
                        sb.Append(objIRAeS.ZeroFill(590, 598, drCPF[9]["ERCPF"].ToString(), 2, true, negative));
                        //599-607
                        sb.Append(objIRAeS.ZeroFill(599, 607, drCPF[9]["EECPF"].ToString(), 2, true, negative));
                        //608-616
                        sb.Append(objIRAeS.ZeroFill(608, 616, drCPF[9]["CPFAWAGE"].ToString(), 2, true, negative));
                        //617-625
                        sb.Append(objIRAeS.ZeroFill(617, 625, drCPF[9]["CPFAER"].ToString(), 2, true, negative));
                        //626-634
                        sb.Append(objIRAeS.ZeroFill(626, 634, drCPF[9]["CPFAEE"].ToString(), 2, true, negative));

                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[9]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[9]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[9]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[9]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[9]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[9]["CPFAEE"]);

                        //635-643
                        sb.Append(objIRAeS.ZeroFill(635, 643, drCPF[10]["CPFOWAGE"].ToString(), 2, true, negative));
                        //644-652
                        sb.Append(objIRAeS.ZeroFill(644, 652, drCPF[10]["ERCPF"].ToString(), 2, true, negative));
                        //653-661
                        sb.Append(objIRAeS.ZeroFill(653, 661, drCPF[10]["EECPF"].ToString(), 2, true, negative));
                        //662-670
                        sb.Append(objIRAeS.ZeroFill(662, 670, drCPF[10]["CPFAWAGE"].ToString(), 2, true, negative));
                        //671-679
                        sb.Append(objIRAeS.ZeroFill(671, 679, drCPF[10]["CPFAER"].ToString(), 2, true, negative));
                        //680-688
                        sb.Append(objIRAeS.ZeroFill(680, 688, drCPF[10]["CPFAEE"].ToString(), 2, true, negative));

                        // Row 10 took 635-688, which leaves 689-742 for the last required row.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[10]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[10]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[10]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[10]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[10]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[10]["CPFAEE"]);

                        //689-697
                        sb.Append(objIRAeS.ZeroFill(689, 697, drCPF[11]["CPFOWAGE"].ToString(), 2, true, negative));
                        //698-706
                        sb.Append(objIRAeS.ZeroFill(698, 706, drCPF[11]["ERCPF"].ToString(), 2, true, negative));
                        //707-715
                        sb.Append(objIRAeS.ZeroFill(707, 715, drCPF[11]["EECPF"].ToString(), 2, true, negative));
                        //716-724
                        sb.Append(objIRAeS.ZeroFill(716, 724, drCPF[11]["CPFAWAGE"].ToString(), 2, true, negative));
                        //725-733
                        sb.Append(objIRAeS.ZeroFill(725, 733, drCPF[11]["CPFAER"].ToString(), 2, true, negative));
                        //734-742
                        sb.Append(objIRAeS.ZeroFill(734, 742, drCPF[11]["CPFAEE"].ToString(), 2, true, negative));

                        // After this last addition the totals cover drCPF[0] to drCPF[11]; rows
                        // beyond the twelfth are neither written nor summed. The totals go into
                        // columns 743-784 with 0 decimals. Only the two employee amounts pass
                        // through Math.Ceiling, so an EECPF sum of 1234.20 is written from 1235.
                        hdAmnt_01 = hdAmnt_01 + Convert.ToDecimal(drCPF[11]["CPFOWAGE"]);
                        hdAmnt_02 = hdAmnt_02 + Convert.ToDecimal(drCPF[11]["ERCPF"]);
                        hdAmnt_03 = hdAmnt_03 + Convert.ToDecimal(drCPF[11]["EECPF"]);
                        hdAmnt_04 = hdAmnt_04 + Convert.ToDecimal(drCPF[11]["CPFAWAGE"]);
                        hdAmnt_05 = hdAmnt_05 + Convert.ToDecimal(drCPF[11]["CPFAER"]);
                        hdAmnt_06 = hdAmnt_06 + Convert.ToDecimal(drCPF[11]["CPFAEE"]);

                        //743-749
                        sb.Append(objIRAeS.ZeroFill(743, 749, hdAmnt_01.ToString(), 0, true, negative));
                        //750-756
                        sb.Append(objIRAeS.ZeroFill(750, 756, hdAmnt_02.ToString(), 0, true, negative));
                        //757-763
                        sb.Append(objIRAeS.ZeroFill(757, 763, Math.Ceiling(hdAmnt_03).ToString(), 0, true, negative));
                        //764-770
                        sb.Append(objIRAeS.ZeroFill(764, 770, hdAmnt_04.ToString(), 0, true, negative));
                        //771-777
                        sb.Append(objIRAeS.ZeroFill(771, 777, hdAmnt_05.ToString(), 0, true, negative));
                        //778-784
                        sb.Append(objIRAeS.ZeroFill(778, 784, Math.Ceiling(hdAmnt_06).ToString(), 0, true, negative));

                        //785-792
                        sb.Append(objIRAeS.SpaceFill(785, 792, objIRAeS.GetDateTimeString(drAddRec[0]["OVERSEA_FROM"].ToString())));
                        //793-800
                        sb.Append(objIRAeS.SpaceFill(793, 800, objIRAeS.GetDateTimeString(drAddRec[0]["OVERSEA_TO"].ToString())));
                        //801
                        sb.Append(objIRAeS.SpaceFill(801, 801, drAddRec[0]["OVERSEA_CONTRIBUTE"].ToString()));
                        //802
                        sb.Append(objIRAeS.SpaceFill(802, 802, " "));

                        // Columns 785-802 hold the two overseas dates and the overseas flag from
                        // the additional record, followed by one blank. strCapping becomes "Y"
                        // only when column 803 is written as "Y", and column 804 depends on it.
                        string strCapping = String.Empty;
                        //803
                        if (drAddRec[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                        {
                            // A renouncement date on or after 1 January two years before
                            // item.sYear sets column 803. For example, sYear 2016 gives the
                            // cut-off 01/01/2014, and with day and month both 01 the cut-off reads
                            // the same whatever the culture's date order. Convert.ToInt16 throws
                            // if sYear is not numeric.
                            if (Convert.ToDateTime(drAddRec[0]["RENOUNCEMENT_SPR"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2)))
                            {
                                sb.Append(objIRAeS.SpaceFill(803, 803, "Y"));
                                strCapping = "Y";
                            }
                            else
                            {
                                // An older renouncement date leaves column 803 blank without
                                // PR_APPROVE_DATE being consulted.
                                sb.Append(objIRAeS.SpaceFill(803, 803, ""));
                            }
                        }
                        else if (dr["PR_APPROVE_DATE"].ToString().Trim() == "")
                            sb.Append(objIRAeS.SpaceFill(803, 803, ""));
                        else
                        {
                            // Without a renouncement date, the PR approval date is tested against
                            // the same cut-off.
                            if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]) >= Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2)))
                            {
                                sb.Append(objIRAeS.SpaceFill(803, 803, "Y"));
                                strCapping = "Y";
                            }
                            else
                            {
                                sb.Append(objIRAeS.SpaceFill(803, 803, ""));
                            }
                        }


                        // The stored status was read before the assignments above ran.

                        if (sPR_CONT_STATUS != string.Empty)
                        {
                            // With a saved status, column 804 stays blank unless 803 was "Y". In
                            // that case "1" maps to "Y", "2" to "N" and any other value to blank.
                            // Without a saved status, 804 is blank when there is no approval date
                            // or 803 is blank, and otherwise the test below decides it.
                            if (strCapping == string.Empty)
                                sb.Append(objIRAeS.SpaceFill(804, 804, ""));
                            else if (sPR_CONT_STATUS == "1")
                                sb.Append(objIRAeS.SpaceFill(804, 804, "Y"));
                            else if (sPR_CONT_STATUS == "2")
                                sb.Append(objIRAeS.SpaceFill(804, 804, "N"));
                            else
                                sb.Append(objIRAeS.SpaceFill(804, 804, ""));
                        }
                        else if (dr["PR_APPROVE_DATE"].ToString().Trim() == "")
                            sb.Append(objIRAeS.SpaceFill(804, 804, ""));
                        else if (strCapping == string.Empty)
                            sb.Append(objIRAeS.SpaceFill(804, 804, ""));
                        else
                        {
                            // "Y" needs an approval year after 1900 and a FUND_LEVY that trims to
                            // exactly "PR_ER". Any other FUND_LEVY, or an approval date in 1900 or
                            // earlier, gives "N".
                            if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]).Year > 1900 && (dr["FUND_LEVY"].ToString().Trim() == "PR_ER"))
                            {
                                sb.Append(objIRAeS.SpaceFill(804, 804, "Y"));
                            }
                            else
                                sb.Append(objIRAeS.SpaceFill(804, 804, "N"));
                        }

                        //805-811
                        sb.Append(objIRAeS.ZeroFill(805, 811, ERCPF_VOL.ToString(), true, negative));
                        //812-818
                        sb.Append(objIRAeS.ZeroFill(812, 818, EECPF_VOL.ToString(), true, negative));

                        //819-825
                        sb.Append(objIRAeS.ZeroFill(819, 825, drCPFrefund[0]["ADD_WAGES"].ToString(), true, negative));
                        //826-833
                        sb.Append(objIRAeS.SpaceFill(826, 833, objIRAeS.GetDateTimeString(drCPFrefund[0]["ADD_FROM_DATE"].ToString())));
                        //834-841
                        sb.Append(objIRAeS.SpaceFill(834, 841, objIRAeS.GetDateTimeString(drCPFrefund[0]["ADD_TO_DATE"].ToString())));
                        //842-849
                        sb.Append(objIRAeS.SpaceFill(842, 849, objIRAeS.GetDateTimeString(drCPFrefund[0]["ADD_PAY_DATE"].ToString())));

                        //850-856
                        sb.Append(objIRAeS.ZeroFill(850, 856, drCPFrefund[0]["ER_REFUND"].ToString(), true, negative));
                        //857-863
                        sb.Append(objIRAeS.ZeroFill(857, 863, drCPFrefund[0]["ER_INT"].ToString(), true, negative));
                        //864-871
                        sb.Append(objIRAeS.SpaceFill(864, 871, objIRAeS.GetDateTimeString(drCPFrefund[0]["REFUND_ER_DATE"].ToString())));
                        //872-878
                        sb.Append(objIRAeS.ZeroFill(872, 878, drCPFrefund[0]["EE_REFUND"].ToString(), true, negative));
                        //879-885
                        sb.Append(objIRAeS.ZeroFill(879, 885, drCPFrefund[0]["EE_INT"].ToString(), true, negative));
                        //886-893
                        sb.Append(objIRAeS.SpaceFill(886, 893, objIRAeS.GetDateTimeString(drCPFrefund[0]["REFUND_EE_DATE"].ToString())));

                        //894-900
                        sb.Append(objIRAeS.ZeroFill(894, 900, drCPFrefund[1]["ADD_WAGES"].ToString(), true, negative));
                        //901-908
                        sb.Append(objIRAeS.SpaceFill(901, 908, objIRAeS.GetDateTimeString(drCPFrefund[1]["ADD_FROM_DATE"].ToString())));
                        //909-916
                        sb.Append(objIRAeS.SpaceFill(909, 916, objIRAeS.GetDateTimeString(drCPFrefund[1]["ADD_TO_DATE"].ToString())));
                        //917-924
                        sb.Append(objIRAeS.SpaceFill(917, 924, objIRAeS.GetDateTimeString(drCPFrefund[1]["ADD_PAY_DATE"].ToString())));

                        //925-931
                        sb.Append(objIRAeS.ZeroFill(925, 931, drCPFrefund[1]["ER_REFUND"].ToString(), true, negative));
                        //932-938
                        sb.Append(objIRAeS.ZeroFill(932, 938, drCPFrefund[1]["ER_INT"].ToString(), true, negative));
                        //939-946
                        sb.Append(objIRAeS.SpaceFill(939, 946, objIRAeS.GetDateTimeString(drCPFrefund[1]["REFUND_ER_DATE"].ToString())));
                        //947-953
                        sb.Append(objIRAeS.ZeroFill(947, 953, drCPFrefund[1]["EE_REFUND"].ToString(), true, negative));
                        //954-960
                        sb.Append(objIRAeS.ZeroFill(954, 960, drCPFrefund[1]["EE_INT"].ToString(), true, negative));
                        //961-968
                        sb.Append(objIRAeS.SpaceFill(961, 968, objIRAeS.GetDateTimeString(drCPFrefund[1]["REFUND_EE_DATE"].ToString())));

                        //969-975
                        sb.Append(objIRAeS.ZeroFill(969, 975, drCPFrefund[2]["ADD_WAGES"].ToString(), true, negative));
                        //976-983
                        sb.Append(objIRAeS.SpaceFill(976, 983, objIRAeS.GetDateTimeString(drCPFrefund[2]["ADD_FROM_DATE"].ToString())));
                        //984-991
                        sb.Append(objIRAeS.SpaceFill(984, 991, objIRAeS.GetDateTimeString(drCPFrefund[2]["ADD_TO_DATE"].ToString())));
                        //992-999
                        sb.Append(objIRAeS.SpaceFill(992, 999, objIRAeS.GetDateTimeString(drCPFrefund[2]["ADD_PAY_DATE"].ToString())));

                        //1000-1006
                        sb.Append(objIRAeS.ZeroFill(1000, 1006, drCPFrefund[2]["ER_REFUND"].ToString(), true, negative));
                        //1007-1013
                        sb.Append(objIRAeS.ZeroFill(1007, 1013, drCPFrefund[2]["ER_INT"].ToString(), true, negative));
                        //1014-1021
                        sb.Append(objIRAeS.SpaceFill(1014, 1021, objIRAeS.GetDateTimeString(drCPFrefund[2]["REFUND_ER_DATE"].ToString())));
                        //1022-1028
                        sb.Append(objIRAeS.ZeroFill(1022, 1028, drCPFrefund[2]["EE_REFUND"].ToString(), true, negative));
                        //1029-1035
                        sb.Append(objIRAeS.ZeroFill(1029, 1035, drCPFrefund[2]["EE_INT"].ToString(), true, negative));
                        //1036-1043
                        sb.Append(objIRAeS.SpaceFill(1036, 1043, objIRAeS.GetDateTimeString(drCPFrefund[2]["REFUND_EE_DATE"].ToString())));

                        //1044-1150
                        sb.Append(objIRAeS.SpaceFill(1044, 1150, " "));
                        //1151-1200
                        sb.Append(objIRAeS.SpaceFill(1151, 1200, " "));

                        // The record now reaches column 1200. Columns 805-818 carry ERCPF_VOL then
                        // EECPF_VOL, 819-1043 hold three 75-column refund blocks from drCPFrefund
                        // rows 0 to 2, and 1044-1200 are blank. The record ending follows the same
                        // format rule as the header.
                        if (this.sFormat.ToUpper() == "EINCOMETAXAPI")
                        {
                            sb.Append("\\r\\n");
                        }
                        else
                        {
                            sb.Append("\r\n");
                        }
                        // empcode, id, document (IR8S) added to the employee list

                        if (this.sFormat.ToUpper() == "EINCOMETAXAPI")
                        {
                            // Only in the EINCOMETAXAPI format is each written employee recorded
                            // in dtIrasDataEmpNo with its code, ID and document type. Employees
                            // without a detail record are not added.
                            DataRow drrow = dtIrasDataEmpNo.NewRow();
                            drrow["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                            // ID takes NEW_IC, which is blank for an employee identified only by a
                            // work permit number.
                            drrow["ID"] = dr["NEW_IC"].ToString().Trim();
                            drrow["DOCUMENTID"] = "IR8S";

                            // ACTIVE is "T" when the session query and the user query joined
                            // together are non-empty, that is, when either part holds any text,
                            // and "F" otherwise.
                            if (EPayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                            {
                                drrow["ACTIVE"] = "T";
                            }
                            else
                            {
                                drrow["ACTIVE"] = "F";
                            }
                            dtIrasDataEmpNo.Rows.Add(drrow);
                        }
                    }
                }
            }
            #endregion

            // total_8s is the IR8S row count minus only the all-zero employees. For example, 10
            // rows with 3 all-zero employees give "7", and that count includes any employee passed
            // over for having fewer than twelve CPF rows.
            this.Session["total_8s"] = (dt_IR8S.Rows.Count - iTotalWithoutLines).ToString();

            // Output is published only when at least one employee fell outside the all-zero case.
            // The builder then goes onto sbList, and the file name from txtIR8S goes onto
            // fileNameLsit, adding one entry to each list.
            if (dt_IR8S != null && dt_IR8S.Rows.Count > 0 && dt_IR8S.Rows.Count - iTotalWithoutLines > 0)
            {
                sbList.Add(sb);
                fileNameLsit.Add(this.txtIR8S.Text);

                if (this.sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // For the API format, the whole text, header included, is also stored as one
                    // dtIrasData row. NAME is "S" and TOTAL is the IR8S row count, not the number
                    // of written records.
                    DataRow drrow = dtIrasData.NewRow();
                    drrow["DATA"] = sb.ToString();
                    drrow["NAME"] = "S";
                    drrow["TOTAL"] = dt_IR8S.Rows.Count;

                    dtIrasData.Rows.Add(drrow);
                }
            }
            else
            {
                // Otherwise the header record already in sb is discarded, so a caller holding this
                // builder sees no text.
                sb.Clear();
            }

            // True here means validation passed, whether or not any file content was produced.
            return true;
        }
      
    }
}
