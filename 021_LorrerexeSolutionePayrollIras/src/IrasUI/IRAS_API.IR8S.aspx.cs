/*
 * Builds a fixed-width text submission: one header line for each company row from the header
 * query, then one 1200-position line for each employee who has CPF rows and a nonzero voluntary
 * contribution or refund wage. Before it writes anything, it checks every header row and every
 * employee row, logs each problem through ErrorLog and returns false if any check failed, so one
 * run reports all errors together. GeteSubmissionHeader returns the company rows, and
 * GetIR8SParameter fills DbConn.dbDataSet with the named tables that the employee loop reads. The
 * finished text goes to sbList and fileNameLsit, and in the EINCOMETAXAPI format it also goes into
 * rows of dtIrasData and dtIrasDataEmpNo. PadBlankRows fills out short row arrays so the code can
 * index fixed slots.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using System.Text;
using Lorrerex.DbUtil;
using System.Web.SessionState;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Iras;
using FlexCel.XlsAdapter;
using Aspose.Cells;
using System.Security.Authentication;
using System.Net.Security;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_API : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Returns false when header or employee checks fail, true otherwise, and throws when the
        /// parameter query fails. True does not mean any text was produced: an empty main table, or
        /// only employees with zero amounts, both give true with nothing added to sbList. The two
        /// DataTable arguments default to null but are written to in the EINCOMETAXAPI format, so
        /// callers using that format must pass tables with the columns set below.
        /// </summary>
        private bool GetIR8S2015(CommonClass item, DataTable dtIrasData = null, DataTable dtIrasDataEmpNo = null)
        {
            // The item object is passed to both queries below, so these selections must be set
            // before the first call.
            item.sEmployeeList = this.Api_IR8S_All;
            item.sEmp2 = this.Api_IR8S_All;
            item.sEmpAll_SP = this.Api_IR8S;
            // Replaces the data set so the lookups by table name at the parameter step see only
            // tables loaded during this call.
            DbConn.dbDataSet = new DataSet();
            IRAS_REPORT iras = new IRAS_REPORT();
            IRAS_eSubmission IRASeSubmission = new IRAS_eSubmission();
            string sPrefix = string.Empty;
            bool bFlag = false;
            // Read once and passed to every ZeroFill call, so all amount fields in the file share
            // the same negative-amount handling.
            bool bNegativeAmt = item.IsNegative;
            DataTable dtSoComNew = new DataTable();
            // The header rows come back through the ref parameter dtSoComNew. Each of its rows
            // later becomes one header line.
            bResult = iras.GeteSubmissionHeader(ref DbConn, false, item, ref dtSoComNew);
            if (!bResult)
            {
                // Shows the database error on the page and closes the connection.
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                this.CloseDB();
            }
            StringBuilder sb = new StringBuilder();
            // Every check runs for every header row, and each check only sets bFlag, so all header
            // problems are logged before the method returns at the bFlag test.
            foreach (DataRow CRow in dtSoComNew.Rows)
            {
                // Each value is trimmed before the compare, so a value with spaces around one of
                // the allowed codes still passes.
                if (CRow["COMPANY_TYPE"].ToString().Trim() != "1" && CRow["COMPANY_TYPE"].ToString().Trim() != "4" && CRow["COMPANY_TYPE"].ToString().Trim() != "5" && CRow["COMPANY_TYPE"].ToString().Trim() != "6" && CRow["COMPANY_TYPE"].ToString().Trim() != "9")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Source must be: 1=Mindef, 4=Government Department, 5=Statutory Board, 6=Private Sector, 9=Other", "HEADER", "2");
                    bFlag = true;
                }
                // Only years too far ahead are rejected. If the current year is Y, then Y+1 passes
                // and Y+2 fails. No lower limit is enforced here.
                if (Convert.ToInt16(CRow["YEAR"]) > DateTime.Now.Year + 1)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Year can be 2 back years, 1 current and 1 advance year", "HEADER", "3");
                    bFlag = true;
                }
                // Because && binds tighter than ||, this reads as "not one of the six codes, or
                // blank". Any trimmed value outside 7, 8, A, I, G and U is logged.
                if (CRow["PAYER_ID"].ToString().Trim() != "7" && CRow["PAYER_ID"].ToString().Trim() != "8" && CRow["PAYER_ID"].ToString().Trim() != "A" && CRow["PAYER_ID"].ToString().Trim() != "I" && CRow["PAYER_ID"].ToString().Trim() != "G" && CRow["PAYER_ID"].ToString().Trim() != "U" || CRow["PAYER_ID"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Organization ID Type should be: 7,8,A,I,G,U", "HEADER", "4");
                    bFlag = true;
                }
                if (CRow["REGISTRATIONNUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Company registration number cannot be blank and must not have preceding spaces(s)", "HEADER", "5");
                    bFlag = true;
                }
                // The blank test comes first so that Substring(0, 1) is only reached on a
                // non-empty value. Substring on an empty string would throw. The second test
                // catches a leading space that Trim would otherwise hide.
                if (CRow["AUTHORISED_PERSON"].ToString().Trim() == "" || CRow["AUTHORISED_PERSON"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Authorised: must not be blank, must not have preceding space(s)", "HEADER", "6");
                    bFlag = true;
                }
                if (CRow["COMPANYNAME"].ToString().Trim() == "" || CRow["COMPANYNAME"].ToString().Substring(0, 1) == " ")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Name of Employer: must not be blank, must not have preceding space(s)", "HEADER", "8");
                    bFlag = true;
                }
                if (CRow["PHONENUMBER"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Telephone number cannot be blank.", "HEADER", "7");
                    bFlag = true;
                }
                if (CRow["EMAIL_ADDR"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.APPENDIX8A, "Email address cannot be blank.", "HEADER", "6");
                    bFlag = true;
                }
            }
            // Header errors stop the run before the employee data is even loaded.
            if (bFlag)
            {
                return false;
            }
            // Loads the employee tables into DbConn.dbDataSet. Unlike the header step, a failure
            // here throws with the database message.
            bResult = iras.GetIR8SParameter(ref DbConn, false, item);
            if (!bResult)
            {
                this.CloseDB();
                throw new Exception(DbConn.ErrMsg);
            }
            // Tables are fetched by name. A name the query did not produce gives null, which each
            // use below checks before selecting from it.
            DataTable dtIRMain = DbConn.dbDataSet.Tables["dt_IR8S_MAIN"];
            DataTable dtCpf = DbConn.dbDataSet.Tables["dt_CPF"];
            DataTable dtAdRec = DbConn.dbDataSet.Tables["dt_additional_rec"];
            DataTable dtCpf2 = DbConn.dbDataSet.Tables["dtCPF_CPF"];
            DataTable dtRefund = DbConn.dbDataSet.Tables["dt_Refund"];
            DataRow[] drCpf = null;
            DataRow[] drAdR = null;
            DataRow[] drCc = null;
            DataRow[] drRef = null;
            // With no employees, the method succeeds without writing a header line and without
            // adding anything to sbList.
            if ((dtIRMain == null) || (dtIRMain.Rows.Count == 0)) return true;

            // This first pass only validates. Like the header pass, it logs every problem for
            // every employee before the single bFlag return.
            foreach (DataRow dr in dtIRMain.Rows)
            {
                //id type and No
                if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "[ID Type, ID No] NRIC/FIN or WORK PERMIT NUMBER cannot be blank.", dr["EMP_NO"].ToString(), "2 and 3");
                    bFlag = true;
                }
                // When NEW_IC is present, only the NRIC check runs. The passport and work permit
                // checks apply only when NEW_IC is blank.
                if (dr["NEW_IC"].ToString().Trim() == "")
                {
                    if (dr["PASSPORT_NO"].ToString().Trim() != "")
                    {
                        if (dr["OCCUPATION"].ToString().Trim() != string.Empty)
                        {
                            // The match is case-sensitive and needs the text DIRECTOR or SEAMAN
                            // in the occupation. A blank occupation skips this check.
                            if (!dr["OCCUPATION"].ToString().Trim().Contains("DIRECTOR") && !dr["OCCUPATION"].ToString().Trim().Contains("SEAMAN"))
                            {
                                ErrorLog(ErrorModule.IR8B, "ID Type (Passport - 6) for non-resident director and seaman only.", dr["EMP_NO"].ToString(), "2 and 3");
                                bFlag = true;
                            }
                        }
                    }
                    // The work permit number is checked only when there is no NEW_IC, matching the
                    // record writer, which uses this number as the ID in that case.
                    if (dr["EMP_PASS_AC_NO"].ToString().Trim() != "")
                    {
                        //WP VALIDATION
                        bool wpresult = IRASeSubmission.ValidateWp(dr["EMP_PASS_AC_NO"].ToString().Trim());
                        if (!wpresult)
                        {
                            ErrorLog(ErrorModule.IR8B, "Invalid Work Permit format. Format must be  [N NNNNNNNC]", dr["EMP_NO"].ToString(), "3");
                            bFlag = true;
                        }
                    }
                }
                else
                {
                    //NRIC VALIDATION
                    bool nricresult = IRASeSubmission.ValidateNRIC(dr["NEW_IC"].ToString().Trim());
                    if (!nricresult)
                    {
                        ErrorLog(ErrorModule.IR8B, "Invalid NRIC format. Prefix must be S/T/F/G", dr["EMP_NO"].ToString(), "3");
                        bFlag = true;
                    }
                }

                // CheckValidChars returns a message when the name has a disallowed character and
                // an empty string when it does not. The message itself is logged as the error
                // text.
                sPrefix = CheckValidChars("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                if (!string.IsNullOrEmpty(sPrefix))
                {
                    ErrorLog(ErrorModule.IR8B, sPrefix, dr["EMP_NO"].ToString(), "0");
                    bFlag = true;
                }
                // The blank check uses the trimmed name, so a name of only spaces is rejected
                // here.
                if (dr["EMP_NAME"].ToString().Trim() == "")
                {
                    ErrorLog(ErrorModule.IR8B, "Employee Name cannot be blank or with preceding space(s)", dr["EMP_NO"].ToString(), "4");
                    bFlag = true;
                }
            }

            if (bFlag)
            {
                return false;
            }

            //SET PARAMETER INTO TEXTFILE
            string sBatch = ddlBatchIndi.SelectedValue;
            if (sBatch == "J")//ADVANCE
                sBatch = "A";


            // Writes one header line for each company row. The start and end positions follow on
            // from each other from 1 to 1200, so every header line is 1200 positions wide plus its
            // line ending.
            foreach (DataRow CRow in dtSoComNew.Rows)
            {
                sb.Append(IRASeSubmission.SpaceFill(1, 1, "0"));//0
                sb.Append(IRASeSubmission.SpaceFill(2, 2, CRow["COMPANY_TYPE"].ToString().Trim()));//SOURCE OF DATA
                sb.Append(IRASeSubmission.SpaceFill(3, 6, CRow["YEAR"].ToString().Trim()));//YEAR OF ASSESMENT
                sb.Append(IRASeSubmission.SpaceFill(7, 7, CRow["PAYER_ID"].ToString().Trim()));//ORG_ID_TYPE 
                sb.Append(IRASeSubmission.SpaceFill(8, 19, CRow["REGISTRATIONNUMBER"].ToString().Trim()));//COMPANY RESERATION NUMBER
                sb.Append(IRASeSubmission.SpaceFill(20, 49, CRow["AUTHORISED_PERSON"].ToString().Trim()));//AUTHORISED PERSON
                sb.Append(IRASeSubmission.SpaceFill(50, 79, CRow["DESIGNATION"].ToString().Trim()));//DESIGNATION
                sb.Append(IRASeSubmission.SpaceFill(80, 139, CRow["COMPANYNAME"].ToString().Trim()));//COMPANY NAME
                sb.Append(IRASeSubmission.SpaceFill(140, 159, CRow["PHONENUMBER"].ToString().Trim()));//TEL NO
                sb.Append(IRASeSubmission.SpaceFill(160, 219, CRow["EMAIL_ADDR"].ToString().Trim()));//EMAIL
                sb.Append(IRASeSubmission.SpaceFill(220, 220, sBatch));//BATCH INDI ALL="A",ADVANCE="J",CORRECTION="O"
                // The submission date is today's short date string, converted by GetDateTimeString
                // into the eight-position date field.
                sb.Append(IRASeSubmission.SpaceFill(221, 228, IRASeSubmission.GetDateTimeString(DateTime.Now.ToShortDateString())));//DATE OF SUBMISSION
                sb.Append(IRASeSubmission.SpaceFill(229, 258, ""));//PAYER CODE FROM eHEALTH
                sb.Append(IRASeSubmission.SpaceFill(259, 268, "IR8S"));//DOC TYPE
                // Pads positions 269 to 1200 so the header matches the fixed record width of the
                // detail lines.
                sb.Append(IRASeSubmission.SpaceFill(269, 1200, ""));//FILLER
                //NEW LINE
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sb.Append(@"\r\n");
                else
                    sb.Append("\r\n");
            }

            // emp_ctr counts employees skipped because all three amounts are zero. iFinalCount
            // counts the records actually written. Employees skipped for having no CPF rows go
            // into neither count.
            int emp_ctr = 0;
            int iFinalCount = 0;
            foreach (DataRow dr in dtIRMain.Rows)
            {
                // These three totals are reset for each employee. They decide whether the employee
                // gets a record at all.
                double VOLEMP_EE = 0.0;
                double VOLEMP_ER = 0.0;
                double RefWage = 0.0;
                if (dtCpf != null && dtCpf.Rows.Count > 0)
                    drCpf = dtCpf.Select("EMP_CODE='" + dr["EMP_NO"].ToString() + "'");
                if (dtAdRec != null && dtAdRec.Rows.Count > 0)
                    drAdR = dtAdRec.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");
                if (dtCpf2 != null && dtCpf2.Rows.Count > 0)
                    drCc = dtCpf2.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");

                if (dtRefund != null && dtRefund.Rows.Count > 0)
                    drRef = dtRefund.Select("EMP_NO='" + dr["EMP_NO"].ToString() + "'");


                // An employee with no CPF rows is left out of the file and is not added to
                // emp_ctr.
                if (drCpf == null || drCpf.Length == 0)
                    continue;

                if (drRef != null && drRef.Length != 0)
                {
                    // Adds up ADD_WAGES over every refund row, not only the three that are written
                    // later.
                    for (int i = 0; i < drRef.Length; i++)
                    {
                        if (drRef[i]["ADD_WAGES"].ToString() == String.Empty)
                            drRef[i]["ADD_WAGES"] = 0;
                        RefWage += Convert.ToDouble(drRef[i]["ADD_WAGES"]);
                    }
                }

                if (drCc != null && drCc.Length > 0)
                {
                    // The voluntary amounts come from the first matching row only.
                    VOLEMP_EE = Convert.ToDouble(drCc[0]["VOLEMPEE"]);
                    VOLEMP_ER = Convert.ToDouble(drCc[0]["VOLEMPER"]);
                }
                //MSG2021 5.3.7
                if (VOLEMP_EE == 0 && VOLEMP_ER == 0 && RefWage == 0)
                {
                    // For example, if VOLEMPEE and VOLEMPER are 0 and the refund wages add up to
                    // 0, the employee is counted in emp_ctr and gets no record. A refund total of
                    // 150 alone is enough to write the record.
                    emp_ctr++;
                    continue;
                }
                iFinalCount++;
                // Ensures there is at least one additional-info row, so drAdR[0] below is always
                // usable. A blank row reads as empty in each listed column unless the source
                // column has a default.
                drAdR = PadBlankRows(drAdR, dtAdRec, 1, "IS_CAPPING", "PR_CONT_STATUS", "OVERSEA_FROM", "OVERSEA_TO", "OVERSEA_CONTRIBUTE", "RENOUNCEMENT_SPR");
                //record type
                if (drAdR[0]["IS_CAPPING"].ToString().Trim() == "1" || drAdR[0]["IS_CAPPING"].ToString().Trim() == "Y")
                    drAdR[0]["IS_CAPPING"] = "Y";
                else
                    drAdR[0]["IS_CAPPING"] = "N";//CONVERT TO DEFAULT N, ACCEEPT ONLY Y OR N TO STRING

                // Maps the numeric status codes to letters in the row, so "2" becomes "N" and "1"
                // becomes "Y". Other values, including blank, stay as they are for the PR status
                // logic below.
                if (drAdR[0]["PR_CONT_STATUS"].ToString().Trim() == "2")
                    drAdR[0]["PR_CONT_STATUS"] = "N";

                if (drAdR[0]["PR_CONT_STATUS"].ToString().Trim() == "1")
                    drAdR[0]["PR_CONT_STATUS"] = "Y";
                // These totals add up the six CPF columns over the twelve monthly blocks and feed
                // the total fields at positions 743 to 784.
                decimal t_ER_CPF_Wg = 0;
                decimal t_ER_CPF = 0;
                decimal t_EE_CPF = 0;
                decimal t_ER_Wg = 0;
                decimal t_ER_CPF_Top = 0;
                decimal t_EE_CPF_Top = 0;
                sb.Append(IRASeSubmission.SpaceFill(1, 1, "1"));//RECORD TYPE
                // The ID number is NEW_IC when there is one, otherwise the work permit number. The
                // ID type comes from GetIDType for a NEW_IC and is fixed at "4" for a work permit.
                string idNo = dr["NEW_IC"].ToString().Trim() != "" ? dr["NEW_IC"].ToString().Trim() : dr["EMP_PASS_AC_NO"].ToString().Trim();
                sb.Append(IRASeSubmission.SpaceFill(2, 2, dr["NEW_IC"].ToString().Trim() != "" ? IRASeSubmission.GetIDType(idNo) : "4"));//ID TYPE
                sb.Append(IRASeSubmission.SpaceFill(3, 14, idNo));//ID No
                sb.Append(IRASeSubmission.SpaceFill(15, 94, dr["EMP_NAME"].ToString().Trim()));//Employee Name
                {
                    // The first of twelve blocks, indexed 0 to 11. drCpf must therefore hold at
                    // least twelve rows for this employee, and fewer rows end in an
                    // IndexOutOfRangeException. Each block has six 9-position amount fields with
                    // two decimals, so block k starts at 95 + 54k. Block 2, for example, starts at
                    // 95 + 108 = 203.
                    sb.Append(IRASeSubmission.ZeroFill(95, 103, drCpf[0]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(104, 112, drCpf[0]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(113, 121, drCpf[0]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(122, 130, drCpf[0]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(131, 139, drCpf[0]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(140, 148, drCpf[0]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    // The first block sets the totals, and each later block adds to them.
                    t_ER_CPF_Wg = Convert.ToDecimal(drCpf[0]["CPFOWAGE"]);
                    t_ER_CPF = Convert.ToDecimal(drCpf[0]["ERCPF"]);
                    t_EE_CPF = Convert.ToDecimal(drCpf[0]["EECPF"]);
                    t_ER_Wg = Convert.ToDecimal(drCpf[0]["CPFAWAGE"]);
                    t_ER_CPF_Top = Convert.ToDecimal(drCpf[0]["CPFAER"]);
                    t_EE_CPF_Top = Convert.ToDecimal(drCpf[0]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(149, 157, drCpf[1]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(158, 166, drCpf[1]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(167, 175, drCpf[1]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(176, 184, drCpf[1]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(185, 193, drCpf[1]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(194, 202, drCpf[1]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[1]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[1]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[1]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[1]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[1]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[1]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(203, 211, drCpf[2]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(212, 220, drCpf[2]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(221, 229, drCpf[2]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(230, 238, drCpf[2]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(239, 247, drCpf[2]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(248, 256, drCpf[2]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[2]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[2]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[2]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[2]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[2]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[2]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(257, 265, drCpf[3]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(266, 274, drCpf[3]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(275, 283, drCpf[3]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(284, 292, drCpf[3]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(293, 301, drCpf[3]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(302, 310, drCpf[3]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[3]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[3]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[3]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[3]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[3]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[3]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(311, 319, drCpf[4]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(320, 328, drCpf[4]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(329, 337, drCpf[4]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(338, 346, drCpf[4]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(347, 355, drCpf[4]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(356, 364, drCpf[4]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[4]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[4]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[4]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[4]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[4]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[4]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(365, 373, drCpf[5]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(374, 382, drCpf[5]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(383, 391, drCpf[5]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(392, 400, drCpf[5]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(401, 409, drCpf[5]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(410, 418, drCpf[5]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[5]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[5]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[5]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[5]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[5]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[5]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(419, 427, drCpf[6]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(428, 436, drCpf[6]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(437, 445, drCpf[6]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(446, 454, drCpf[6]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(455, 463, drCpf[6]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(464, 472, drCpf[6]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[6]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[6]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[6]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[6]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[6]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[6]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(473, 481, drCpf[7]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(482, 490, drCpf[7]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(491, 499, drCpf[7]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(500, 508, drCpf[7]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(509, 517, drCpf[7]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(518, 526, drCpf[7]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[7]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[7]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[7]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[7]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[7]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[7]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(527, 535, drCpf[8]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(536, 544, drCpf[8]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(545, 553, drCpf[8]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(554, 562, drCpf[8]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(563, 571, drCpf[8]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(572, 580, drCpf[8]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[8]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[8]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[8]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[8]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[8]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[8]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(581, 589, drCpf[9]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(590, 598, drCpf[9]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(599, 607, drCpf[9]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(608, 616, drCpf[9]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(617, 625, drCpf[9]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(626, 634, drCpf[9]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[9]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[9]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[9]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[9]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[9]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[9]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(635, 643, drCpf[10]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(644, 652, drCpf[10]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(653, 661, drCpf[10]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(662, 670, drCpf[10]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(671, 679, drCpf[10]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(680, 688, drCpf[10]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[10]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[10]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[10]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[10]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[10]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[10]["CPFAEE"]);
                }
                {
                    sb.Append(IRASeSubmission.ZeroFill(689, 697, drCpf[11]["CPFOWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(698, 706, drCpf[11]["ERCPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(707, 715, drCpf[11]["EECPF"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(716, 724, drCpf[11]["CPFAWAGE"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(725, 733, drCpf[11]["CPFAER"].ToString(), 2, true, bNegativeAmt));
                    sb.Append(IRASeSubmission.ZeroFill(734, 742, drCpf[11]["CPFAEE"].ToString(), 2, true, bNegativeAmt));
                    t_ER_CPF_Wg += Convert.ToDecimal(drCpf[11]["CPFOWAGE"]);
                    t_ER_CPF += Convert.ToDecimal(drCpf[11]["ERCPF"]);
                    t_EE_CPF += Convert.ToDecimal(drCpf[11]["EECPF"]);
                    t_ER_Wg += Convert.ToDecimal(drCpf[11]["CPFAWAGE"]);
                    t_ER_CPF_Top += Convert.ToDecimal(drCpf[11]["CPFAER"]);
                    t_EE_CPF_Top += Convert.ToDecimal(drCpf[11]["CPFAEE"]);
                }

                // The totals use zero decimals in 7-position fields, from 743 to 784.
                sb.Append(IRASeSubmission.ZeroFill(743, 749, t_ER_CPF_Wg.ToString(), 0, true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(750, 756, t_ER_CPF.ToString(), 0, true, bNegativeAmt));
                // Only the two employee totals are rounded up. For example, 1234.20 becomes 1235
                // and 1234.00 stays 1234. The employer totals are passed with their decimals as
                // they are.
                sb.Append(IRASeSubmission.ZeroFill(757, 763, Math.Ceiling(t_EE_CPF).ToString(), 0, true, bNegativeAmt));//EE-CPF
                sb.Append(IRASeSubmission.ZeroFill(764, 770, t_ER_Wg.ToString(), 0, true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(771, 777, t_ER_CPF_Top.ToString(), 0, true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(778, 784, Math.Ceiling(t_EE_CPF_Top).ToString(), 0, true, bNegativeAmt));//EE=TOP UP
                // The overseas period dates and the contribution flag come from the padded
                // additional row, so they are blank when no additional row exists.
                sb.Append(IRASeSubmission.SpaceFill(785, 792, IRASeSubmission.GetDateTimeString(drAdR[0]["OVERSEA_FROM"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(793, 800, IRASeSubmission.GetDateTimeString(drAdR[0]["OVERSEA_TO"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(801, 801, drAdR[0]["OVERSEA_CONTRIBUTE"].ToString()));
                //RECORD TYPE=1
                sb.Append(IRASeSubmission.SpaceFill(802, 802, " "));//document_type
                // Set to "Y" only when the date used for position 803 falls within the window
                // below. Position 804 is filled only when this flag is set.
                string sPr3yrs = string.Empty;
                // A renouncement date, when present, takes the place of the PR approval date for
                // the window test at position 803.
                if (drAdR[0]["RENOUNCEMENT_SPR"].ToString() != string.Empty)
                {
                    // The window starts on 1 January of the assessment year minus two. For a year
                    // N, any date on or after 1 January of N-2 gives "Y". Day and month are both
                    // 01, so the string parses the same under day-first and month-first cultures.
                    if (Convert.ToDateTime(drAdR[0]["RENOUNCEMENT_SPR"]) >=
                        Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                    {
                        sb.Append(IRASeSubmission.SpaceFill(803, 803, "Y"));//PR_New
                        sPr3yrs = "Y";
                    }
                    else
                    {
                        sb.Append(IRASeSubmission.SpaceFill(803, 803, ""));
                    }
                }
                else
                {
                    // Without a renouncement date, a blank approval date leaves position 803
                    // blank.
                    if (dr["PR_APPROVE_DATE"].ToString().Trim() == "")
                    {
                        sb.Append(IRASeSubmission.SpaceFill(803, 803, ""));
                    }
                    else if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]) >=
                        Convert.ToDateTime("01/01/" + (Convert.ToInt16(item.sYear) - 2).ToString()))
                    {
                        sb.Append(IRASeSubmission.SpaceFill(803, 803, "Y"));//PR_New
                        sPr3yrs = "Y";
                    }
                    else
                    {
                        sb.Append(IRASeSubmission.SpaceFill(803, 803, ""));
                    }

                }

                // Position 804 depends on where the status comes from. A status in the additional
                // row is used as Y or N, but only inside the window. Without a status, the
                // approval date and FUND_LEVY decide, again only inside the window.
                string PR_status = drAdR[0]["PR_CONT_STATUS"].ToString().Trim();
                if (PR_status != string.Empty)
                {
                    if (sPr3yrs == string.Empty)
                    {
                        sb.Append(IRASeSubmission.SpaceFill(804, 804, ""));
                    }
                    else
                    {
                        // Both the letter form and the original code are accepted, because the
                        // normalising step above may already have changed "1" or "2" into a
                        // letter.
                        if (PR_status == "1" || PR_status == "Y")
                            sb.Append(IRASeSubmission.SpaceFill(804, 804, "Y"));//PR_Status
                        else if (PR_status == "2" || PR_status == "N")
                            sb.Append(IRASeSubmission.SpaceFill(804, 804, "N"));//PR_Status
                        else
                            sb.Append(IRASeSubmission.SpaceFill(804, 804, ""));//PR_Status
                    }

                }
                else
                {
                    // No approval date means no status, even when a renouncement date put "Y" at
                    // position 803.
                    if (dr["PR_APPROVE_DATE"].ToString().Trim() == "")
                        sb.Append(IRASeSubmission.SpaceFill(804, 804, ""));//PR_Status
                    else
                    {
                        if (sPr3yrs == string.Empty)
                        {
                            sb.Append(IRASeSubmission.SpaceFill(804, 804, ""));
                        }
                        else
                        {
                            // Inside the window, "Y" needs an approval year after 1900 and a
                            // FUND_LEVY of exactly "PR_ER". Any other value gives "N".
                            if (Convert.ToDateTime(dr["PR_APPROVE_DATE"]).Year > 1900 && dr["FUND_LEVY"].ToString().Trim() == "PR_ER")
                                sb.Append(IRASeSubmission.SpaceFill(804, 804, "Y"));
                            else
                                sb.Append(IRASeSubmission.SpaceFill(804, 804, "N"));
                        }

                    }
                }
                //VOLUNTARY EMPLOYEE
                sb.Append(IRASeSubmission.ZeroFill(805, 811, VOLEMP_ER.ToString(), true, bNegativeAmt));
                // The voluntary amounts use the ZeroFill overload that takes no decimals argument,
                // in 7-position fields from 805 to 818.
                sb.Append(IRASeSubmission.ZeroFill(812, 818, VOLEMP_EE.ToString(), true, bNegativeAmt));
                //ADDITIONAL REFUND
                drRef = PadBlankRows(drRef, dtRefund, 3, "ADD_WAGES", "ADD_FROM_DATE", "ADD_TO_DATE", "ADD_PAY_DATE", "ER_REFUND", "ER_INT", "REFUND_ER_DATE", "EE_REFUND", "EE_INT", "REFUND_EE_DATE");
                // Each refund group is 75 positions: one wage amount, three dates, employer refund
                // and interest, a date, employee refund and interest, and a date. The groups start
                // at 819, 894 and 969, and the third ends at 1043.
                sb.Append(IRASeSubmission.ZeroFill(819, 825, drRef[0]["ADD_WAGES"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(826, 833, IRASeSubmission.GetDateTimeString(drRef[0]["ADD_FROM_DATE"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(834, 841, IRASeSubmission.GetDateTimeString(drRef[0]["ADD_TO_DATE"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(842, 849, IRASeSubmission.GetDateTimeString(drRef[0]["ADD_PAY_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(850, 856, drRef[0]["ER_REFUND"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(857, 863, drRef[0]["ER_INT"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(864, 871, IRASeSubmission.GetDateTimeString(drRef[0]["REFUND_ER_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(872, 878, drRef[0]["EE_REFUND"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(879, 885, drRef[0]["EE_INT"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(886, 893, IRASeSubmission.GetDateTimeString(drRef[0]["REFUND_EE_DATE"].ToString())));

                sb.Append(IRASeSubmission.ZeroFill(894, 900, drRef[1]["ADD_WAGES"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(901, 908, IRASeSubmission.GetDateTimeString(drRef[1]["ADD_FROM_DATE"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(909, 916, IRASeSubmission.GetDateTimeString(drRef[1]["ADD_TO_DATE"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(917, 924, IRASeSubmission.GetDateTimeString(drRef[1]["ADD_PAY_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(925, 931, drRef[1]["ER_REFUND"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(932, 938, drRef[1]["ER_INT"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(939, 946, IRASeSubmission.GetDateTimeString(drRef[1]["REFUND_ER_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(947, 953, drRef[1]["EE_REFUND"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(954, 960, drRef[1]["EE_INT"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(961, 968, IRASeSubmission.GetDateTimeString(drRef[1]["REFUND_EE_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(969, 975, drRef[2]["ADD_WAGES"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(976, 983, IRASeSubmission.GetDateTimeString(drRef[2]["ADD_FROM_DATE"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(984, 991, IRASeSubmission.GetDateTimeString(drRef[2]["ADD_TO_DATE"].ToString())));
                sb.Append(IRASeSubmission.SpaceFill(992, 999, IRASeSubmission.GetDateTimeString(drRef[2]["ADD_PAY_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(1000, 1006, drRef[2]["ER_REFUND"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(1007, 1013, drRef[2]["ER_INT"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(1014, 1021, IRASeSubmission.GetDateTimeString(drRef[2]["REFUND_ER_DATE"].ToString())));
                sb.Append(IRASeSubmission.ZeroFill(1022, 1028, drRef[2]["EE_REFUND"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.ZeroFill(1029, 1035, drRef[2]["EE_INT"].ToString(), true, bNegativeAmt));
                sb.Append(IRASeSubmission.SpaceFill(1036, 1043, IRASeSubmission.GetDateTimeString(drRef[2]["REFUND_EE_DATE"].ToString())));
                // Blank fill from 1044 to 1200 brings the detail line to the same 1200-position
                // width as the header line.
                sb.Append(IRASeSubmission.SpaceFill(1044, 1150, " "));
                sb.Append(IRASeSubmission.SpaceFill(1151, 1200, " "));

                //NEW LINE
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                    sb.Append(@"\r\n");
                else
                    sb.Append("\r\n");

                //NEW FORMAT FOR JSON
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // For the API format, each written employee also gets a row here. ID holds
                    // only NEW_IC, so it is blank for an employee identified by a work permit
                    // number.
                    DataRow drIr = dtIrasDataEmpNo.NewRow();
                    drIr["EMPCODE"] = dr["EMP_NO"].ToString().Trim();
                    drIr["ID"] = dr["NEW_IC"].ToString().Trim();
                    drIr["DOCUMENTID"] = "IR8S";
                    // The two query strings are joined, and the result is tested for being
                    // non-empty. If either one has text, ACTIVE is "T".
                    if (PayrollSession.XQuery + EMSGlobal.UserQuery() != string.Empty)
                        drIr["ACTIVE"] = "T";
                    else
                        drIr["ACTIVE"] = "F";
                    dtIrasDataEmpNo.Rows.Add(drIr);
                }
            }

            // The session total is the number of main rows minus the zero-amount skips. For
            // example, 10 rows with 3 zero-amount skips and 1 employee without CPF rows gives 7,
            // while iFinalCount is 6.
            Session["total_8s"] = (dtIRMain.Rows.Count - emp_ctr).ToString();
            // The text is published only when at least one employee passed the zero-amount test.
            // Otherwise the builder, which holds only header lines at that point, is cleared.
            if (dtIRMain != null && dtIRMain.Rows.Count > 0 && dtIRMain.Rows.Count - emp_ctr > 0)
            {
                // sbList and fileNameLsit are filled in step, so the builder and the file name
                // added here stay at matching positions.
                sbList.Add(sb);
                fileNameLsit.Add(txtIR8S.Text);
                //NEW FORMAT FOR JSON
                if (sFormat.ToUpper() == "EINCOMETAXAPI")
                {
                    // For the API, the whole text, including the header, is stored as one row
                    // under the name S. TOTAL holds the count of records written.
                    DataRow drIr = dtIrasData.NewRow();
                    drIr["DATA"] = sb.ToString();
                    drIr["NAME"] = "S";
                    drIr["TOTAL"] = iFinalCount;
                    dtIrasData.Rows.Add(drIr);
                }
            }
            else
            {
                // The employees who reached this point were all skipped as zero-amount, so the
                // header-only text is discarded and nothing is published.
                sb.Clear();
            }
            return true;
        }

        /// <summary>
        /// Returns the array itself when it already holds iCount or more rows. Otherwise it returns
        /// a new array of length iCount, with the existing rows first and detached blank rows after
        /// them. For example, one row with iCount 3 gives the row followed by two blanks. The blank
        /// rows come from a clone of dtSource, or from a new table when dtSource is null, and any
        /// listed column the clone lacks is added as a string column. The blank rows are never
        /// added to a table, so values written to them do not reach dtSource.
        /// </summary>
        private static DataRow[] PadBlankRows(DataRow[] rows, DataTable dtSource, int iCount, params string[] sCols)
        {
            // A null array is treated as having no rows and is fully padded.
            if (rows != null && rows.Length >= iCount)
                return rows;
            // A new clone is made on each call, so blank rows from different calls belong to
            // different detached tables.
            DataTable dtBlank = dtSource != null ? dtSource.Clone() : new DataTable();
            foreach (string sCol in sCols)
                if (!dtBlank.Columns.Contains(sCol))
                    dtBlank.Columns.Add(sCol);
            // Reads of the blank rows' columns give DBNull, which ToString turns into an empty
            // string, unless the cloned column has a default value.
            DataRow[] drAll = new DataRow[iCount];
            for (int i = 0; i < iCount; i++)
                drAll[i] = (rows != null && i < rows.Length) ? rows[i] : dtBlank.NewRow();
            return drAll;
        }
    }
}
