/*
 * Gathers the options chosen in the IRAS report dialog into the shared item object, works out
 * which employees and pay codes each report type needs, checks the selected employees, and on
 * success stores item in Session["Session_IRASReportParam"]. PrepareDataAndValidation is the entry
 * point. It reads the controls, calls GetEmployeeListSP and the pay-code getters, saves display
 * options to the irasdgcookies cookie, and then runs ValidateIC, CheckInvalidEmpNo and the
 * adapter's duplicate-adjustment check in that order. The session key is cleared first and set
 * again only on a successful return, so any failure, or the thrown fund exception, leaves it null.
 * GetIrasCheckingReport sets item.IsExcludeIr21Emp, which the employee query in
 * PrepareDataAndValidation reads later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data;
using System.Text;
namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRASDialogFilter : IrasBasePage
    {
        /// <summary>
        /// Resolves the selected employee numbers into two list formats. strSP is comma-separated
        /// and strUI is joined by "','" so it can sit inside IN ('...'). For example, rows E1 and
        /// E2 give strSP "E1,E2" and strUI "E1','E2". Both are written into several item fields.
        /// The comma form is returned, or "" after an error message when the query fails.
        /// </summary>
        protected string GetEmployeeListSP()
        {
            string strSP = string.Empty;
            string strUI = string.Empty;
            string strQuery = string.Empty;

            // Default filter taken straight from EMPLOYEE. Each helper result is placed between
            // single quotes, so it must already be a list shaped like a','b.
            strQuery = @"SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + GetEmployeeNoSP() + "') " +
                        "AND DEPARTMENT_CODE IN ('" + GetDepartmentSP() + "') AND COST_CENTRE_CODE IN ('" + GetCostCentreSP() + "')";

            // For the MCO version with one company selected, department and cost centre come from
            // EMP_PROS instead. ROW_NUMBER partitioned by EMP_NO and ordered by newest
            // PAY_EFFECTIVE_DATE keeps only each employee's latest record on or before 31 December
            // of item.sYear; a year of "2023" compares against '2023-12-31'. The department and
            // cost centre filters sit in the outer query beside RowNum = 1, so they are applied to
            // that latest record only. An employee whose earlier record matched but whose latest
            // one does not is left out. Quotes in the company code are doubled before it is
            // embedded.
            if (item.IsMcoVersion == true && item.sCompanyCode != "All")
            {
                strQuery = @"WITH FilteredRecords AS ( 
   SELECT 
     *, 
     ROW_NUMBER() OVER(PARTITION BY EMP_NO ORDER BY PAY_EFFECTIVE_DATE DESC) AS RowNum 
 FROM 
     EMP_PROS 
 WHERE PAY_EFFECTIVE_DATE <= " + this.DbConn.ParamSyntax + @"YEAR + '-12-31' AND 
     EMP_NO IN('" + GetEmployeeNoSP() + "') AND COMPANYCODE='" + (item.sCompanyCode ?? string.Empty).Replace("'", "''") + @"'
 ) 
 SELECT DISTINCT EMP_NO
 FROM 
     FilteredRecords 
 WHERE DEPARTMENT IN ('" + GetDepartmentSP() + "') AND COST_CENTRE IN ('" + GetCostCentreSP() + "') AND \r\n " +
 "RowNum = 1";
            }
            // The YEAR parameter is passed on both paths, even though only the MCO query uses it;
            // a null sYear is sent as "". Rows land in the empDT field rather than a local table.
            bool bRes = this.DbConn.OpenTable(strQuery, ref empDT, new Dictionary<string, object> { { this.DbConn.ParamSyntax + "YEAR", item.sYear ?? "" } });
            // On failure the DB error is shown, CloseDB is called and "" is returned before any
            // item field is touched, so they keep their previous values.
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return "";
            }

            if (empDT != null && empDT.Rows.Count > 0)
            {
                for (int i = 0; i < empDT.Rows.Count; i++)
                {
                    // Each trimmed EMP_NO is followed by its separator, so the loop always leaves
                    // one trailing separator to strip afterwards.
                    strSP += empDT.Rows[i]["EMP_NO"].ToString().Trim() + ",";
                    strUI += empDT.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                }

                // The comma form drops one trailing character and the quoted form drops three
                // ("','"). For example, "E1','E2','" becomes "E1','E2".
                if (strSP != string.Empty) strSP = strSP.Substring(0, strSP.Length - 1);
                if (strUI != string.Empty) strUI = strUI.Substring(0, strUI.Length - 3);

            }

            // With no rows, every list below is set to "", not left as it was. The comma list
            // written here is the same value the caller assigns again from the return value.
            item.sEmployeeList = strUI;
            item.sEmp2 = strUI;
            item.sEmpAll_SP = strSP;
            item.ShareOptionEmployee = item.sEmployeeList;
            item.Ir8sEmployee = item.sEmployeeList;
            // Only the "A" and "AES" report types refresh AppendixEmployee; other types keep
            // whatever it held before.
            if (item.sPARAM == "A" || item.sPARAM == "AES")
            {
                item.AppendixEmployee = strUI;
            }

            return strSP;
        }

        /// <summary>
        /// All the pay-code getters share one pattern. A new CommonAdapter fills strReturn through
        /// the ref argument, using this.DbConn, the true flag and item. When the adapter reports
        /// failure, DbConn.ErrMsg is shown and CloseDB is called. strReturn is returned on both
        /// paths, so the message box is the only sign of failure, and PrepareDataAndValidation
        /// keeps going with the value. This result goes to item.sPayCodeGrossWage.
        /// </summary>
        protected string GetGrossPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetGrossSalaryPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetBonusPayCode. The result becomes item.sPayCodeBonus, both for the
        /// IR8A-style reports and for IR8ASUPP.
        /// </summary>
        protected string GetBonusPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetBonusPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetDirectorPayCode; the result becomes item.sPayCodeDirectorFees.
        /// </summary>
        protected string GetDirectorPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetDirectorPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using the adapter's GetCommisionPayCode, spelled as it stands; the result
        /// becomes item.sPayCodeGrossCommision.
        /// </summary>
        protected string GetCommissionPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetCommisionPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetPensionPayCode; the result becomes item.sPayCodePension.
        /// </summary>
        protected string GetPensionPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetPensionPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetTransportPayCode. Used both by the IR8A-style reports and by the
        /// AR report.
        /// </summary>
        protected string GetTransportPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetTransportPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetEntertainmentPayCode. The result becomes
        /// item.sPayCOdeEntertainment, for the IR8A-style reports and for AR.
        /// </summary>
        protected string GetEntertainmentPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetEntertainmentPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetOtherAllowPayCode. The result becomes item.sPayCodeOther, for the
        /// IR8A-style reports and for AR.
        /// </summary>
        protected string GetOtherAllowPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetOtherAllowPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetGratuityPayCode; the result becomes item.sPayCodeGratuity.
        /// </summary>
        protected string GetGratuityPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetGratuityPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using the adapter's GetCompensionPayCode; the result becomes
        /// item.sPayCodeCompensation.
        /// </summary>
        protected string GetCompensationPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetCompensionPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetNoticePayPayCode; the result becomes item.sPayCodeNoticePay.
        /// </summary>
        protected string GetNoticePayPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetNoticePayPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetExGratiaPayCode; the result becomes item.sPayCodeExGratia.
        /// </summary>
        protected string GetExGratiaPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetExGratiaPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern using GetOtherLumpSumPayCode; the result becomes item.sPayCodeOtherLumpSum.
        /// </summary>
        protected string GetOtherLumpSumPayCode()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetOtherLumpSumPayCode(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }

        /// <summary>
        /// Works like the other getters, but the adapter also returns strBfield. That value is
        /// copied to item.sBfield only on success; after a failure sBfield keeps its earlier value.
        /// </summary>
        protected string GetBenefitInKind()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            string strBfield = string.Empty;
            bool bRes = adapter.GetBenefitInKind(ref this.DbConn, true, this.item, ref strReturn, ref strBfield);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            item.sBfield = strBfield;

            return strReturn;
        }

        /// <summary>
        /// Same pattern. Its result, item.sPayCodeOtherFundContribution, is later searched for the
        /// five fund codes that trigger the "Fund Error." exception.
        /// </summary>
        protected string GetOtherFundContribution()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetOtherFundContribution(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }


        /// <summary>
        /// Same pattern using GetLifeInsurancePremiumsDeductionFromSalaried; the result becomes
        /// item.sLifeInsuranceDeduction.
        /// </summary>
        protected string GetLifeInsurancePremiumDeduction()
        {
            CommonAdapter adapter = new CommonAdapter();
            string strReturn = string.Empty;
            bool bRes = adapter.GetLifeInsurancePremiumsDeductionFromSalaried(ref this.DbConn, true, this.item, ref strReturn);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return strReturn;
            }

            return strReturn;
        }


        /// <summary>
        /// Returns true only after item has been stored in the session. Each false return shows a
        /// message first, and the fund check throws instead of returning. The report type in
        /// item.sPARAM decides which pay codes are loaded, which cookie keys are saved and whether
        /// validation runs at all.
        /// </summary>
        protected bool PrepareDataAndValidation()
        {
            // Cleared before anything else, so a failed or thrown run never leaves the previous
            // run's parameters behind for the report.
            Session["Session_IRASReportParam"] = null;
            bool bRes = false;
            CommonAdapter adapter = new CommonAdapter();
            DataTable dt = new DataTable();

            // Inverted mapping: ticking "do not round fund" sets bIsFundRound to false, and
            // leaving it unticked sets it to true.
            this.item.bIsFundRound = chkDoNotRoundFund.Checked == true ? false : true;

            this.item.sFilterBy = this.ddlNameofCpf.SelectedItem.Text;
            this.item.sFilterValue = this.ddlNameofCpf.SelectedValue;
            this.item.bIsRound = chkShowRoundDown.Checked == true ? true : false;
            this.item.bShowZeroSalary = chkShowZeroSalary.Checked == true ? true : false;
            this.item.SORTBY = ddlSortBy.SelectedValue;

            // Only IR8A reads the print-employee-number box and the heading choice here. IR8ASUPP
            // sets its heading further down, and A and APP8B read their own print boxes later.
            if (this.item.sPARAM == "IR8A")
            {
                this.item.bIsPrintEmpNo = (chkPrintEmpNo.Checked == true ? true : false);
                if (chkToPrintIR8EHeading.Checked == true)
                {
                    this.item.sHeading = "IR8E";
                }
                else
                {
                    this.item.sHeading = "IR8A";
                }
            }

            // EmpAllDropDown is first set from the from/to employee dropdowns, so that value is in
            // item when GetEmpNoByCompanyCode runs. It is then replaced by the returned employee
            // numbers in the same "','"-joined form, or by "" when no rows come back.
            if (item.IsMcoVersion)
            {
                string strEmpList = "";
                dt = new DataTable();

                item.EmpAllDropDown = EMSGlobal.SetFromToQuery(ddlEmployeeFrom, ddlEmployeeTo);
                if (!adapter.GetEmpNoByCompanyCode(ref DbConn, false, item, ref dt))
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                    return false;
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        strEmpList += dt.Rows[i]["EMP_NO"].ToString().Trim() + "','";
                    }

                    if (strEmpList != string.Empty) strEmpList = strEmpList.Substring(0, strEmpList.Length - 3);

                }

                item.EmpAllDropDown = strEmpList;
            }

            // These three fields are set before GetEmployeeListSP runs. Convert.ToInt16 throws if
            // the revision value is not numeric or lies outside -32768..32767.
            this.item.sSubQuery = GetSubString();
            this.item.sBatchIndicator = this.ddlBatchIndi.SelectedValue;
            this.item.iRevision = Convert.ToInt16(this.ddlRevision.SelectedValue);
            this.item.sEmpAll_SP = GetEmployeeListSP();

            // Pay-code loading is skipped only for IR8A, IR8AGRANDTOTAL and IR8ACHECK when
            // item.IsUseProcessedData is "1". For every other report type the flag stays true.
            bool bIsGetSalaryCode = true;
            if ((this.item.sPARAM == "IR8A" || this.item.sPARAM == "IR8AGRANDTOTAL" || this.item.sPARAM == "IR8ACHECK") && this.item.IsUseProcessedData == "1")
                bIsGetSalaryCode = false;


            // Gross pay is fetched first, then GetAllAllownace fills item directly, and only then
            // are the remaining codes read. A failure of GetAllAllownace ends the method with
            // false.
            if (this.item.sPARAM == "IR8A" || this.item.sPARAM == "IR8AGRANDTOTAL" || this.item.sPARAM == "A" 
                || this.item.sPARAM == "IR8ACHECK" || this.item.sPARAM == "AES" || this.item.sPARAM == "IRASCHECKLIST")
            {
                if (bIsGetSalaryCode)
                {
                    this.item.sPayCodeGrossWage = GetGrossPayCode();
                    bRes = adapter.GetAllAllownace(ref this.DbConn, true, item);

                    if (!bRes)
                    {
                        this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                        return false;
                    }

                    // Each getter's value is assigned even if that getter failed, since failures
                    // only show a message and call CloseDB.
                    item.sPayCodeBenefitInKind = GetBenefitInKind();
                    item.sPayCodeOtherFundContribution = GetOtherFundContribution();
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


                    item.sLifeInsuranceDeduction = GetLifeInsurancePremiumDeduction();
                }
            }

            // AR loads a different allowance set through GetAllAllownaceTax61_62_63 and only three
            // pay codes. bIsGetSalaryCode is always true for AR.
            if (this.item.sPARAM == "AR")
            {
                if (bIsGetSalaryCode)
                {

                    bRes = adapter.GetAllAllownaceTax61_62_63(ref this.DbConn, true, item);

                    if (!bRes)
                    {
                        this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                        return false;
                    }

                    item.sPayCodeTransPort = GetTransportPayCode();
                    item.sPayCOdeEntertainment = GetEntertainmentPayCode();
                    item.sPayCodeOther = GetOtherAllowPayCode();
                }
            }

            // The checklist stops here with true and is saved to the session. It skips cookie
            // saving, the ID, hired-date and duplicate checks, and the fund exception below.
            if (this.item.sPARAM == "IRASCHECKLIST")
            {
                Session["Session_IRASReportParam"] = this.item;
                return true;
            }

            if (this.item.sPARAM == "AES")
            {
                if (this.rdoEmployee.Checked == true)
                {
                    this.item.SORTBY = this.ddlSortBy.SelectedValue;
                }
            }

            // A substring test on the joined pay-code list: any code containing one of these five
            // strings, for example "CDAC1", throws. The exception is not caught in this method, so
            // it reaches the caller with the session key still null.
            if (this.item.sPARAM == "IR8A" || this.item.sPARAM == "IR8AGRANDTOTAL" || this.item.sPARAM == "A" 
                || this.item.sPARAM == "IR8ACHECK" || this.item.sPARAM == "AES")
            {
                if (bIsGetSalaryCode)
                {
                    if (this.item.sPayCodeOtherFundContribution.Contains("CDAC") == true || this.item.sPayCodeOtherFundContribution.Contains("MOSQ") == true
                        || this.item.sPayCodeOtherFundContribution.Contains("SINDA") == true || this.item.sPayCodeOtherFundContribution.Contains("EUCF") == true ||
                        this.item.sPayCodeOtherFundContribution.Contains("COMC") == true)
                    {
                        throw new Exception("Fund Error.");
                    }
                }
            }

            // Handle the IRAS Print Empl NO for the Appendix A form: the setting is
            //      stored in the cookie 'ira8a_printempno'
            if (item.sPARAM == "A")
            {
                // The print flag key is written only when the box is ticked. The cookie lasts 99
                // years and is marked Secure only when forms authentication requires SSL and the
                // current request is HTTPS.
                if (chkPrintEmpNo.Checked) irasdgcookies.Values["ira8a_printempno"] = "T";
                irasdgcookies.Expires = System.DateTime.Now.AddYears(99);
                if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    irasdgcookies.Secure = true;
                }
                Response.AppendCookie(irasdgcookies);
                // For Appendix A the print flag comes from chkPrintEmpNo; APP8B uses its own
                // chkPrintEmpNoA8B below.
                this.item.bIsPrintEmpNo = (chkPrintEmpNo.Checked == true ? true : false);
            }

            if (item.sPARAM == "APP8B")
            {
                if (chkPrintEmpNoA8B.Checked) irasdgcookies.Values["app8b_printempno"] = "T";
                irasdgcookies.Expires = System.DateTime.Now.AddYears(99);
                if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    irasdgcookies.Secure = true;
                }
                Response.AppendCookie(irasdgcookies);

                this.item.bIsPrintEmpNo = (chkPrintEmpNoA8B.Checked == true ? true : false);
            }

            // IR8A and IR8ACHECK remember four tick boxes as "T" keys, written only when ticked,
            // plus the CPF filter value, which is written every time.
            if (this.item.sPARAM == "IR8A" || this.item.sPARAM == "IR8ACHECK")
            {
                // Save the Presentation Settings / Options
                if (chkDoNotRoundFund.Checked) irasdgcookies.Values["ir8a_noround"] = "T";
                if (chkPrintEmpNo.Checked) irasdgcookies.Values["ir8a_printempno"] = "T";
                irasdgcookies.Values["ir8a_filtervalue"] = ddlNameofCpf.SelectedValue;
                if (chkShowRoundDown.Checked) irasdgcookies.Values["ir8a_showroundown"] = "T";
                if (chkShowZeroSalary.Checked) irasdgcookies.Values["ir8a_showzero"] = "T";
                irasdgcookies.Expires = System.DateTime.Now.AddYears(99);
                if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    irasdgcookies.Secure = true;
                }
                Response.AppendCookie(irasdgcookies);
            }

            // Only when the casual labour system setting is "1" is CASUAL_EE_BORN_BY_ER refreshed,
            // and an adapter answer of "T" makes it true. Otherwise the field keeps its existing
            // value.
            if (Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.CasualLabourSystem == "1")
                this.item.CASUAL_EE_BORN_BY_ER = ((adapter.IsCasualEeBornByEr(ref this.DbConn, true) == "T") ? true : false);

            // The supplementary report sets its heading and loads allowances and the bonus code
            // without checking bIsGetSalaryCode. A GetAllAllownace failure returns false.
            if (this.item.sPARAM == "IR8ASUPP")
            {
                if (chkToPrintIR8EHeading.Checked == true)
                {
                    this.item.sHeading = "IR8E";
                }
                else
                {
                    this.item.sHeading = "IR8A";
                }

                bRes = adapter.GetAllAllownace(ref this.DbConn, true, item);

                if (!bRes)
                {
                    this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                    return false;
                }

                item.sPayCodeBonus = GetBonusPayCode();
            }

            // The grand total report saves its options under separate gt_ keys, so they do not
            // overwrite the IR8A settings.
            if (this.item.sPARAM == "IR8AGRANDTOTAL")
            {
                // Save the Presentation Settings / Options
                if (chkDoNotRoundFund.Checked) irasdgcookies.Values["gt_noround"] = "T";
                if (chkShowRoundDown.Checked) irasdgcookies.Values["gt_showroundown"] = "T";
                if (chkShowZeroSalary.Checked) irasdgcookies.Values["gt_showzero"] = "T";
                irasdgcookies.Expires = System.DateTime.Now.AddYears(99);
                if (System.Web.Security.FormsAuthentication.RequireSSL && Request.IsSecureConnection)
                {
                    irasdgcookies.Secure = true;
                }
                Response.AppendCookie(irasdgcookies);

            }

            // Save the Appendix 8B Options
            if (item.sPARAM == "APP8B")
            {
                // Appendix 8B options: the form title, a revised-copy caption or "", and IsSORTBY,
                // which is true only when sorting by EMP_NAME.
                if (chkPrintForm8E.Checked) item.FormName = "Appendix 8E"; else item.FormName = "Appendix 8B";
                if (chkPrintRevisedCopy.Checked) item.RevisedCopy = "REVISED COPY"; else item.RevisedCopy = "";
                if (ddlSortBy.SelectedValue == "EMP_NAME") item.IsSORTBY = true; else item.IsSORTBY = false;
            }

            // The employee rows for ID validation are chosen again from the same helper lists, not
            // from item.sEmpAll_SP. IsExcludeIr21Emp is used as it stands; in this file only
            // GetIrasCheckingReport assigns it.
            string strQuery = @"SELECT EMP_NO,EMP_NAME,NEW_IC,PASSPORT_NO,EMP_PASS_AC_NO FROM EMPLOYEE WHERE EMP_NO IN ('" + GetEmployeeNoSP() + @"') 
 AND DEPARTMENT_CODE IN ('" + GetDepartmentSP() + "') AND COST_CENTRE_CODE IN ('" + GetCostCentreSP() + "')";
            if (this.item.IsExcludeIr21Emp) strQuery += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPMISC where IR21='1')";
            bRes = this.DbConn.OpenTable(strQuery, ref dt);
            if (!bRes)
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                this.CloseDB();
                return false;
            }

            // Any employee with all three ID numbers blank stops the run after ValidateIC has
            // passed its list to GenerateTextFile.
            if (!ValidateIC(dt))
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "NRIC,Passport,Work Permit number not found.");
                this.CloseDB();
                return false;
            }

            // This same hired-date message appears whichever of CheckInvalidEmpNo's failures
            // occurred, including its DB error path, which has already shown its own message.
            if (!CheckInvalidEmpNo())
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "Invalid Employee's Hired Date");
                this.CloseDB();
                return false;
            }

            // Duplicate-adjustment checking applies to the four IR8A-style types. A non-empty
            // result is passed to GenerateTextFile as "InvalidData.txt", then the connection is
            // closed before the message is shown.
            if (this.item.sPARAM == "IR8AGRANDTOTAL" || this.item.sPARAM == "IR8ASUPP" || this.item.sPARAM == "IR8A" || this.item.sPARAM == "IR8ACHECK")
            {
                StringBuilder dupString = adapter.CheckDuplicateAdjustment(item, ref this.DbConn);
                if (dupString.Length > 0)
                {
                    GenerateTextFile(dupString, "InvalidData.txt");
                    CloseDB();
                    this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Info, "IR8A Adjustment duplicate found!");
                    return false;
                }

            }

            Session["Session_IRASReportParam"] = this.item;
            return true;
        }

        /// <summary>
        /// A null or empty table returns true without building any text. Otherwise a row is invalid
        /// when NEW_IC, EMP_PASS_AC_NO and PASSPORT_NO are all blank after Trim; DBNull.ToString()
        /// gives "", so database nulls count as blank. The employee number is padded to 20
        /// characters, so "E1" is followed by 18 spaces and then "   " and the name.
        /// </summary>
        public bool ValidateIC(DataTable dt)
        {
            CommonAdapter adapter = new CommonAdapter();
            StringBuilder strWriteString = new StringBuilder();
            bool bValid = true;

            if (dt != null && dt.Rows.Count > 0)
            {
                strWriteString.Append("Following employee(s) must have either one of empty IC, Passport, Work Permit Number, please check.");
                strWriteString.Append("\r\n");
                strWriteString.Append("===================================================================================================");
                strWriteString.Append("\r\n");
                strWriteString.Append("\r\n");
                strWriteString.Append(("Employee No").PadRight(20, ' ') + "   Name");
                strWriteString.Append("\r\n");
                strWriteString.Append("--------------------------------------------");
                strWriteString.Append("\r\n");
                for (int intRow = 0; intRow < dt.Rows.Count; intRow++)
                {
                    DataRow dr = dt.Rows[intRow];
                    // At least one of NEW_IC, PASSPORT_NO or EMP_PASS_AC_NO must be not empty
                    if (dr["NEW_IC"].ToString().Trim() == "" && dr["EMP_PASS_AC_NO"].ToString().Trim() == "" && dr["PASSPORT_NO"].ToString().Trim() == "")
                    {
                        strWriteString.Append(dr["EMP_NO"].ToString().Trim().PadRight(20, ' ') + "   " + dr["EMP_NAME"].ToString().Trim());
                        strWriteString.Append("\r\n");
                        bValid = false;
                    }
                }

                if (!bValid)
                {
                    // The text is handed to GenerateTextFile and the connection is closed only
                    // when at least one row failed. The caller then calls CloseDB again before
                    // returning false.
                    GenerateTextFile(strWriteString, "InvalidData.txt");
                    this.CloseDB();
                }
            }

            strWriteString.Clear();
            return bValid;

        }

        /// <summary>
        /// Runs two adapter queries: employees hired after the IRAS year, and employees whose last
        /// payment in the previous year still has payroll this year. If either query fails, the DB
        /// error is shown and false is returned. Otherwise both lists go into one text block passed
        /// to GenerateTextFile as "InvalidEmployee.txt", and the result is true only when both
        /// tables are empty.
        /// </summary>
        public bool CheckInvalidEmpNo()
        {
            bool bValid = true;

            CommonAdapter adapter = new CommonAdapter();
            StringBuilder strWriteString = new StringBuilder();
            DataTable dt = new DataTable();
            DataTable dtPrev = new DataTable();

            // Both queries run before either result is checked, so the second one runs even when
            // the first has failed.
            bool bResDt = adapter.IsFutureHiredDateHavePayrollThisYear(ref this.DbConn, true, this.item, ref dt, true);
            bool bResDtPrev = adapter.IsPreviousYearLastPaymentHavePayrollThisYear(ref this.DbConn, true, this.item, ref dtPrev, true);
            if (bResDt && bResDtPrev)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    strWriteString.Append("Following employee(s) has invalid hired date (hired date greater than current IRAS year).\r\nPlease check & input the previous hired date and/ or resignation date at IRAS -> Update Employee -> Update commencement/cessation date page.");
                    strWriteString.Append("\r\n");
                    strWriteString.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strWriteString.Append("\r\n");
                    strWriteString.Append("\r\n");
                    strWriteString.Append(("     Employee No        \t\tName                                                     Hired Date"));
                    strWriteString.Append("\r\n");
                    strWriteString.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strWriteString.Append("\r\n");
                    for (int intRow = 0; intRow < dt.Rows.Count; intRow++)
                    {
                        // Convert.ToDateTime throws on a null HIRED_DATE, and ToShortDateString
                        // formats using the server's current culture.
                        strWriteString.Append("     " + dt.Rows[intRow]["EMP_NO"].ToString().Trim() + "                              " + dt.Rows[intRow]["EMP_NAME"].ToString().Trim() + "                              " + System.Convert.ToDateTime(dt.Rows[intRow]["HIRED_DATE"]).ToShortDateString());
                        strWriteString.Append("\r\n");
                    }
                    bValid = false;
                }

                if (dtPrev != null && dtPrev.Rows.Count > 0)
                {
                    // AppendLine already ends the text with a newline, so the extra "\r\n" after
                    // it leaves a blank line before the rule.
                    strWriteString.AppendLine("Following employee(s) has invalid payroll transaction record (payroll transaction date greater than last payment date).\r\nPlease check again.");
                    strWriteString.Append("\r\n");
                    strWriteString.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strWriteString.Append("\r\n");
                    strWriteString.Append("\r\n");
                    strWriteString.Append(("     Employee No        \t\tName                                         Last Payment Date"));
                    strWriteString.Append("\r\n");
                    strWriteString.Append("-------------------------------------------------------------------------------------------------------------------------------------");
                    strWriteString.Append("\r\n");
                    for (int intRow = 0; intRow < dtPrev.Rows.Count; intRow++)
                    {
                        strWriteString.Append("     " + dtPrev.Rows[intRow]["EMP_NO"].ToString().Trim() + "                              " + dtPrev.Rows[intRow]["EMP_NAME"].ToString().Trim() + "                              " + System.Convert.ToDateTime(dtPrev.Rows[intRow]["LAST_PAYMENT_DATE"]).ToShortDateString());
                        strWriteString.Append("\r\n");
                    }
                    bValid = false;
                }

                if (!bValid)
                    GenerateTextFile(strWriteString, "InvalidEmployee.txt");

                return bValid;
            }
            else
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                return false;
            }
        }

        /// <summary>
        /// Sets item.IsExcludeIr21Emp from chkExclude21 before querying. The flag stays on item, so
        /// it also affects the employee query in a later PrepareDataAndValidation call. On failure
        /// it shows the DB error and returns an empty new table rather than null, without calling
        /// CloseDB.
        /// </summary>
        public DataTable GetIrasCheckingReport()
        {
            CommonAdapter adapter = new CommonAdapter();
            StringBuilder errString = new StringBuilder();
            DataTable dt = new DataTable();
            this.item.IsExcludeIr21Emp = chkExclude21.Checked == true ? true : false;
            bool bRes = adapter.GetCheckIrasListing(ref this.DbConn, true, this.item, ref dt, true);

            if (bRes)
            {
                return dt;
            }
            else
            {
                this.MsgBoxPayroll(Page, EPayrollBasePage.MessageIcon.Error, this.DbConn.ErrMsg);
                return new DataTable();
            }
        }
    }
}
