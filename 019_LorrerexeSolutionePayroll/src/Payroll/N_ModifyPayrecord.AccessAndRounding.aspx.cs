/*
 * Sets which pay-record editing buttons and grid inputs are usable, and formats numbers for
 * display at configured decimal places. LoadModifyPayRecordByEmpNo loads the employee and
 * transaction data and turns every action button on. It then lets the hide-wage check and the
 * period-lock check turn them back off, so later checks win. UserAccess starts from all buttons
 * disabled and enables them only with edit or add rights on an unlocked period. The formatting
 * helpers read precision from hidden fields or shared settings, and all but
 * dRoundingFixedFrequency return the sHideWageChar mask instead of a number when IS_HIDE_WAGE is
 * set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;

using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ModifyPayrecord : EPayrollBasePage
    {
        protected void LoadModifyPayRecordByEmpNo()
        {
            // These loads run before the button and row settings below, because the per-row loop
            // further down reads the rows of gvNplAbsent.
            GetEmployeeInformation();
            GetTransactionData();
            DisableEnableAllowance();

            btnSave.Visible = true;
            btnCancel.Visible = true;
            btnReCalculate.Visible = true;
            btnProRate.Visible = true;
            btnTrialConvert.Visible = true;
            btnBank.Visible = true;

            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            // Recalculation stays off whenever wages are hidden, even though the other buttons are
            // switched on here.
            btnReCalculate.Enabled = IS_HIDE_WAGE ? false : true;
            btnProRate.Enabled = true;
            btnTrialConvert.Enabled = true;
            btnBank.Enabled = true;

            // HideWageControl disables all six action buttons again, so under hide-wage every
            // button ends up disabled despite the settings just above.
            if (IS_HIDE_WAGE)
            {
                HideWageControl();
            }

            // The lock check runs last among the button settings, so a locked period ("T")
            // disables every action button and shows the warning, whatever hide-wage did.
            if (hfIsLock.Value == "T")
            {
                btnCancel.Enabled = false;
                btnReCalculate.Enabled = false;
                btnSave.Enabled = false;
                btnBank.Enabled = false;
                btnProRate.Enabled = false;
                btnTrialConvert.Enabled = false;
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pay Period is locked!", false, null);
            }

            // Each popup is enabled only when its switch is exactly "T"; any other value,
            // including empty or null, disables it.
            if (ON_OT != "T") btnPopupOverTime.Enabled = false; else btnPopupOverTime.Enabled = true;
            if (ON_RESTDAY != "T") btnPopupTotalRestDay.Enabled = false; else btnPopupTotalRestDay.Enabled = true;
            if (ON_SHF != "T") btnPopupTotalShift.Enabled = false; else btnPopupTotalShift.Enabled = true;
            // The NPL/absent popup is disabled only when all three switches are off; if any one is
            // on, it is enabled and individual rows are disabled below.
            if (ON_NPL != "T" && ON_NPLHOUR != "T" && ON_ABSENT != "T")
            {
                btnPopupNPLAbsent.Enabled = false;
            }
            else
            {
                btnPopupNPLAbsent.Enabled = true;
                if (gvNplAbsent.Rows.Count > 0)
                {
                    // Row indexes are tied to switches: rows 0, 3, 6 and 8 follow ON_NPL, rows 1
                    // and 4 follow ON_NPLHOUR, and rows 2, 5, 7 and 9 follow ON_ABSENT. For
                    // example, with ON_NPL "T", ON_NPLHOUR "F" and ON_ABSENT "T", only the
                    // frequency boxes of rows 1 and 4 are disabled. Rows past index 9 are never
                    // touched. Every affected row must contain a "txtFrequency" control, or
                    // setting Enabled throws NullReferenceException.
                    for (int i = 0; i < gvNplAbsent.Rows.Count; i++)
                    {
                        if (ON_NPL != "T")
                        {
                            if (i == 0 || i == 3 || i == 6 || i == 8)
                                ((TextBox)gvNplAbsent.Rows[i].FindControl("txtFrequency")).Enabled = false;
                        }
                        if (ON_NPLHOUR != "T")
                        {
                            if (i == 1 || i == 4)
                                ((TextBox)gvNplAbsent.Rows[i].FindControl("txtFrequency")).Enabled = false;
                        }

                        if (ON_ABSENT != "T")
                        {
                            if (i == 2 || i == 5 || i == 7 || i == 9)
                                ((TextBox)gvNplAbsent.Rows[i].FindControl("txtFrequency")).Enabled = false;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Disables the six action buttons and overwrites the wage-related text boxes with
        /// sHideWageChar, so no figures remain in the rendered page.
        /// </summary>
        protected void HideWageControl()
        {
            btnSave.Enabled = false;
            btnCancel.Enabled = false;
            btnReCalculate.Enabled = false;
            btnProRate.Enabled = false;
            btnTrialConvert.Enabled = false;
            btnBank.Enabled = false;

            txtCPFEmployee1.Text = sHideWageChar;
            txtCPFEmployee2.Text = sHideWageChar;
            txtCPFEmployer1.Text = sHideWageChar;
            txtCPFEmployer2.Text = sHideWageChar;
            txtCPFWage.Text = sHideWageChar;
            txtCPFWage1.Text = sHideWageChar;
            txtFWL2.Text = sHideWageChar;
            txtMSO2.Text = sHideWageChar;
            txtFWLSummary1.Text = sHideWageChar;
            txtMSOSummary1.Text = sHideWageChar;
            txtSDF2.Text = sHideWageChar;
            txtSDFSummary1.Text = sHideWageChar;
            txtRecalCPFEE.Text = sHideWageChar;
            txtRecalCPFER.Text = sHideWageChar;
            txtRecalCpfWage.Text = sHideWageChar;
            txtRecalFWL.Text = sHideWageChar;
            txtRecalSDF.Text = sHideWageChar;
            txtGrossWage.Text = sHideWageChar;
            txtTotalAllowance.Text = sHideWageChar;
            txtTotalDeduction.Text = sHideWageChar;
            txtTotalNplAbsent.Text = sHideWageChar;
            txtTotalOverTime.Text = sHideWageChar;
            txtTotalRestDay.Text = sHideWageChar;
            txtTotalShift.Text = sHideWageChar;
            txtNettWage.Text = sHideWageChar;
            txtContractCurrency.Text = sHideWageChar;
            // The country must equal "MALAYSIA" exactly to mask the Malaysian statutory and
            // basic-rate boxes; otherwise only the general basic salary, daily rate and hourly
            // rate boxes are masked.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                txtBasicSalaryMy.Text = sHideWageChar;
                txtDailyRateMy.Text = sHideWageChar;
                txtHourlyRateMy.Text = sHideWageChar;
                txtEisWages.Text = sHideWageChar;
                txtEisEE.Text = sHideWageChar;
                txtEisEr.Text = sHideWageChar;
                txtSocsoWages.Text = sHideWageChar;
                txtSocsoEE.Text = sHideWageChar;
                txtSocsoER.Text = sHideWageChar;
                txtHRD.Text = sHideWageChar;
                txtMyVolEE.Text = sHideWageChar;
                txtMyVolER.Text = sHideWageChar;
                txtEPFWages.Text = sHideWageChar;
                txtEPfEe.Text = sHideWageChar;
                txtEpfEr.Text = sHideWageChar;
                txtMyTotalAllow.Text = sHideWageChar;
                txtMyTotalDeduct.Text = sHideWageChar;
                txtMyGrossWage.Text = sHideWageChar;
                txtMyNetWages.Text = sHideWageChar;
                txtTotalTaxableWage.Text = sHideWageChar;
                txtTaxableWageY1.Text = sHideWageChar;
                txtTaxableWageYT.Text = sHideWageChar;

            }
            else
            {
                txtBasicSalary.Text = sHideWageChar;
                txtDailyRate.Text = sHideWageChar;
                txtHourlyRate.Text = sHideWageChar;
            }
            // These six boxes are masked whichever country branch ran.
            txtJknEmployer.Text = sHideWageChar;
            txtJknEmployee.Text = sHideWageChar;
            txtPensionEr.Text = sHideWageChar;
            txtPensionEe.Text = sHideWageChar;
            txtJKM.Text = sHideWageChar;
            txtJKK.Text = sHideWageChar;
            // This is the only place in the class that makes btnGenerateCalcText visible, so it
            // appears only when wages are hidden.
            btnGenerateCalcText.Visible = true;

        }

        /// <summary>
        /// Applies the signed-in user's rights for the node that matches the pay cycle, starting
        /// from all action buttons disabled.
        /// </summary>
        protected void UserAccess()
        {
            // The session must hold an EPayrollToken; if it is absent, the cast yields null and
            // reading DtUserAccess throws.
            DataView dv = new DataView(((EPayrollToken)(Page.Session["EPayrollToken"])).DtUserAccess);

            btnSave.Enabled = false;
            btnCancel.Enabled = false;
            btnReCalculate.Enabled = false;
            btnProRate.Enabled = false;
            btnTrialConvert.Enabled = false;
            btnBank.Enabled = false;

            // The node is "7010" by default, "7020" when CYCLE is "B" and "7030" when CYCLE is
            // "S".
            string node_ID = "7010";
            if (CYCLE == "B") node_ID = "7020";
            if (CYCLE == "S") node_ID = "7030";

            dv.RowFilter = "NODE_ID = '" + node_ID + "'";

            if (dv != null)
            {
                // When no access row matches the node, the buttons stay disabled from above and
                // the allowance rows are left as they are.
                if (dv.Count > 0)
                {
                    // Only the first matching row is consulted. Without add rights, each ad-hoc
                    // allowance row loses its code and currency inputs and both lookup buttons.
                    if (dv[0]["ALLOW_ADD"].ToString() != "T")
                    {
                        for (int i = 0; i < gvAdhocAllowance.Rows.Count; i++)
                        {
                            TextBox txtCode = ((TextBox)gvAdhocAllowance.Rows[i].FindControl("txtCode"));
                            Button btnPopup = ((Button)gvAdhocAllowance.Rows[i].FindControl("btnPopupAllowance"));
                            TextBox txtTransactCur = ((TextBox)gvAdhocAllowance.Rows[i].FindControl("txtTransactCur"));
                            Button btnPopupTransactCur = ((Button)gvAdhocAllowance.Rows[i].FindControl("btnTransactCur"));
                            btnPopup.Enabled = false;
                            btnPopup.CssClass = "searchImgDisable";
                            txtCode.Enabled = false;
                            btnPopupTransactCur.Enabled = false;
                            btnPopupTransactCur.CssClass = "searchImgDisable";
                            txtTransactCur.Enabled = false;
                        }
                    }

                    // Either edit or add rights re-enable the buttons, but only on an unlocked
                    // period. Recalculation still stays off under hide-wage, matching
                    // LoadModifyPayRecordByEmpNo.
                    if ((dv[0]["ALLOW_EDIT"].ToString() == "T" || dv[0]["ALLOW_ADD"].ToString() == "T") && hfIsLock.Value != "T")
                    {
                        btnSave.Enabled = true;
                        btnCancel.Enabled = true;
                        btnReCalculate.Enabled = IS_HIDE_WAGE ? false : true;
                        btnProRate.Enabled = true;
                        btnTrialConvert.Enabled = true;
                        btnBank.Enabled = true;
                    }

                    // Without delete rights, every allowance row's delete button is disabled and
                    // restyled.
                    if (dv[0]["ALLOW_DELETE"].ToString() != "T")
                    {
                        for (int i = 0; i < gvAdhocAllowance.Rows.Count; i++)
                        {
                            Button imgDelete = ((Button)gvAdhocAllowance.Rows[i].FindControl("imgDelete"));
                            imgDelete.CssClass = "deleteImgDisabled";
                            imgDelete.Enabled = false;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Formats a rate using the rate precision, or the rest-day precision when code is
        /// "RestDay". A non-empty hfRoundingRate overwrites the shared RATE_ROUNDING field, and
        /// that change lasts for later calls. The group precision defaults to 2 and the rate
        /// precision to 0 when their source is blank or "0". A non-numeric setting makes
        /// Convert.ToInt16 throw FormatException.
        /// </summary>
        public string RoundingRate(object value, string code)
        {
            if (hfRoundingRate.Value != string.Empty) RATE_ROUNDING = hfRoundingRate.Value;
            int nGroupRound = !(hfGrpRound.Value.Trim() == string.Empty) && !(hfGrpRound.Value == "0") ? Convert.ToInt16(hfGrpRound.Value) : 2;
            int nRateRound = !(RATE_ROUNDING == string.Empty) && !(RATE_ROUNDING == "0") ? Convert.ToInt16(RATE_ROUNDING) : 0;
            if (code == "RestDay")
            {
                nRateRound = !string.IsNullOrEmpty(hfRDRounding.Value) && !(hfRDRounding.Value == "0") ? Convert.ToInt16(hfRDRounding.Value) : 0;
            }

            if (IS_HIDE_WAGE)
            {
                return sHideWageChar;
            }
            else
            {
                if (Convert.ToDouble(value) == 0d)
                {
                    return string.Empty;
                }
                else
                {
                    // For Malaysia, codes beginning with "&" or "%" use the group precision. For
                    // example, with hfGrpRound "3", the value 1234.5 formats as "{0:n3}", giving
                    // 1,234.500 with culture-dependent separators.
                    if (EPayrollSession.Country == "MALAYSIA" && code != string.Empty && (code.Substring(0, 1) == "&" || code.Substring(0, 1) == "%"))
                    {
                        return string.Format("{0:n" + nGroupRound.ToString() + "}", value, nGroupRound);
                    }
                    // Precision 6 gives n6, 4 gives n4, and 2 or 0 give n2. Any other precision,
                    // such as 3, returns an empty string.
                    if (nRateRound == 6)
                    {
                        return string.Format("{0:n6}", value, 6);
                    }
                    else if (nRateRound == 4)
                    {
                        return string.Format("{0:n4}", value, 4);
                    }
                    else if (nRateRound == 2 || nRateRound == 0)
                    {
                        return string.Format("{0:n2}", value, 2);
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        /// <summary>
        /// When the value is zero and round is 2, 4 or 6, a zero padded to that many places is
        /// returned directly. A zero with round 10 falls through to the n10 format. Any round not
        /// in 2, 4, 6 or 10 returns "0.00" whatever the value, so round 3 turns 1.2345 into "0.00".
        /// </summary>
        public string dRoundingFixed(object value, int round)
        {
            if (IS_HIDE_WAGE)
            {
                return sHideWageChar;
            }
            else
            {
                if (Convert.ToDouble(value) == 0d)
                {
                    if (round == 2)
                    {
                        return "0.00";
                    }
                    if (round == 4)
                    {
                        return "0.0000";
                    }
                    if (round == 6)
                    {
                        return "0.000000";
                    }
                }
                if (round == 6)
                {
                    return string.Format("{0:n6}", value, 6);
                }
                else if (round == 10)
                {
                    return string.Format("{0:n10}", value, 10);
                }
                else if (round == 4)
                {
                    return string.Format("{0:n4}", value, 4);
                }
                else if (round == 2)
                {
                    return string.Format("{0:n2}", value, 2);
                }
                else
                {
                    return "0.00";
                }
            }
        }

        /// <summary>
        /// Same precision mapping as dRoundingFixed, but it ignores hide-wage and returns an empty
        /// string for zero, so zero frequencies show as blank.
        /// </summary>
        public string dRoundingFixedFrequency(object value, int round)
        {
            if (Convert.ToDouble(value) == 0d)
            {
                return "";
            }
            if (round == 6)
            {
                return string.Format("{0:n6}", value, 6);
            }
            else if (round == 10)
            {
                return string.Format("{0:n10}", value, 10);
            }
            else if (round == 4)
            {
                return string.Format("{0:n4}", value, 4);
            }
            else if (round == 2)
            {
                return string.Format("{0:n2}", value, 2);
            }
            else return "0.00";

        }

        /// <summary>
        /// Precision comes from OT_ROUNDING, and a blank or "0" setting means 0. Unlike
        /// RoundingRate, precision 0 has no branch here, so a non-zero value then returns an empty
        /// string.
        /// </summary>
        public string RoundingOTRate(object value)
        {
            int nrounding = !(OT_ROUNDING == string.Empty) && !(OT_ROUNDING == "0") ? Convert.ToInt16(OT_ROUNDING) : 0;
            if (IS_HIDE_WAGE)
            {
                return sHideWageChar;
            }
            else
            {
                if (Convert.ToDouble(value) == 0d)
                {
                    return string.Empty;
                }
                else
                {
                    if (nrounding == 6)
                    {
                        return string.Format("{0:n6}", value, 6);
                    }
                    else if (nrounding == 4)
                    {
                        return string.Format("{0:n4}", value, 4);
                    }
                    else if (nrounding == 2)
                    {
                        return string.Format("{0:n2}", value, 2);
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }


        /// <summary>
        /// Returns the same value as IS_HIDE_WAGE.
        /// </summary>
        public bool ReadOnly()
        {
            if (IS_HIDE_WAGE)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A zero value returns a padded zero for precision 2, 4 or 6. Any other precision ends at
        /// the final "0.00", even for non-zero values. For example, a blank OT_ROUNDING turns 12.5
        /// into "0.00".
        /// </summary>
        public string RoundingOT(object value)
        {
            int nrounding = !(OT_ROUNDING == string.Empty) && !(OT_ROUNDING == "0") ? Convert.ToInt16(OT_ROUNDING) : 0;
            if (IS_HIDE_WAGE)
            {
                return sHideWageChar;
            }
            else
            {
                if (Convert.ToDouble(value) == 0d)
                {
                    if (nrounding == 2)
                    {
                        return "0.00";
                    }
                    if (nrounding == 4)
                    {
                        return "0.0000";
                    }
                    if (nrounding == 6)
                    {
                        return "0.000000";
                    }
                }
                else
                {
                    if (nrounding == 6)
                    {
                        return string.Format("{0:n6}", value, 6);
                    }
                    if (nrounding == 2)
                    {
                        return string.Format("{0:n2}", value, 2);
                    }
                    if (nrounding == 4)
                    {
                        return string.Format("{0:n4}", value, 4);
                    }
                }
                return "0.00";
            }
        }

        /// <summary>
        /// Builds twelve period keys by appending the month, padded to two digits, to the year. The
        /// year itself is not padded, so Year 7 gives "701" through "712".
        /// </summary>
        protected List<string> PeriodInAYear(int Year)
        {
            List<string> m_cPeriod = new List<string>();
            for (int i = 1; i <= 12; i++)
            {
                m_cPeriod.Add(Year.ToString() + (i).ToString().PadLeft(2, '0'));
            }
            return m_cPeriod;
        }
    }
}
