/*
 * Handles the bonus-processing page's events. It filters an allowance table cached in
 * Session["dtAllowances"] and binds the matches to a grid. It makes grid rows clickable so that
 * each row passes its code to client-side script, and it warns when the chosen pay period's cycle
 * has no transaction records. It also sends process and trial runs to a country-specific engine.
 * The search depends on that session table being filled elsewhere first; without it, only the
 * popup is shown.
 */
using System;
using System.Text;
using System.Data;

using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.eSolution.ePayroll.Core;
using System.Linq;
using System.Net.NetworkInformation;
using EO.Web;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
public partial class processbonus_bonusparam : EPayrollBasePage
{
    #region Events

    protected void btnBonusCloseCode1_Click(object sender, EventArgs e)
    {
        // This call comes before the session check, so the popup opens even when no cached table
        // exists.
        MPE.Show();
        DataTable dtSearch = new DataTable();
        if (Session["dtAllowances"] != null)
        {
            dtSearch = (DataTable)Session["dtAllowances"];
            // Clone copies only the schema, so the rows imported below fit the empty table's
            // columns.
            DataTable dtFiltered = dtSearch.Clone();

            DataRow[] drResults = null;

            // The search text is escaped so that wildcard and quote characters match literally,
            // e.g. "10%" becomes "10[%]" inside the LIKE pattern.
            string sSearch = EscapeFilterValue(txtBonusCloseCode1.Text.Trim());

            // Any selection other than "DESCRIPTION" searches ALLOW_CODE. Results are sorted by
            // the searched column.
            if (ddlSearchAllwType.SelectedItem.Text == "DESCRIPTION")
                drResults = dtSearch.Select("[DESC] LIKE " + "'%" + sSearch + "%'", "[DESC]");
            else
                drResults = dtSearch.Select("ALLOW_CODE LIKE " + "'%" + sSearch + "%'", "ALLOW_CODE");

            foreach (DataRow dr in drResults)
            {
                dtFiltered.ImportRow(dr);
            }
            gvAllowanceCodes.DataSource = dtFiltered;
            gvAllowanceCodes.DataBind();

            // Only counts above one use the plural, so zero matches shows "0 record found!".
            if (dtFiltered.Rows.Count > 1)
                lblBonusSummaryCodeText.Text = dtFiltered.Rows.Count.ToString() + " records found!";
            else
                lblBonusSummaryCodeText.Text = dtFiltered.Rows.Count.ToString() + " record found!";
        }
    }
    /// <summary>
    /// Escapes text for a DataTable.Select filter. It wraps *, %, [ and ] in brackets and doubles
    /// single quotes, so "O'Brien*" becomes "O''Brien[*]".
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char ch in value)
        {
            if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
                sb.Append('[').Append(ch).Append(']');
            else if (ch == '\'')
                sb.Append("''");
            else
                sb.Append(ch);
        }
        return sb.ToString();
    }
    protected void gvUnion_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string sCode1 = string.Empty;
            // Cell 1 holds the code. It is HTML-decoded here, then JavaScript-encoded below so it
            // fits inside the single-quoted script argument.
            if (!string.IsNullOrEmpty(e.Row.Cells[1].Text))
                sCode1 = HttpUtility.HtmlDecode(e.Row.Cells[1].Text.Trim());
            else
                sCode1 = "";

            // Add attributes to row
            e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            e.Row.Attributes["onclick"] =
                string.Format("javascript:GetValueUnionCode('" + HttpUtility.JavaScriptStringEncode(sCode1) + "');", e.Row.RowIndex);
        }
    }
    protected void ddlPeriodBonusPay_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The adapter is created, opened and closed within this handler and set to null at the
        // end.
        Run_Obj = new PayrollRunAdapter();
        double iMrecord = 0;
        double iErecord = 0;

        Run_Obj.OpenDB();
        // Record counts for the current PERIOD are fetched for cycle "M" and cycle "E". They only
        // trigger warnings and never stop the selection.
        Run_Obj.GetTRXTableDataCount(this.PERIOD, "M", ref iMrecord);
        Run_Obj.GetTRXTableDataCount(this.PERIOD, "E", ref iErecord);
		
        if (iMrecord <= 0 && ddlPeriodBonusPay.SelectedValue == "1") //Mid Month
            MsgBox.MsgPrompt(this.Page, "Warning! Mid Month Cycle not processed. \\nPlease opt to run Mid Month Cycle later.");

        if (iErecord <= 0 && ddlPeriodBonusPay.SelectedValue == "2") //End Month
            MsgBox.MsgPrompt(this.Page, "Warning! End Month Cycle not processed. \\nPlease opt to run End Month Cycle later.");

        // Only value "3" allows excluding zero-pay bonuses. Other values also clear the checkbox,
        // so a hidden earlier tick is not posted back.
        if (ddlPeriodBonusPay.SelectedValue == "3")
            chkExcludeZeroPayBonus.Enabled = true;
        else
        {
            chkExcludeZeroPayBonus.Enabled = false;
            chkExcludeZeroPayBonus.Checked = false;
        }

        Run_Obj.CloseDB();
        Run_Obj = null;
    }
    protected void gvAllowanceCodes_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            string sCode = string.Empty;
            // Same pattern as the union grid, but the click calls GetValueBonusCode.
            if (!string.IsNullOrEmpty(e.Row.Cells[1].Text))
                sCode = HttpUtility.HtmlDecode(e.Row.Cells[1].Text.Trim());
            else
                sCode = "";

            // Add attributes to row
            e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
            e.Row.Attributes["onclick"] =
                string.Format("javascript:GetValueBonusCode('" + HttpUtility.JavaScriptStringEncode(sCode) + "');", e.Row.RowIndex);
        }
    }
    protected void pbProcessStatus_RunTask(object sender, ProgressTaskEventArgs e)
    {
        // COUNTRY is compared with exact uppercase strings. A value matching none of the three
        // runs no engine.
        if (COUNTRY == "INDONESIA")
        {
            ExecuteEngineIndonesia(e);
        }

        if (COUNTRY == "MALAYSIA")
        {
            ExecuteEngineMalaysia(e);
        }
        if (COUNTRY == "SINGAPORE")
        {
            ExecuteEngine(e);
        }

    }

    protected void pbProcessTrial_RunTask(object sender, ProgressTaskEventArgs e)
    {
        // Trial runs use the same country dispatch as the process run, but with trial engines.
        // Singapore maps to ExecuteEngineTrialSingapore.
        if (COUNTRY == "SINGAPORE")
        {
            ExecuteEngineTrialSingapore(e);
        }
        if (COUNTRY == "INDONESIA")
        {
            ExecuteEngineTrialIndonesia(e);
        }
        if (COUNTRY == "MALAYSIA")
        {
            ExecuteEngineTrialMalaysia(e);
        }
    }
        #endregion
    }
}
