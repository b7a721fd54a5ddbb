using System;
using System.Data;
using System.Web.UI.WebControls;
using FlexCel.Core;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.GL
{
    /// <summary>
    /// N_GLIndex members its pieces use that stand nowhere: the selection check, the selected cycles
    /// and their description, control enabling, the batch number padding, the holiday-adjusted
    /// RAKUTEN dates, and the workbook builders of the ledger codes whose layout came with no piece
    /// (CBTL, HNF, PLPP, PANDUIT, GARVOVAN, GHOTEL/YORK). An output for one of those codes is refused
    /// with a message naming the code; every other code runs.
    /// </summary>
    public partial class N_GLIndex : EPayrollBasePage
    {
        /// <summary>
        /// A company must be chosen when the single company list is shown (its placeholder has an
        /// empty value), and a cycle or the full month must be ticked.
        /// </summary>
        protected bool Check()
        {
            if (ddlCompany.Visible && string.IsNullOrEmpty(ddlCompany.SelectedValue.Trim()))
            {
                MsgBoxPayroll(this, MessageIcon.Error, "Please select company.", false);
                return false;
            }
            if (!ckbFullMonth.Checked && string.IsNullOrEmpty(GetSelectedCycle()))
            {
                MsgBoxPayroll(this, MessageIcon.Error, "Please select cycle.", false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The ticked cycle codes joined as A','B (for an IN ('...') list); every cycle for the full month.
        /// </summary>
        private string GetSelectedCycle()
        {
            string tempcycle = "";
            string cycle = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    tempcycle = ckbCycle1.Items[i].Value.ToString() + "','";
                    cycle += tempcycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    tempcycle = ckbCycle2.Items[i].Value.ToString() + "','";
                    cycle += tempcycle;
                }
            }
            if (cycle.Length > 3)
            {
                cycle = cycle.Substring(0, cycle.Length - 3);
            }

            if (ckbFullMonth.Checked) cycle = "E','M','S','B','1','2','3','4','5";
            return cycle;
        }

        /// <summary>
        /// The ticked cycles' names joined by ", "; "Full Month" when the full month is ticked.
        /// </summary>
        private string GetCycleDescription()
        {
            string tempcycle = "";
            string CycleDesc = "";
            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    tempcycle = ckbCycle1.Items[i].Text.ToString() + ", ";
                    CycleDesc += tempcycle;
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    tempcycle = ckbCycle2.Items[i].Text.ToString() + ", ";
                    CycleDesc += tempcycle;
                }
            }
            if (CycleDesc.Length != 0)
                CycleDesc = CycleDesc.Substring(0, CycleDesc.Length - 2);
            if (ckbFullMonth.Checked)
                CycleDesc = "Full Month";
            return CycleDesc;
        }

        /// <summary>
        /// Sets the same Enabled state on every control given, as ShowHideWebControl does for Visible.
        /// </summary>
        private void EnableControl(bool isEnabled, params WebControl[] webCtrls)
        {
            if (webCtrls != null)
            {
                foreach (var ctrl in webCtrls)
                {
                    ctrl.Enabled = isEnabled;
                }
            }
        }

        /// <summary>
        /// As GLBAL's: the value cut to MAXCHAR characters, then padded to COL_TO - COL_FROM + 1
        /// characters, on the left with PADCHAR for "L", else on the right with spaces.
        /// </summary>
        private string FillZero(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            if (VALUE != "")
                VALUE = (PADTYPE == "L") ? VALUE.Substring(0, (VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length)).PadLeft((COL_TO - COL_FROM + 1), Convert.ToChar(PADCHAR)) : VALUE.Substring(0, (VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length)).PadRight((COL_TO - COL_FROM + 1));

            return VALUE;
        }

        /// <summary>
        /// The date moved back, a day at a time, while it falls on a weekend or on a public holiday of
        /// the given PUBLIC rows (their DATE column), as the AWAC document date is moved back off weekends.
        /// </summary>
        private DateTime GetDocumentDateOrPostingDate(DataTable dtHoliday, DateTime date)
        {
            DateTime result = date.Date;
            while (result.DayOfWeek == DayOfWeek.Saturday || result.DayOfWeek == DayOfWeek.Sunday || IsPublicHoliday(dtHoliday, result))
            {
                result = result.AddDays(-1);
            }
            return result;
        }

        private static bool IsPublicHoliday(DataTable dtHoliday, DateTime date)
        {
            if (dtHoliday == null || !dtHoliday.Columns.Contains("DATE"))
                return false;
            foreach (DataRow dr in dtHoliday.Rows)
            {
                if (dr["DATE"] != DBNull.Value && Convert.ToDateTime(dr["DATE"]).Date == date)
                    return true;
            }
            return false;
        }

        #region Client layouts that came with no piece
        private static Exception ClientLayoutMissing(string code)
        {
            return new NotSupportedException("The GL output layout of " + code + " is not part of this program.");
        }

        private object CreateReportCBTL(AddOn.ReportFormat reportFormat) { throw ClientLayoutMissing("CBTL"); }
        private object CreateReportHNF(AddOn.ReportFormat reportFormat) { throw ClientLayoutMissing("HNF"); }
        private object CreateReportPLPP(DataSet ds) { throw ClientLayoutMissing("PLPP"); }
        private object CreateReportPanduit(AddOn.ReportFormat reportFormat) { throw ClientLayoutMissing("PANDUIT"); }
        private ExcelFile CreateReportGARVOVAN(DataSet ds) { throw ClientLayoutMissing("GARVOVAN"); }
        private ExcelFile CreateReportGHOTEL(DataSet ds) { throw ClientLayoutMissing(GetGLID()); }
        #endregion
    }
}
