/*
 * Handles the generate action of an income-tax e-submission page and prepares the data for each
 * tax form. btnGenerate_Click resets the session totals and, for the EINCOMETAX and EINCOMEPAT
 * formats, requires at least one form checkbox. It then opens the database, hands off to
 * ProcessMainEngine, and turns any exception into a message box. MainQuery fills the shared item
 * and itemIR8 objects from page controls and pay-code lookups, then runs the single report query
 * that its ReportType names. EncodeXMLValue escapes the five XML special characters.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.IrasIr21.Class;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Security;
using Aspose.Cells;
using System.Windows.Forms;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;
using IRAS_REPORT = Lorrerex.eSolution.ePayroll.Adapters.IRAS_REPORT;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        #region Button Event 
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            //For checking
            string ReportType = "TEXT";

            try
            {

                // The counters are stored as the string "0" and the residence value is cleared, so
                // each run starts from zero instead of from totals left in the session by an
                // earlier run.
                this.Session["total_ir8a"] = "0";
                this.Session["total_a8a"] = "0";
                this.Session["total_8s"] = "0";
                this.Session["total_8asupp"] = "0";
                this.Session["total_8b"] = "0";
                this.Session["sb_residence_value"] = null;

                // The form-selection check covers only these two formats; for any other sFormat,
                // generation goes ahead even when no form is ticked.
                if (sFormat.ToUpper() == "EINCOMETAX")
                {
                    if (!chkA8A.Checked && !chkIR8A.Checked && !chkIR8S.Checked && !chkA8B.Checked && !chkIR8ASupplement.Checked)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Info, "Please select file type before generate.", false, null);
                        return;
                    }
                }
                if (sFormat.ToUpper() == "EINCOMEPAT")
                {
                    if (!chkA8A.Checked && !chkIR8A.Checked && !chkIR8S.Checked && !chkA8B.Checked && !chkIR8ASupplement.Checked)
                    {
                        MsgBoxPayroll(Page, MessageIcon.Info, "Please select file type before generate.", false, null);
                        return;
                    }
                }

                // CloseDB sits in a finally block, so the connection is closed even when
                // ProcessMainEngine throws. The inner try has no catch, so the exception still
                // reaches the outer handler after the close.
                base.OpenDB();
                try
                {
                    DbConn.Timeout = 0;
                    CommonAdapter _CommonAdapter = new CommonAdapter();

                    ProcessMainEngine(ReportType);
                }
                finally
                {
                    base.CloseDB();
                }
            }
            catch (Exception ex)
            {
                // This compares the exact text that MainQuery throws when a reserved fund code is
                // in the other-fund list. Changing either string would make that case fall through
                // to the generic message.
                if (ex.Message == "Fund Error.")
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, "Some of system reserve fund contribution code ('CDAC',MOSQ','SINDA','EUCF','COMC') was wrongly set as Tax 99.<br>Tax line should be '0'. Please amend accordingly", false, null);
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Error, ex.Message, false, null);
                }
            }
        }

        #endregion

        #region All method section

        /// <summary>
        /// Calls GetEmpList before CheckInvalidEmpNo, then builds up item step by step. Returns
        /// false on an invalid employee number, a failed allowance load or a failed report query,
        /// and throws "Fund Error." for reserved fund codes. Only "A8A", "IR8A", "IR8S", "A8B",
        /// "Others" and "SUPP" run a query; any other ReportType fills item and returns true.
        /// </summary>
        protected bool MainQuery(bool bMcoAll, string ReportType)
        {
            CommonAdapter _CommonAdapter = new CommonAdapter();

            item.IsExcludeIr21Emp = (this.chkExclude21.Checked == true) ? true : false;
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;

            GetEmpList();

            // Stops before any report query when an employee number is invalid; the database is
            // closed here, and btnGenerate_Click closes it again once generation ends.
            if (CheckInvalidEmpNo() == false)
            {
                base.CloseDB();
                return false;
            }

            //For action for negative wages
            if (this.ddlBatchIndi.SelectedValue == "O")
            {
                // For batch indicator "O" the negative-wage box is forced off and disabled. The
                // block below therefore always sets both negative flags to false for this batch.
                this.chkIsNegative.Checked = false;
                this.chkIsNegative.Enabled = false;
            }
            else
            {
                this.chkIsNegative.Enabled = true;
            }

            // The checkbox drives two flags on two objects, itemIR8.IS_CONV_NEGATIVE and
            // item.IsNegative, and both must stay in step.
            if (this.chkIsNegative.Checked == true)
            {
                //Original negative wages
                this.itemIR8.IS_CONV_NEGATIVE = true;
                //Convert negative wages
                this.item.IsNegative = true;
            }
            else
            {
                //Original negative wages
                this.itemIR8.IS_CONV_NEGATIVE = false;
                //Convert negative wages
                this.item.IsNegative = false;
            }


            if (EPayrollSession.CasualLabourSystem == "1")
            {
                // Only a return value of "T" counts as true; any other value leaves
                // CASUAL_EE_BORN_BY_ER false.
                this.item.CASUAL_EE_BORN_BY_ER = _CommonAdapter.IsCasualEeBornByEr(ref DbConn, true) == "T" ? true : false;
            }



            item.FORMAT = sFormat;
            item.sPayCodeGrossWage = GetGrossPayCode();
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;

            item.IsESubmission = true;
            item.sRCBNo = EPayrollSession.CompanyRegistrationNumber;

            // Allowances are loaded only for A8A, IR8A or the IR8A supplement. On failure the page
            // shows the connection's error message and stops.
            if (chkA8A.Checked == true || chkIR8A.Checked == true || chkIR8ASupplement.Checked == true)
            {
                bResult = _CommonAdapter.GetAllAllownace(ref DbConn, true, item);
                if (bResult == false)
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    return false;
                }
            }

            // IR8A loads the full set of pay codes. The supplement alone needs only the bonus
            // code, and when both boxes are ticked the IR8A branch already sets it.
            if (chkIR8A.Checked == true)
            {
                item.sPayCodeBonus = GetBonusPayCode();
                item.sPayCodeDirectorFees = GetDirectorPayCode();
                item.sPayCodeGrossCommision = GetCommissionPayCode();
                item.sPayCodePension = GetPensionPayCode();
                item.sPayCodeTransPort = GetTransportPayCode();
                item.sPayCOdeEntertainment = GetEntertainmentPayCode();
                item.sPayCodeOther = GetOtherAllowPayCode();
                item.sPayCodeGratuity = GetGratuityPayCode();

                item.sPayCodeCompensation = GetCompensationPayCode();
                item.sPayCodeNoticePay = GetNoticePayPayCode();
                item.sPayCodeExGratia = GetExGratiaPayCode();
                item.sPayCodeOtherLumpSum = GetOtherLumpSumPayCode();

                item.sPayCodeOtherFundContribution = GetOtherFundContribution();
                item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();
            }
            else if (chkIR8ASupplement.Checked == true)
            {
                item.sPayCodeBonus = GetBonusPayCode();
            }

            if (chkIR8A.Checked == true)
            {
                // Contains does a substring test on the whole code list, so any entry holding one
                // of these five texts anywhere triggers the error. The test runs only under IR8A,
                // the only branch where this method sets the list.
                if (item.sPayCodeOtherFundContribution.Contains("CDAC") || item.sPayCodeOtherFundContribution.Contains("MOSQ")
                    || item.sPayCodeOtherFundContribution.Contains("SINDA") || item.sPayCodeOtherFundContribution.Contains("EUCF")
                    || item.sPayCodeOtherFundContribution.Contains("COMC"))
                {
                    throw new Exception("Fund Error.");
                }
            }

            if (chkA8A.Checked == true || chkIR8A.Checked == true)
            {
                item.sPayCodeBenefitInKind = GetBenefitInKind();
            }


            //Report
            IRAS_REPORT _rpt = new IRAS_REPORT();
            string sKeyinPosList = string.Empty;

            if (ReportType == "A8A")
            {
                bResult = _rpt.GetAppendixParameter(ref DbConn, false, item, ref sKeyinPosList);

                if (bResult == false)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, DbConn.ErrMsg, "", "");
                    return false;
                }

            }

            if (ReportType == "IR8A")
            {
                string retErrindi = string.Empty;
                Class.TotalCount ItemTotal = new TotalCount();
                bResult = _rpt.GetIR8AParameter(ref DbConn, false, item, ref ItemTotal, ref retErrindi);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8A, DbConn.ErrMsg, "", "");
                    return false;
                }

                // The error indicators from the IR8A query are appended to ZerorizeList with no
                // separator added, so the list grows across calls rather than being replaced.
                this.ZerorizeList += retErrindi;
            }

            if (ReportType == "IR8S")
            {
                bResult = _rpt.GetIR8SParameter(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8S, DbConn.ErrMsg, "", "");
                    return false;
                }
            }

            if (ReportType == "A8B")
            {
                bResult = _rpt.GetAppendix8B(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8B, DbConn.ErrMsg, "", "");
                    return false;
                }
            }
            if (ReportType == "Others")
            {
                bResult = _rpt.GetOTHERS_XML(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8B, DbConn.ErrMsg, "", "");
                    return false;
                }
            }

            if (ReportType == "SUPP")
            {
                bResult = _rpt.GetIR8ASUPPParameter(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8ASUPP, DbConn.ErrMsg, "", "");
                    return false;
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Escapes "&amp;" first so the ampersands inside the later entities are not escaped again.
        /// For example, "a&lt;b" becomes "a&amp;lt;b" and not "a&amp;amp;lt;b".
        /// </summary>
        private string EncodeXMLValue(string value)
        {
            return (value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;"));
        }
    }
}
