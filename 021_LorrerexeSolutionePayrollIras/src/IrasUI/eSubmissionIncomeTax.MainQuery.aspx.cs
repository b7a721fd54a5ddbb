/*
 * Gathers the Income Tax e-Submission page's options into the shared request objects `item` and
 * `itemIR8`, checks the employee selection, and loads pay codes and allowances. It then runs the
 * adapter load for one report type, which fills `DbConn.dbDataSet` and the page's checklist
 * strings. `MainQuery` uses the page-level fields `item`, `itemIR8`, `DbConn`, `bResult`,
 * `ZerorizeList` and the `CheckList*` strings. It depends on `DbConn` being open and `item`
 * already existing. `EncodeXMLValue` escapes the five XML special characters in a value.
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
using System.Text;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapters.Iras;

namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class eSubmissionIncomeTax : EPayrollBasePage
    {
        /// <summary>
        /// Returns false on the first failed step (bad employee number, allowance load, duplicate
        /// adjustment, adapter load or checklist) and true otherwise. `ReportType` picks one branch
        /// from "A8A", "IR8A", "IR8S", "A8B", "Others" and "SUPP". Any other value runs only the
        /// shared preparation and returns true. A fund code match throws instead of returning
        /// false, so the exception reaches the caller.
        /// </summary>
        protected bool MainQuery(bool bMcoAll, string ReportType)
        {
            CommonAdapter CommonSQL = new CommonAdapter();
            Adapters.Iras.Report.NewReportAdapter NewReport = new Adapters.Iras.Report.NewReportAdapter();
            item.IsExcludeIr21Emp = chkExclude21.Checked ? true : false;
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;
            // The page has no revision list: an amendment (batch A) is read as its first revision, the one
            // the form index and the print dialog start with, as the adapters' loads filter batch A by it.
            item.iRevision = 1;
            // The employee list is gathered before `CheckInvalidEmpNo` runs, since that check
            // follows it.
            GetEmpList();

            if (!CheckInvalidEmpNo())
            {
                // Only this failure path closes the connection before returning.
                CloseDB();
                return false;
            }

            // On first load only, batch "O" clears and locks the negative-conversion box, and
            // other batches unlock it. On postback the box keeps the user's choice.
            if (!IsPostBack)
            {
                if (ddlBatchIndi.SelectedValue == "O")
                {
                    chkIsNegative.Checked = false;
                    chkIsNegative.Enabled = false;
                }
                else
                {
                    chkIsNegative.Enabled = true;
                }
            }

            // The same flag is set on both `itemIR8` and `item` so the two stay in step.
            if (chkIsNegative.Checked)
            {
                itemIR8.IS_CONV_NEGATIVE = true;
                item.IsNegative = true;
            }
            else
            {
                itemIR8.IS_CONV_NEGATIVE = false;
                item.IsNegative = false;
            }
            // When the casual labour system is not "1", `CASUAL_EE_BORN_BY_ER` keeps its earlier
            // value. The adapter's "T" maps to true and any other string maps to false.
            if (PayrollSession.CasualLabourSystem == "1")
            {
                item.CASUAL_EE_BORN_BY_ER = CommonSQL.IsCasualEeBornByEr(ref DbConn, true) == "T" ? true : false;
            }
            item.FORMAT = sFormat;

            // The gross wage pay code is needed only when IR8A is selected and processed data is
            // not used.
            if ((chkIR8A.Checked == true) && item.IsUseProcessedData != "1")
            {
                item.sPayCodeGrossWage = GetGrossPayCode();
            }
            item.sBatchIndicator = ddlBatchIndi.SelectedValue;
            item.IsESubmission = true;
            item.sRCBNo = PayrollSession.CompanyRegistrationNumber;

            // All three of these forms use the allowance load. On failure the adapter's `ErrMsg`
            // is shown to the user instead of being logged.
            if (chkA8A.Checked || chkIR8A.Checked || chkIR8ASupplement.Checked)
            {
                bResult = CommonSQL.GetAllAllownace(ref DbConn, true, item);
                if (bResult == false)
                {
                    MsgBox.ErrPrompt(Page, this.DbConn.ErrMsg);
                    return false;
                }
            }
            if ((chkIR8A.Checked == true) && item.IsUseProcessedData != "1")
            {
                // Get All the Paycodes.
                if (chkIR8A.Checked)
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
                if (chkIR8A.Checked)
                {
                    // `Contains` matches substrings, so any code list holding one of these five
                    // strings anywhere stops the run with an exception.
                    if (item.sPayCodeOtherFundContribution.Contains("CDAC") || item.sPayCodeOtherFundContribution.Contains("MOSQ") || item.sPayCodeOtherFundContribution.Contains("SINDA") || item.sPayCodeOtherFundContribution.Contains("EUCF") || item.sPayCodeOtherFundContribution.Contains("COMC"))
                    {
                        throw new System.Exception("Fund Error.");
                    }
                }
                if (chkA8A.Checked || chkIR8A.Checked)
                {
                    item.sPayCodeBenefitInKind = GetBenefitInKind();
                }
            }

            if (chkIR8A.Checked || chkIR8ASupplement.Checked)
            {
                // A non-empty result means duplicates were found. They are written to
                // InvalidData.txt for the user and the run stops.
                StringBuilder _duplicateResult = CommonSQL.CheckDuplicateAdjustment(item, ref DbConn);
                if (_duplicateResult.Length > 0)
                {
                    GenerateTextFile(_duplicateResult, "InvalidData.txt");
                    MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, "IR8A Adjustment duplicate found!");
                    return false;
                }
            }

            IRAS_REPORT oIRAS_REPORT = new IRAS_REPORT();
            string sSQLMain = string.Empty;

            // The branches are separate `if` statements, but the strings differ, so at most one of
            // them runs per call.
            if (ReportType == "A8A")
            {
                bResult = oIRAS_REPORT.GetAppendixParameter(ref DbConn, false, item, ref sSQLMain);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.APPENDIX8A, DbConn.ErrMsg, "", "");
                    return false;
                }

                // `GetAppendixParameter` leaves its rows in the dataset table "dt_APPENDIX8A".
                // Before the checklist is built, `sEmployeeList` is replaced with the appendix
                // employees.
                DataTable dt = DbConn.dbDataSet.Tables["dt_APPENDIX8A"];
                item.sEmployeeList = item.AppendixEmployee;

                string ErrorResult = oIRAS_REPORT.GenerateCheckList(item, dt, "A8A", ref CheckListAppendix8A, DbConn);
                if (ErrorResult != string.Empty)
                {
                    return false;
                }
            }

            if (ReportType == "IR8A")
            {
                string sSQLMain8A = string.Empty;
                string sEmpListExclude8A = string.Empty;
                TotalCount _objCount8A = new TotalCount();

                bResult = NewReport.GetIR8AParameter(ref DbConn, false, item, ref _objCount8A, ref sEmpListExclude8A, ref sSQLMain8A);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8A, DbConn.ErrMsg, "", "");
                    return false;
                }

                // `ZerorizeList` and `CheckList8A` are appended to, not reset, so repeated calls
                // on the same page instance add to them.
                ZerorizeList += sEmpListExclude8A;

                if (sSQLMain8A != string.Empty)
                    CheckList8A = CheckList8A + sSQLMain8A + "\r\n";

                // When Appendix 8A is not selected, its checklist is still produced, from an empty
                // table, through `NewReport`.
                if (!chkA8A.Checked)
                {
                    DataTable dtA8A = new DataTable();

                    string ErrorResultA8A = NewReport.GenerateCheckList(item, dtA8A, "A8A", ref CheckListAppendix8A, DbConn);
                    if (ErrorResultA8A != string.Empty)
                    {
                        return false;
                    }
                }

                if (!chkA8B.Checked)
                {
                    DataTable dtA8B = new DataTable();
                    // This overwrite of `sEmployeeList` remains on `item` after the method
                    // returns.
                    item.sEmployeeList = item.ShareOptionEmployee;

                    string ErrorResultA8B = NewReport.GenerateCheckList(item, dtA8B, "A8B", ref CheckListAppendix8B, DbConn);
                    if (ErrorResultA8B != string.Empty)
                    {
                        return false;
                    }
                }
            }

            if (ReportType == "IR8S")
            {
                bResult = oIRAS_REPORT.GetIR8SParameter(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8S, DbConn.ErrMsg, "", "");
                    return false;
                }
            }

            if (ReportType == "A8B")
            {
                bResult = oIRAS_REPORT.GetAppendix8B(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8B, DbConn.ErrMsg, "", "");
                    return false;
                }

                // `GetAppendix8B` leaves its rows in the table "dt_Main", which feeds the A8B
                // checklist.
                DataTable dt = DbConn.dbDataSet.Tables["dt_Main"];

                string ErrorResult = oIRAS_REPORT.GenerateCheckList(item, dt, "A8B", ref CheckListAppendix8B, DbConn);
                if (ErrorResult != string.Empty)
                {
                    return false;
                }
            }

            if (ReportType == "Others")
            {
                bResult = oIRAS_REPORT.GetOTHERS_XML(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8B, DbConn.ErrMsg, "", "");
                    return false;
                }
            }

            if (ReportType == "SUPP")
            {
                bResult = oIRAS_REPORT.GetIR8ASUPPParameter(ref DbConn, false, item);
                if (bResult == false)
                {
                    ErrorLog(ErrorModule.IR8ASUPP, DbConn.ErrMsg, "", "");
                    return false;
                }
            }

            return true;
        }

        private string EncodeXMLValue(string value)
        {
            string ReturnValue = String.Empty;
            // The ampersand must be replaced first; replacing it later would turn the entities
            // produced for the other characters into "&amp;lt;" and the like.
            ReturnValue = value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
            return ReturnValue;
        }
    }
}
