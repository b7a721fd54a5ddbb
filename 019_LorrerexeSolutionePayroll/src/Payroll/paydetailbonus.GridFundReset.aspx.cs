/*
 * Handles the single-currency allowance grid and the Change Fund reset for one employee's payroll.
 * The row-binding handler reads the first and last rows the grid holds. It locks a Basic Salary
 * row and rows for the four named community funds, and wires popup and delete buttons on the other
 * rows. A Session flag makes the last row post a delete on click, for one binding pass only. Two
 * helpers colour code cells for prorated or formula codes, one querying the payroll adapter per
 * row and the other filtering a DataTable held in Session. The reset handler reads the entered
 * fund amounts, loads the employee's department, cost centre, category, company and employer CPF
 * reference, and calls the adapter's reset. It audits each changed amount, reruns payroll for the
 * employee and refreshes the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.Connection;
using System.Data.OleDb;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, ICallbackEventHandler
    {
        #region "EVENT HANDLER"

        /// <summary>
        /// Runs for every bound row, but never looks at e.Row except for its type. It works on the
        /// first entry (grwft) and the last entry (grw2) of the grid's Rows collection, so the same
        /// rows are adjusted again on each call during a bind.
        /// </summary>
        protected void gridviewallowsingle_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // The delete flag is read from Session on every row, so it stays true for all rows of
            // the current bind until the footer row arrives.
            Boolean bRowDeleted = false; 
            if (Session["ALLOWCODEDELETED"] != null && (Boolean)Session["ALLOWCODEDELETED"])
            {
                bRowDeleted = true;
            }

            // The footer is bound after the data rows, so clearing the flag here limits the
            // delete-on-click behaviour to one binding pass. If the flag were not reset, every
            // later bind would keep making the last row post a delete.
            if (e.Row.RowType == DataControlRowType.Footer && bRowDeleted)
            {
                Session["ALLOWCODEDELETED"] = false;
            }

            // With no rows in the grid, nothing below runs, including the column hiding.
            if (gridviewallowsingle != null)
                if (gridviewallowsingle.Rows.Count > 0)
                {
                    GridView gridTemp = (GridView)sender;
                    // Cell 1 of the first and of the last row carries the allowance description
                    // text. With a single row, both variables point to the same cell.
                    DataControlFieldCell forcell = gridTemp.Rows[0].Cells[1] as DataControlFieldCell;
                    DataControlFieldCell forcellFT = gridTemp.Rows[gridTemp.Rows.Count - 1].Cells[1] as DataControlFieldCell;
                    // Columns 3, 4, 5 and 9 are hidden again on each call. Column 9 is still read
                    // below, because hiding a column does not remove its cells from the rows.
                    gridTemp.Columns[3].Visible = false;
                    gridTemp.Columns[4].Visible = false;
                    gridTemp.Columns[5].Visible = false;
                    gridTemp.Columns[9].Visible = false;

                    GridViewRow grw2;
                    GridViewRow grwft;
                    // grw2 is the last row and grwft is the first row. With exactly one row, only
                    // grwft is set, and the last-row block further down is skipped by its own
                    // two-row check.
                    if (gridviewallowsingle.Rows.Count >= 2)
                    {
                        grw2 = gridTemp.Rows[gridTemp.Rows.Count - 1];
                        grwft = gridTemp.Rows[0];
                    }
                    else if (gridviewallowsingle.Rows.Count == 1)
                    {
                        grwft = gridTemp.Rows[0];
                        grw2 = null;
                    }
                    else
                    {
                        grwft = null;
                        grw2 = null;
                    }

                    // Row handling depends on the description in cell 1 being non-empty. If cell 1
                    // renders through a template with no plain Text, the first row is left as
                    // bound.
                    if (forcell != null && forcell.Text.Length > 0)
                    {
                        // Cell 9 of the first row holds the delete button that the branches below
                        // enable or disable.
                        DataControlFieldCell forcell_8 = gridTemp.Rows[0].Cells[9] as DataControlFieldCell;
                        String sCode = "";
                        // sCode is the trimmed, upper-cased allowance code from the label, or
                        // empty when the label is absent or blank. It lets a fund row be
                        // recognised by code even when its description differs, for example code
                        // "cdac " becomes "CDAC".
                        if (((Label)grwft.FindControl("lblAllowanceCode1")) != null && !string.IsNullOrEmpty(((Label)grwft.FindControl("lblAllowanceCode1")).Text))
                        {
                            sCode = ((Label)grwft.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                        }

                        // A Basic Salary first row becomes read-only. The code text box and its
                        // popup button are hidden, the label is shown instead, split-amount is
                        // disabled, and the delete cell and button are disabled and given the
                        // disabled image class.
                        if (forcell.Text.ToUpper().Trim() == "BASIC SALARY")
                        {
                            if (grwft.Cells[0].FindControl("txtCode") != null)
                            {
                                ((TextBox)grwft.Cells[0].FindControl("txtCode")).Visible = false;
                            }

                            if (grwft.Cells[0].FindControl("btnCode") != null)
                            {
                                ((Button)grwft.Cells[0].FindControl("btnCode")).Visible = false;
                            }
                            ((Label)grwft.FindControl("lblAllowanceCode1")).Visible = true;
                            if (grwft.Cells[0].FindControl("chkSplitAmt") != null)
                            {
                                ((CheckBox)grwft.Cells[0].FindControl("chkSplitAmt")).Enabled = false;
                            }

                            forcell_8.Enabled = false;
                            Button btnDel = (Button)forcell_8.FindControl("btnDeleteAllowCode");
                            if (btnDel != null)
                            {
                                btnDel.CssClass = "deleteImgDisabled";
                                btnDel.Enabled = false;
                            }

                            // When basic salary is locked and the employee on screen is the
                            // logged-in user's own employee number (both trimmed), the whole row's
                            // onclick is cleared. Otherwise the onclick of every cell except the
                            // last one is cleared, and this is done the same way whether or not a
                            // row is being edited.
                            if (LOCKBASICSALARY && grwft != null && !string.IsNullOrEmpty(EMPCODE) && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Empno) && EMPCODE.Trim() == ((EPayrollToken)Session["EPayrollToken"]).Empno.Trim())
                            {
                                grwft.Attributes["onclick"] = "";
                            }
                            else if (gridviewallowsingle.EditIndex < 0)
                            {
                                if (grwft != null)
                                {
                                    // The bound i <= Cells.Count - 2 skips the last cell, so with
                                    // 10 cells, cells 0 to 8 are cleared and cell 9 keeps its
                                    // attributes.
                                    for (Int32 i = 0; i <= grwft.Cells.Count - 2; i++)
                                    {
                                        grwft.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                            else
                            {
                                if (grwft != null)
                                {
                                    for (Int32 i = 0; i <= grwft.Cells.Count - 2; i++)
                                    {
                                        grwft.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                        }

                        else if (forcell.Text.ToUpper().Trim() != "SINDA FUND" && forcell.Text.ToUpper().Trim() !=
                           "CHINESE DEVT ASST. FUND" && forcell.Text.ToUpper().Trim() != "MOSQUE MENDAKI BLDG FUND" && forcell.Text.ToUpper().Trim() != "EURASIAN COMMUNITY FUND" && sCode != "CDAC" && sCode != "SINDA" && sCode != "MOSQ" && sCode != "EUCF")
                        {

                            // For a normal allowance, the delete cell is re-enabled, which undoes
                            // any disabling from a previous call on the same row.
                            forcell_8.Enabled = true;

                            if (gridviewallowsingle.EditIndex < 0)
                            {
                                if (grwft != null)
                                {
                                    for (Int32 i = 0; i <= grwft.Cells.Count - 2; i++)
                                    {
                                        grwft.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                            else
                            {
                                if (grwft != null)
                                {
                                    for (Int32 i = 0; i <= grwft.Cells.Count - 2; i++)
                                    {
                                        grwft.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }

                            // The code entry and popup button are made visible, and the popup
                            // buttons get the row index as CommandArgument with fixed command
                            // names. This lets a row command identify which row opened the
                            // allowance or foreign-currency popup.
                            if (grwft.Cells[0].FindControl("txtCode") != null)
                            {
                                ((TextBox)grwft.Cells[0].FindControl("txtCode")).Visible = true;
                            }

                            if (grwft.Cells[0].FindControl("btnCode") != null)
                            {
                                ((Button)grwft.FindControl("btnCode")).Visible = true;
                                (((Button)(grwft.FindControl("btnCode")))).CommandArgument = grwft.RowIndex.ToString();
                                (((Button)(grwft.FindControl("btnCode")))).CommandName = "SelectPopupAllowance";
                            }

                            if (((Button)grwft.FindControl("btnForeign")) != null)
                            {
                                (((Button)(grwft.FindControl("btnForeign")))).CommandArgument = grwft.RowIndex.ToString();
                                (((Button)(grwft.FindControl("btnForeign")))).CommandName = "SelectPopupForeign";
                            }
                            (((Button)(forcell_8.FindControl("btnDeleteAllowCode")))).CommandArgument = grwft.RowIndex.ToString();
                        }
                        else
                        {
                            if (grwft.Cells[0].FindControl("txtCode") != null)
                            {
                                ((TextBox)grwft.Cells[0].FindControl("txtCode")).ReadOnly = false;
                            }

                            if (grwft.Cells[0].FindControl("btnCode") != null)
                            {
                                ((Button)grwft.FindControl("btnCode")).Visible = true;
                                (((Button)(grwft.FindControl("btnCode")))).CommandArgument = grwft.RowIndex.ToString();
                                (((Button)(grwft.FindControl("btnCode")))).CommandName = "SelectPopupAllowance";
                            }

                            if (((Button)grwft.FindControl("btnForeign")) != null)
                            {
                                (((Button)(grwft.FindControl("btnForeign")))).CommandArgument = grwft.RowIndex.ToString();
                                (((Button)(grwft.FindControl("btnForeign")))).CommandName = "SelectPopupForeign";
                            }
                        }
                    }
                    // The last row is handled separately only when there are at least two rows. A
                    // one-row grid is covered entirely by the first-row logic above.
                    if (gridviewallowsingle.Rows.Count >= 2)
                    {
                        if (forcellFT != null && forcellFT.Text.Length > 0)
                        {
                            DataControlFieldCell forcell_8FT = gridTemp.Rows[gridTemp.Rows.Count - 1].Cells[9] as DataControlFieldCell;
                            Button btnDel = (Button)forcell_8FT.FindControl("btnDeleteAllowCode");
                            if (btnDel != null)
                            {
                                // The enabled image class is set first, and the fund check below
                                // switches it to disabled when needed. Without this step, a last
                                // row that stopped being a fund row would keep the disabled look
                                // from an earlier pass.
                                btnDel.CssClass = "deleteImg";
                            }

                            String sCode2 = "";
                            if (((Label)grw2.FindControl("lblAllowanceCode1")) != null && !string.IsNullOrEmpty(((Label)grw2.FindControl("lblAllowanceCode1")).Text))
                            {
                                sCode2 = ((Label)grw2.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                            }

                            // The same four names and four codes as the first-row check decide
                            // whether the last row is a fund row. In that case delete is disabled,
                            // row clicks are cleared, every input is hidden and the read-only
                            // labels are shown. All of these controls are cast directly, so the
                            // row template must contain each of them.
                            if (forcellFT.Text.ToUpper().Trim() == "SINDA FUND" || forcellFT.Text.ToUpper().Trim() ==
                                    "CHINESE DEVT ASST. FUND" || forcellFT.Text.ToUpper().Trim() == "MOSQUE MENDAKI BLDG FUND" || forcellFT.Text.ToUpper().Trim() == "EURASIAN COMMUNITY FUND" || sCode2 == "CDAC" || sCode2 == "EUCF" || sCode2 == "SINDA" || sCode2 == "MOSQ")
                            {
                                forcell_8FT.Enabled = false;
                                if (btnDel != null)
                                {
                                    btnDel.CssClass = "deleteImgDisabled";
                                    btnDel.Enabled = false;
                                }
                                grw2.Attributes["onclick"] = "";
                                ((TextBox)grw2.FindControl("txtCode")).Visible = false;
                                ((Button)grw2.FindControl("btnCode")).Visible = false;
                                ((TextBox)grw2.FindControl("txtForeign")).Visible = false;
                                ((Button)grw2.FindControl("btnForeign")).Visible = false;
                                ((TextBox)grw2.FindControl("txtallowexchange")).Visible = false;
                                ((TextBox)grw2.FindControl("txtFrequency")).Visible = false;
                                ((TextBox)grw2.FindControl("txtRate")).Visible = false;
                                ((TextBox)grw2.FindControl("txtallowamount")).Visible = false;
                                ((CheckBox)grw2.FindControl("chkSplitAmt")).Visible = false;
                                ((Label)grw2.FindControl("lblAllowanceCode1")).Visible = true;
                                ((Label)grw2.FindControl("lblForeign1")).Visible = true;
                                ((Label)grw2.FindControl("lblallowexchange1")).Visible = true;
                                ((Label)grw2.FindControl("lblRate1")).Visible = true;
                                ((Label)grw2.FindControl("lblallowamount1")).Visible = true;

                            }
                            else if (bRowDeleted)
                            {
                                grw2.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gridviewallowsingle, "Delete$" + (gridTemp.Rows.Count - 1).ToString());
                            }
                            else if (gridviewallowsingle.EditIndex < 0)
                            {
                                (((Button)(grw2.FindControl("btnCode")))).CommandArgument = grw2.RowIndex.ToString();
                                (((Button)(grw2.FindControl("btnCode")))).CommandName = "SelectPopupAllowance";

                                if (((Button)grw2.FindControl("btnForeign")) != null)
                                {
                                    (((Button)(grw2.FindControl("btnForeign")))).CommandArgument = grw2.RowIndex.ToString();
                                    (((Button)(grw2.FindControl("btnForeign")))).CommandName = "SelectPopupForeign";
                                }
                                for (Int32 i = 0; i <= grw2.Cells.Count - 2; i++)
                                {
                                    grw2.Cells[i].Attributes["onclick"] = "";
                                }
                            }
                            else if (gridviewallowsingle.EditIndex >= 0)
                            {
                                (((Button)(grw2.FindControl("btnCode")))).CommandArgument = grw2.RowIndex.ToString();
                                (((Button)(grw2.FindControl("btnCode")))).CommandName = "SelectPopupAllowance";

                                if (((Button)grw2.FindControl("btnForeign")) != null)
                                {
                                    (((Button)(grw2.FindControl("btnForeign")))).CommandArgument = grw2.RowIndex.ToString();
                                    (((Button)(grw2.FindControl("btnForeign")))).CommandName = "SelectPopupForeign";
                                }
                                if (grw2 != null)
                                {
                                    for (Int32 i = 0; i <= grw2.Cells.Count - 2; i++)
                                    {
                                        grw2.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                            (((Button)(grw2.FindControl("btnDeleteAllowCode")))).CommandArgument = grw2.RowIndex.ToString();
                        }
                    }
                }
        }
        /// <summary>
        /// Colours the first cell of each row of the active grid. The multi-currency grid is used
        /// when _bMultiCur is true, and the single-currency grid otherwise. Each row's lblCode is
        /// checked for the year taken from the first four characters of PERIOD. A prorated code
        /// turns yellow and a formula code turns sky blue, and because the formula check runs
        /// second, a code that is both ends up blue.
        /// </summary>
        protected void UpdateProratedBackgroundCell()
        {
            GridView grd = null;
            grd = _bMultiCur == true ? gridviewallow : gridviewallowsingle;
            // A new adapter replaces whatever RunObj held, and its connection is opened here and
            // closed after the loop. Each row makes two adapter calls.
            RunObj = new Adapters.PayrollRunAdapter();
            RunObj.OpenDB();
            String sYear = PERIOD.Substring(0, 4);
            if (grd.Rows.Count > 0)
            {
                for (int i = 0; i < grd.Rows.Count; i++)
                {
                    if (grd.Rows[i].FindControl("lblCode") != null && RunObj.IsProrated(((Label)grd.Rows[i].FindControl("lblCode")).Text.Trim(), sYear))
                    {
                        grd.Rows[i].Cells[0].BackColor = System.Drawing.Color.Yellow;
                    }
                    if (grd.Rows[i].FindControl("lblCode") != null && RunObj.IsFormula(((Label)grd.Rows[i].FindControl("lblCode")).Text.Trim(), sYear))
                    {
                        grd.Rows[i].Cells[0].BackColor = System.Drawing.Color.FromArgb(135, 206, 235);
                    }
                }
            }
            RunObj.CloseDB();

        }
        /// <summary>
        /// Colours cell 1 of one row using the codes table held in Session under "dtCodes", with no
        /// database access. The table must already be in Session and must have the ALLOW_CODE,
        /// IS_PRORATE and IS_FORMULA columns.
        /// </summary>
        protected void UpdateProratedBackgroundCellCodes(GridViewRow gvr)
        {
            DataTable dtCodes = (DataTable)Session["dtCodes"];
            DataRow[] drProrate = null;
            DataRow[] drFormula = null;
            // Each filter matches the row's trimmed cell-1 text as ALLOW_CODE together with a 'T'
            // flag.
            drProrate = dtCodes.Select("ALLOW_CODE = '" + gvr.Cells[1].Text.Trim() + "' AND IS_PRORATE = 'T'");
            drFormula = dtCodes.Select("ALLOW_CODE = '" + gvr.Cells[1].Text.Trim() + "' AND IS_FORMULA = 'T'");

            // GetUpperBound(0) >= 0 means at least one row matched, because an empty result has an
            // upper bound of -1. The formula colour is applied after the prorate colour, so it
            // wins when both match.
            if ((gvr.Cells[1].Text != null) && drProrate != null && drProrate.GetUpperBound(0) >= 0)
            {
                gvr.Cells[1].BackColor = System.Drawing.Color.FromArgb(255, 255, 0);
            }
            if ((gvr.Cells[1].Text != null) && drFormula != null && drFormula.GetUpperBound(0) >= 0)
            {
                gvr.Cells[1].BackColor = System.Drawing.Color.FromArgb(135, 206, 235);
            }

        }
        #endregion

        /// <summary>
        /// Hides the Change Fund popup, then resets the employee's fund figures, audits the amounts
        /// that changed, reruns payroll for this employee and refreshes the display.
        /// </summary>
        protected void btnChangeFundReset_Click(object sender, EventArgs e)
        {
            ModalPopupChangeFund.Hide();

            string sDepartment = string.Empty;
            string sCostCenter = string.Empty;
            string sCategory = string.Empty;
            string sCompany = string.Empty;
            string sEmployerCPFRef = string.Empty;
            double dCPFEEAmt = 0.0;
            double dCPFERAmt = 0.0;
            double dFWLAmt = 0.0;
            double dSDFAmt = 0.0;
            Library objLib = new Library();
            DataTable dtEmployee = new DataTable();

            // Each amount stays 0.0 unless its box holds text that passes the numeric check with
            // float styles. For example, "12.50" gives 12.5, while "" or "abc" leave 0.0, and a
            // 0.0 still counts as an entered value in the audit comparison below.
            if (txtChangeFundCPFEE != null && !string.IsNullOrEmpty(txtChangeFundCPFEE.Text) && objLib.isNumeric(txtChangeFundCPFEE.Text.Trim(), NumberStyles.Float))
            {
                dCPFEEAmt = Convert.ToDouble(txtChangeFundCPFEE.Text);
            }

            if (txtChangeFundCPFER != null && !string.IsNullOrEmpty(txtChangeFundCPFER.Text) && objLib.isNumeric(txtChangeFundCPFER.Text.Trim(), NumberStyles.Float))
            {
                dCPFERAmt = Convert.ToDouble(txtChangeFundCPFER.Text);
            }

            if (txtChangeFundFWL != null && !string.IsNullOrEmpty(txtChangeFundFWL.Text) && objLib.isNumeric(txtChangeFundFWL.Text.Trim(), NumberStyles.Float))
            {
                dFWLAmt = Convert.ToDouble(txtChangeFundFWL.Text);
            }

            if (txtChangeFundSDF != null && !string.IsNullOrEmpty(txtChangeFundSDF.Text) && objLib.isNumeric(txtChangeFundSDF.Text.Trim(), NumberStyles.Float))
            {
                dSDFAmt = Convert.ToDouble(txtChangeFundSDF.Text);
            }

            if (_sCountry == "INDONESIA")
            {
                if (txtJKNEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployeeChangeFund.Text) && objLib.isNumeric(txtJKNEmployeeChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    double dJKNEE = Convert.ToDouble(txtJKNEmployeeChangeFund.Text);
                }

                if (txtJKNEmployerChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployerChangeFund.Text) && objLib.isNumeric(txtJKNEmployerChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    double dJKNER = Convert.ToDouble(txtJKNEmployerChangeFund.Text);
                }

                if (txtJPEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJPEmployeeChangeFund.Text) && objLib.isNumeric(txtJPEmployeeChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    double dJPEE = Convert.ToDouble(txtJPEmployeeChangeFund.Text);
                }

                if (txtJPEmployerChangeFund != null && !string.IsNullOrEmpty(txtJPEmployerChangeFund.Text) && objLib.isNumeric(txtJPEmployerChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    double dJPER = Convert.ToDouble(txtJPEmployerChangeFund.Text);
                }
            }

            // An existing adapter is reused if present, and its connection stays open through the
            // lookup, the reset and the audit writes.
            if (RunObj == null)
                RunObj = new Adapters.PayrollRunAdapter();
            RunObj.OpenDB();
            // The employee lookup adds a filter on EMP_NO to the XQUERY and UQUERY conditions.
            // Single quotes in the code are doubled so "O'NEIL" becomes "O''NEIL", and a null
            // EMPCODE becomes an empty string.
            RunObj.GetEmployeeTableLimited(XQUERY + UQUERY, " AND EMPLOYEE.EMP_NO='" + (EMPCODE ?? string.Empty).Replace("'", "''") + "' ", ref dtEmployee);

            // Each organisation field falls back to an empty string when no employee row came back
            // or when the column is blank.
            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["DEPARTMENT_CODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["DEPARTMENT_CODE"].ToString()))
            {
                sDepartment = dtEmployee.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
            }
            else
            {
                sDepartment = "";
            }
            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["COST_CENTRE_CODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["COST_CENTRE_CODE"].ToString()))
            {
                sCostCenter = dtEmployee.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
            }
            else
            {
                sCostCenter = "";
            }
            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["CATEGORY_CODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["CATEGORY_CODE"].ToString()))
            {
                sCategory = dtEmployee.Rows[0]["CATEGORY_CODE"].ToString().Trim();
            }
            else
            {
                sCategory = "";
            }
            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["COMPANYCODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["COMPANYCODE"].ToString()))
            {
                sCompany = dtEmployee.Rows[0]["COMPANYCODE"].ToString().Trim();
            }
            else
            {
                sCompany = "";
            }
            // Unlike the other fields, BATCH_GROUP reads Rows[0] without a row-count check, so
            // when it is empty the lookup must have returned a row.
            if (string.IsNullOrEmpty(BATCH_GROUP))
            {
                BATCH_GROUP = dtEmployee.Rows[0]["BATCH_GROUP"].ToString().Trim();
            }

            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["EMPLOYER_CPF_REF"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["EMPLOYER_CPF_REF"].ToString()) )
            {
                sEmployerCPFRef = dtEmployee.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            }
            else
            {
                sEmployerCPFRef = "";
            }
            // TRIALMODE is a char and is passed as its one-character string, for example 'T'
            // becomes "T".
            RunObj.ResetChangeFund(PERIOD, CYCLE, EMPCODE, sDepartment, sCostCenter, sCategory, sCompany, BATCH_GROUP, TRIALMODE.ToString(), sEmployerCPFRef);

            // The original amounts come from hidden fields on the page. An empty field counts as
            // 0, and a non-empty field must parse as a double or Convert throws.
            _ORIGINAL_CPFER = hfOriginalValueER.Value != string.Empty ? Convert.ToDouble(hfOriginalValueER.Value) : 0;
            _ORIGINAL_CPFEE = hfOriginalValueEE.Value != string.Empty ? Convert.ToDouble(hfOriginalValueEE.Value) : 0;
            _ORIGINAL_FWL = hfOriginalValueFWL.Value != string.Empty ? Convert.ToDouble(hfOriginalValueFWL.Value) : 0;
            _ORIGINAL_SDF = hfOriginalValueSDF.Value != string.Empty ? Convert.ToDouble(hfOriginalValueSDF.Value) : 0;

            // The audit writer shares the adapter's connection and transaction. One audit record
            // is written for each of the four fixed amounts whose entered value differs from its
            // original, with the entered value passed before the original. For example, original
            // EE 100 and an empty box give a record with "0" and "100".
            auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
            if (_ORIGINAL_CPFEE != dCPFEEAmt)
                auditmain.Generate("P_HTRX", "FIXED_CPF_EE", dCPFEEAmt.ToString(), _ORIGINAL_CPFEE.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);

            if (_ORIGINAL_CPFER != dCPFERAmt)
                auditmain.Generate("P_HTRX", "FIXED_CPF_ER", dCPFERAmt.ToString(), _ORIGINAL_CPFER.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);

            if (_ORIGINAL_FWL != dFWLAmt)
                auditmain.Generate("P_HTRX", "FIXED_FWL", dFWLAmt.ToString(), _ORIGINAL_FWL.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);

            if (_ORIGINAL_SDF != dSDFAmt)
                auditmain.Generate("P_HTRX", "FIXED_SDF", dSDFAmt.ToString(), _ORIGINAL_SDF.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);

            // The adapter's connection is closed before processing. PAYROLL_MAIN is built from the
            // period, cycle, database name, user and server, not from RunObj's connection.
            RunObj.CloseDB();
            //processing
            PAYROLL_MAIN objMain = new PAYROLL_MAIN(this.PERIOD, this.CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            objMain.ISENCRYPT = EPayrollSession.IsEncrypt;
            // These settings run the employee's payroll with no process flag, no basic reload, no
            // recalculation and not as a trial run.
            objMain.IS_PROCESS = false;
            objMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            objMain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            objMain.RELOADBASIC = false;
            objMain.RECALC = false;
            // The type set here is kept only for cycles other than B and S. Those two cycles
            // overwrite it below.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                objMain.CTYPE = "CASUAL";
            }
            else
            {
                objMain.CTYPE = "";
            }
            objMain.TRIAL_RUN = false;
            // The batch group comes from the txtBatch box, not from the BATCH_GROUP value filled
            // in above.
            objMain.BATCH_GROUP = txtBatch.Text;
            // The country falls back to "SINGAPORE" when the session token's country is empty.
            objMain.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)
                              HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            objMain.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            objMain.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            // Cycle "B" with trial mode 'T' runs the bonus process as BONUSTRIAL, and plain "B"
            // runs it as BONUS. Cycle "S" runs the normal process as SPECIAL, and any other cycle
            // runs it with the CASUAL or empty type set earlier.
            if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
            {
                objMain.CTYPE = "BONUSTRIAL";
                objMain.ProcessBonus(EMPCODE);
            }
            else if (this.CYCLE.Trim() == "B")
            {
                objMain.CTYPE = "BONUS";
                objMain.ProcessBonus(EMPCODE);
            }
            else if (this.CYCLE.Trim() == "S")
            {
                objMain.CTYPE = "SPECIAL";
                objMain.Process(EMPCODE);
            }
            else
            {
                objMain.Process(EMPCODE);
            }
            // When the first pass sets SCRIPT_RUN, the same cycle selection runs a second time
            // with the same inputs.
            if (objMain.SCRIPT_RUN)
            {
                if (this.CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                {
                    objMain.CTYPE = "BONUSTRIAL";
                    objMain.ProcessBonus(EMPCODE);
                }
                else if (this.CYCLE.Trim() == "B")
                {
                    objMain.CTYPE = "BONUS";
                    objMain.ProcessBonus(EMPCODE);
                }
                else if (this.CYCLE.Trim() == "S")
                {
                    objMain.CTYPE = "SPECIAL";
                    objMain.Process(EMPCODE);
                }
                else
                {
                    objMain.Process(EMPCODE);
                }
            }

            // The page takes over the processor's connection and transaction before refreshing.
            // RefreshDisplay runs while that connection is still open, and it is closed only after
            // the refresh.
            this.CONNECTIONS = objMain.CONNECTIONS;
            this.TRANSACTIONS = objMain.TRANSACTIONS;
            // The editing flag in Session is cleared and the new-allowance button is re-enabled,
            // so the grid returns to its non-editing state after the reset.
            Session["bRowEditing"] = false;
            RefreshDisplay();
            objMain.CONNECTIONS.Close();
            btnNewAllow.Enabled = true;
            objMain = null;

            
        }

    }
}
