/*
 * Locks or opens rows of the single-currency allowance grid as it binds, colours allowance code
 * cells, and resets an employee's changed fund amounts before recalculating their payroll. The
 * row-binding handler works on the grid's first and last rows. Basic Salary rows and community
 * fund rows are made read-only, and other rows get their popup and delete buttons wired to the row
 * index. A session flag marks a pass that follows a deletion, and the footer row clears it. The
 * reset handler reads the popup's amounts, loads the employee's organisation codes, resets the
 * fund and audits each changed value. It then reruns payroll for the one employee and redraws the
 * page.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.Payroll;
    using Lorrerex.PayrollCore.BusinessLogic;
    using Lorrerex.PayrollCore.Connection;
    using Lorrerex.PayrollCore.Core;
    using Lorrerex.PayrollCore.Lib;
    using Lorrerex.WebUtil;
    using DbUtil;

    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {

        #region Page Control
        /// <summary>
        /// Each call works on the first and last rows the grid already holds, not on e.Row, and it
        /// runs for header, data and footer rows alike. The first and last row settings are
        /// therefore applied again on every call, and the last call wins.
        /// </summary>
        protected void gridviewallowsingle_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            bool allowcodedeleted = false;

            // The flag counts only when the session holds a true boolean; a missing entry leaves
            // it false.
            if (Session["ALLOWCODEDELETED"] != null && (bool)Session["ALLOWCODEDELETED"] == true)
            {
                allowcodedeleted = true;
            }

            // The footer binds after the data rows, so clearing the flag here lets every data row
            // of this pass see it and stops the next binding pass from seeing it.
            if (e.Row.RowType == DataControlRowType.Footer & allowcodedeleted)
            {
                Session["ALLOWCODEDELETED"] = false;
            }

            // Nothing is done until the grid holds at least one data row.
            if (gridviewallowsingle != null && gridviewallowsingle.Rows.Count > 0)
            {
                GridView gvGrid = (GridView)sender;
                // Both cells are the second cell (index 1) of their row, and their text decides
                // the locking below. With one row, both lookups point at the same row.
                DataControlFieldCell cellfirstrow1 = gvGrid.Rows[0].Cells[1] as DataControlFieldCell;
                DataControlFieldCell celllastrow1 = gvGrid.Rows[gvGrid.Rows.Count - 1].Cells[1] as DataControlFieldCell;

                // Columns 3, 4, 5 and 9 are hidden on every call. Column 9 holds the delete button
                // that is still looked up and configured below.
                gvGrid.Columns[3].Visible = false;
                gvGrid.Columns[4].Visible = false;
                gvGrid.Columns[5].Visible = false;
                gvGrid.Columns[9].Visible = false;


                GridViewRow grdlastrow;
                GridViewRow grdfirstrow;

                // With one row grdlastrow stays null, and this is why the last-row block further
                // down also requires at least two rows.
                if (gridviewallowsingle.Rows.Count >= 2)
                {
                    grdlastrow = gvGrid.Rows[gvGrid.Rows.Count - 1];
                    grdfirstrow = gvGrid.Rows[0];
                }
                else if (gridviewallowsingle.Rows.Count == 1)
                {
                    grdlastrow = null;
                    grdfirstrow = gvGrid.Rows[0];
                }
                else
                {
                    grdlastrow = null;
                    grdfirstrow = null;
                }

                // The first row falls into one of three cases: Basic Salary, an ordinary
                // allowance, or one of the four community funds, matched by description or by
                // allowance code.
                if (cellfirstrow1 != null && cellfirstrow1.Text.Length > 0)
                {
                    DataControlFieldCell delcellfirstrow1;
                    delcellfirstrow1 = gvGrid.Rows[0].Cells[9] as DataControlFieldCell;
                    string allowancecodeb = "";
                    // The allowance code is trimmed and upper-cased, and stays empty when the
                    // label is missing or blank. It is matched against CDAC, SINDA, MOSQ and EUCF.
                    if (grdfirstrow.FindControl("lblAllowanceCode1") != null && !string.IsNullOrEmpty(((Label)grdfirstrow.FindControl("lblAllowanceCode1")).Text))
                    {
                        allowancecodeb = ((Label)grdfirstrow.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                    }
                    // A Basic Salary row is made read-only: the code input and its popup button
                    // are hidden, the code label is shown instead, and the split checkbox and
                    // delete button are disabled.
                    if (cellfirstrow1.Text.ToUpper().Trim() == "BASIC SALARY")
                    {
                        if (grdfirstrow.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)grdfirstrow.Cells[0].FindControl("txtCode")).Visible = false;
                        }
                        if (grdfirstrow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)grdfirstrow.Cells[0].FindControl("btnCode")).Visible = false;
                        }
                        ((Label)grdfirstrow.FindControl("lblAllowanceCode1")).Visible = true;
                        if (grdfirstrow.Cells[0].FindControl("chkSplitAmt") != null)
                        {
                            ((CheckBox)grdfirstrow.Cells[0].FindControl("chkSplitAmt")).Enabled = false;
                        }

                        delcellfirstrow1.Enabled = false;
                        Button delbtn1 = (Button)delcellfirstrow1.FindControl("btnDeleteAllowCode");
                        if (delbtn1 != null)
                        {
                            // The disabled style class and the disabled state are set together, so
                            // the button looks greyed out and also posts nothing.
                            delbtn1.CssClass = "deleteImgDisabled";
                            delbtn1.Enabled = false;
                        }

                        // The row-level onclick is cleared only when basic salary is locked and
                        // the employee shown is the logged-in user from the session token.
                        // Otherwise the cell-level handlers are cleared.
                        if (LOCKBASICSALARY == true && grdfirstrow != null && !string.IsNullOrEmpty(EMPCODE)
                            && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Empno)
                            && EMPCODE.Trim() == ((EPayrollToken)Session["EPayrollToken"]).Empno.Trim())
                        {
                            grdfirstrow.Attributes["onclick"] = "";
                        }
                        else if (gridviewallowsingle.EditIndex < 0 && grdfirstrow != null)
                        {
                            // The loop stops one short of the last cell, so with 10 cells only
                            // cells 0 to 8 lose their onclick and the last cell keeps its
                            // attributes.
                            for (int x = 0; x < grdfirstrow.Cells.Count - 1; x++)
                            {
                                grdfirstrow.Cells[x].Attributes["onclick"] = "";
                            }
                        }
                        else if (grdfirstrow != null)
                        {
                            for (int x = 0; x < grdfirstrow.Cells.Count - 1; x++)
                            {
                                grdfirstrow.Cells[x].Attributes["onclick"] = "";
                            }
                        }
                    }
                    else if (cellfirstrow1.Text.ToUpper().Trim() != "SINDA FUND" && cellfirstrow1.Text.ToUpper().Trim() != "CHINESE DEVT ASST. FUND" && cellfirstrow1.Text.ToUpper().Trim() != "MOSQUE MENDAKI BLDG FUND" && cellfirstrow1.Text.ToUpper().Trim() != "EURASIAN COMMUNITY FUND" && allowancecodeb != "CDAC" && allowancecodeb != "SINDA" && allowancecodeb != "MOSQ" && allowancecodeb != "EUCF")
                    {
                        // Reached for a first row that is neither Basic Salary nor a fund. Its
                        // delete cell is enabled and its buttons are wired to this row.
                        delcellfirstrow1.Enabled = true;
                        if (gridviewallowsingle.EditIndex < 0 && grdfirstrow != null)
                        {
                            for (int x = 0; x < grdfirstrow.Cells.Count - 1; x++)
                            {
                                grdfirstrow.Cells[x].Attributes["onclick"] = "";
                            }
                        }
                        else if (grdfirstrow != null)
                        {
                            for (int x = 0; x < grdfirstrow.Cells.Count - 1; x++)
                            {
                                grdfirstrow.Cells[x].Attributes["onclick"] = "";
                            }
                        }
                        // The code input and popup button are shown again, because an earlier pass
                        // may have hidden them for a Basic Salary row.
                        if (grdfirstrow.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)grdfirstrow.Cells[0].FindControl("txtCode")).Visible = true;
                        }
                        // CommandArgument carries the row index and CommandName the popup kind, so
                        // the grid's row command can tell which row and which popup a click refers
                        // to.
                        if (grdfirstrow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)grdfirstrow.FindControl("btnCode")).Visible = true;
                            ((Button)grdfirstrow.FindControl("btnCode")).CommandArgument = grdfirstrow.RowIndex.ToString();
                            ((Button)grdfirstrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }

                        // The foreign currency button is wired only when the row template contains
                        // it.
                        if (((Button)grdfirstrow.FindControl("btnForeign")) != null)
                        {
                            ((Button)grdfirstrow.FindControl("btnForeign")).CommandArgument = grdfirstrow.RowIndex.ToString();
                            ((Button)grdfirstrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        } 

                        ((Button)delcellfirstrow1.FindControl("btnDeleteAllowCode")).CommandArgument = grdfirstrow.RowIndex.ToString();
                    }
                    else
                    {

                        // A fund row in first position keeps its code input writable and its popup
                        // buttons wired. Its delete cell is left as it was.
                        if (grdfirstrow.Cells[0].FindControl("txtCode") != null)
                        {
                            ((TextBox)grdfirstrow.Cells[0].FindControl("txtCode")).ReadOnly = false;
                        }
                        if (grdfirstrow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)grdfirstrow.FindControl("btnCode")).Visible = true;
                            ((Button)grdfirstrow.FindControl("btnCode")).CommandArgument = grdfirstrow.RowIndex.ToString();
                            ((Button)grdfirstrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }
                        if (((Button)grdfirstrow.FindControl("btnForeign")) != null)
                        {
                            ((Button)grdfirstrow.FindControl("btnForeign")).CommandArgument = grdfirstrow.RowIndex.ToString();
                            ((Button)grdfirstrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";

                        } 
                    }
                }


                // The last row is handled only when it differs from the first row and its second
                // cell has text.
                if (gridviewallowsingle.Rows.Count >= 2 && celllastrow1 != null && celllastrow1.Text.Length > 0)
                {
                    DataControlFieldCell cellfirstrow2;
                    cellfirstrow2 = gvGrid.Rows[gvGrid.Rows.Count - 1].Cells[9] as DataControlFieldCell;
                    // The normal delete style is set first, and the fund case below may then
                    // replace it with the disabled style.
                    Button delbtn2 = (Button)cellfirstrow2.FindControl("btnDeleteAllowCode");
                    if (delbtn2 != null)
                    {
                        delbtn2.CssClass = "deleteImg";
                    }
                    TextBox txtallowcode2 = (TextBox)grdlastrow.FindControl("txtCode");
                    string allowancecode2 = "";
                    if (grdlastrow.FindControl("lblAllowanceCode1") != null && !string.IsNullOrEmpty(((Label)grdlastrow.FindControl("lblAllowanceCode1")).Text))
                    {
                        allowancecode2 = ((Label)grdlastrow.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                    }
                    // Fund rows are matched the same way as in the first-row check: by one of four
                    // descriptions or one of four codes.
                    if (celllastrow1.Text.ToUpper().Trim() == "SINDA FUND" || celllastrow1.Text.ToUpper().Trim() == "CHINESE DEVT ASST. FUND" || celllastrow1.Text.ToUpper().Trim() == "MOSQUE MENDAKI BLDG FUND" || celllastrow1.Text.ToUpper().Trim() == "EURASIAN COMMUNITY FUND" || allowancecode2 == "CDAC" || allowancecode2 == "EUCF" || allowancecode2 == "SINDA" || allowancecode2 == "MOSQ")
                    {
                        // A fund row in last position becomes display-only. Deletion is disabled,
                        // the row click is cleared, every input control is hidden, and the
                        // matching labels are shown. These lookups have no null checks, so the row
                        // template must contain all of these controls.
                        cellfirstrow2.Enabled = false;
                        if (delbtn2 != null)
                        {
                            delbtn2.CssClass = "deleteImgDisabled";
                            delbtn2.Enabled = false;

                        }
                        grdlastrow.Attributes["onclick"] = "";
                        ((TextBox)grdlastrow.FindControl("txtCode")).Visible = false;
                        ((Button)grdlastrow.FindControl("btnCode")).Visible = false;
                        ((TextBox)grdlastrow.FindControl("txtForeign")).Visible = false;
                        ((Button)grdlastrow.FindControl("btnForeign")).Visible = false; 
                        ((TextBox)grdlastrow.FindControl("txtallowexchange")).Visible = false;
                        ((TextBox)grdlastrow.FindControl("txtFrequency")).Visible = false;
                        ((TextBox)grdlastrow.FindControl("txtRate")).Visible = false;
                        ((TextBox)grdlastrow.FindControl("txtallowamount")).Visible = false;
                        ((CheckBox)grdlastrow.FindControl("chkSplitAmt")).Visible = false;
                        ((Label)grdlastrow.FindControl("lblAllowanceCode1")).Visible = true;
                        ((Label)grdlastrow.FindControl("lblForeign1")).Visible = true;
                        ((Label)grdlastrow.FindControl("lblallowexchange1")).Visible = true;
                        ((Label)grdlastrow.FindControl("lblRate1")).Visible = true;
                        ((Label)grdlastrow.FindControl("lblallowamount1")).Visible = true;

                    }
                    else if (allowcodedeleted)
                    {
                        // Right after a deletion, the last row keeps its own row click handler
                        // and only its cells are cleared, so a click never deletes a row.
                        for (int x = 0; x < grdlastrow.Cells.Count - 1; x++)
                        {
                            grdlastrow.Cells[x].Attributes["onclick"] = "";
                        }
                    }
                    else if (gridviewallowsingle.EditIndex < 0)
                    {
                        ((Button)grdlastrow.FindControl("btnCode")).CommandArgument = grdlastrow.RowIndex.ToString();
                        ((Button)grdlastrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        if (((Button)grdlastrow.FindControl("btnForeign")) != null)
                        {
                            ((Button)grdlastrow.FindControl("btnForeign")).CommandArgument = grdlastrow.RowIndex.ToString();
                            ((Button)grdlastrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";

                        } 
                        // In view mode the popup buttons are wired, and the click handlers of all
                        // cells but the last are cleared.
                        for (int x = 0; x < grdlastrow.Cells.Count - 1; x++)
                        {
                            grdlastrow.Cells[x].Attributes["onclick"] = "";
                        }

                    }
                    else if (gridviewallowsingle.EditIndex >= 0)
                    {
                        ((Button)grdlastrow.FindControl("btnCode")).CommandArgument = grdlastrow.RowIndex.ToString();
                        ((Button)grdlastrow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        if (((Button)grdlastrow.FindControl("btnForeign")) != null)
                        {
                            ((Button)grdlastrow.FindControl("btnForeign")).CommandArgument = grdlastrow.RowIndex.ToString(); 
                            ((Button)grdlastrow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";

                        } 
                        // In edit mode the steps are the same as in view mode.
                        for (int x = 0; x < grdlastrow.Cells.Count - 1; x++)
                        {
                            grdlastrow.Cells[x].Attributes["onclick"] = "";
                        }
                    }
                     
                    ((Button)grdlastrow.FindControl("btnDeleteAllowCode")).CommandArgument = grdlastrow.RowIndex.ToString();
                }
            }
        }
        #endregion
              
        /// <summary>
        /// Colours the first cell of each grid row by looking up that row's allowance code in the
        /// database for the current year.
        /// </summary>
        protected void UpdateProratedBackgroundCell()
        {
            GridView gvAllDisplay = null;
            // A new adapter replaces any adapter the page already holds, and it is closed at the
            // end of this method.
            RunObj = new PayrollRunAdapter();
            RunObj.OpenDB();
            // PERIOD must begin with a four-character year; Substring throws if PERIOD is shorter
            // than four characters.
            string _CurrentYear = PERIOD.Substring(0, 4);

            // The multi-currency grid is used when multi-currency is on; otherwise the
            // single-currency grid is used.
            gvAllDisplay = _bMultiCur ? gridviewallow : gridviewallowsingle;
            if (gvAllDisplay.Rows.Count > 0)
            {
                for (int x = 0; x < gvAllDisplay.Rows.Count; x++)
                {
                    // Rows without an lblCode label are skipped.
                    if ((Label)gvAllDisplay.Rows[x].FindControl("lblCode") != null)
                    {
                        if (RunObj.IsProrated(((Label)gvAllDisplay.Rows[x].FindControl("lblCode")).Text.Trim(), _CurrentYear))
                        {
                            gvAllDisplay.Rows[x].Cells[0].BackColor = System.Drawing.Color.Yellow;
                        }

                        // The formula check runs after the prorate check, so a code that is both
                        // prorated and formula-based ends up sky blue, not yellow.
                        if (RunObj.IsFormula(((Label)gvAllDisplay.Rows[x].FindControl("lblCode")).Text.Trim(), _CurrentYear))
                        {
                            gvAllDisplay.Rows[x].Cells[0].BackColor = System.Drawing.Color.FromArgb(135, 206, 235);//skyblue
                        }
                    }
                }
            }
            RunObj.CloseDB();

        }

        /// <summary>
        /// Colours one row's second cell from the cached code table in the session, without a
        /// database call. It needs Session["dtCodes"] to have been filled first, with columns
        /// ALLOW_CODE, IS_PRORATE and IS_FORMULA.
        /// </summary>
        protected void UpdateProratedBackgroundCellCodes(GridViewRow gvr)
        {

            DataTable dtCodeTable = (DataTable)Session["dtCodes"];
            DataRow[] Coderows = null;
            DataRow[] Coderows2 = null;


            // The cell text is used as ALLOW_CODE, and a flag value of 'T' marks a code as
            // prorated or formula-based.
            Coderows = dtCodeTable.Select("ALLOW_CODE = '" + gvr.Cells[1].Text.Trim() + "' AND IS_PRORATE = 'T'");
            Coderows2 = dtCodeTable.Select("ALLOW_CODE = '" + gvr.Cells[1].Text.Trim() + "' AND IS_FORMULA = 'T'");

            // GetUpperBound(0) is -1 for an empty result, so a test of >= 0 means at least one
            // code matched. When nothing matched, the cell keeps its current colour.
            gvr.Cells[1].BackColor = gvr.Cells[1].Text != null && Coderows != null && Coderows.GetUpperBound(0) >= 0 ? System.Drawing.Color.FromArgb(255, 255, 0) : gvr.Cells[1].BackColor;
            // This second assignment comes after the first, so a formula match overrides the
            // yellow set for a prorate match.
            gvr.Cells[1].BackColor = gvr.Cells[1].Text != null && Coderows2 != null && Coderows2.GetUpperBound(0) >= 0 ? System.Drawing.Color.FromArgb(135, 206, 235) : gvr.Cells[1].BackColor;


        }

        /// <summary>
        /// Closes the change-fund popup, resets the employee's fund amounts, writes audit rows,
        /// reruns payroll for the employee and refreshes the display.
        /// </summary>
        protected void btnChangeFundReset_Click(object sender, EventArgs e)
        {
            ModalPopupChangeFund.Hide();
            string _department = string.Empty;
            string _costcenter = string.Empty;
            string _category = string.Empty;
            string _company = string.Empty;
            string employerCpfRef = string.Empty;
            double _CpfEE = 0;
            double _CpfER = 0;
            double _Fwl = 0;
            double _Sdf = 0;

            Library lib = new Library();
            DataTable dtEmp = new DataTable();

            // Each amount is taken only when its text box exists, is not empty and parses as a
            // float. Otherwise the amount stays 0, so a blank box is treated as zero in the audit
            // comparison below.
            if (txtChangeFundCPFEE != null && !string.IsNullOrEmpty(txtChangeFundCPFEE.Text) && lib.isNumeric(txtChangeFundCPFEE.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _CpfEE = Convert.ToDouble(txtChangeFundCPFEE.Text);
            }

            if (txtChangeFundCPFER != null && !string.IsNullOrEmpty(txtChangeFundCPFER.Text) && lib.isNumeric(txtChangeFundCPFER.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _CpfER = Convert.ToDouble(txtChangeFundCPFER.Text);
            }

            if (txtChangeFundFWL != null && !string.IsNullOrEmpty(txtChangeFundFWL.Text) && lib.isNumeric(txtChangeFundFWL.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _Fwl = Convert.ToDouble(txtChangeFundFWL.Text);
            }
            if (txtChangeFundSDF != null && !string.IsNullOrEmpty(txtChangeFundSDF.Text) && lib.isNumeric(txtChangeFundSDF.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _Sdf = Convert.ToDouble(txtChangeFundSDF.Text);
            }


            if (_sCountry == "INDONESIA")
            {
                if (txtJKNEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployeeChangeFund.Text) && lib.isNumeric(txtJKNEmployeeChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    double _JKNEE = Convert.ToDouble(txtJKNEmployeeChangeFund.Text);
                }
                if (txtJKNEmployerChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployerChangeFund.Text) && lib.isNumeric(txtJKNEmployerChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    double _JKNER = Convert.ToDouble(txtJKNEmployerChangeFund.Text);
                }
                if (txtJPEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJPEmployeeChangeFund.Text) && lib.isNumeric(txtJPEmployeeChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    double _JPEE = Convert.ToDouble(txtJPEmployeeChangeFund.Text);
                }
                if (txtJPEmployerChangeFund != null && !string.IsNullOrEmpty(txtJPEmployerChangeFund.Text) && lib.isNumeric(txtJPEmployerChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    double _JPER = Convert.ToDouble(txtJPEmployerChangeFund.Text);
                }


            }

            // An adapter the page already holds is reused; a new one is created only when there is
            // none.
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            RunObj.OpenDB();

            // The employee number is filtered with single quotes doubled, and the page's query
            // fragments narrow which employees can be returned.
            RunObj.GetEmployeeTableLimited(XQUERY + UQUERY," AND EMPLOYEE.EMP_NO='" + (EMPCODE ?? "").Replace("'", "''") + "' ", ref dtEmp);

            // Each organisation code is the trimmed value from the first employee row. It becomes
            // an empty string when no row was found or the column is empty.
            if (dtEmp != null && dtEmp.Rows.Count > 0 && dtEmp.Rows[0]["DEPARTMENT_CODE"] != null && !string.IsNullOrEmpty(dtEmp.Rows[0]["DEPARTMENT_CODE"].ToString()))
            {
                _department = dtEmp.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
            }
            else
            {
                _department = "";
            }

            if (dtEmp != null && dtEmp.Rows.Count > 0 && dtEmp.Rows[0]["COST_CENTRE_CODE"] != null && !string.IsNullOrEmpty(dtEmp.Rows[0]["COST_CENTRE_CODE"].ToString()))
            {
                _costcenter = dtEmp.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
            }
            else
            {
                _costcenter = "";
            }

            if (dtEmp != null && dtEmp.Rows.Count > 0 && dtEmp.Rows[0]["CATEGORY_CODE"] != null && !string.IsNullOrEmpty(dtEmp.Rows[0]["CATEGORY_CODE"].ToString()))
            {
                _category = dtEmp.Rows[0]["CATEGORY_CODE"].ToString().Trim();
            }
            else
            {
                _category = "";
            }

            if (dtEmp != null && dtEmp.Rows.Count > 0 && dtEmp.Rows[0]["COMPANYCODE"] != null && !string.IsNullOrEmpty(dtEmp.Rows[0]["COMPANYCODE"].ToString()))
            {
                _company = dtEmp.Rows[0]["COMPANYCODE"].ToString().Trim();
            }
            else
            {
                _company = "";
            }


            // BATCH_GROUP is taken from the employee only when the page has no value yet, so a
            // value already set is kept.
            if (string.IsNullOrEmpty(BATCH_GROUP) && dtEmp != null && dtEmp.Rows.Count > 0)
            {
                BATCH_GROUP = dtEmp.Rows[0]["BATCH_GROUP"].ToString().Trim();
            }
            
            //EMPLOYER_CPF_REF

            if (dtEmp != null && dtEmp.Rows.Count > 0 && dtEmp.Rows[0]["EMPLOYER_CPF_REF"] != null && !string.IsNullOrEmpty(dtEmp.Rows[0]["EMPLOYER_CPF_REF"].ToString()))
            {
                employerCpfRef = dtEmp.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            }
            else
            {
                employerCpfRef = "";
            }
            // All gathered codes, the period, the cycle and the trial mode as a string are passed
            // to the reset.
            RunObj.ResetChangeFund(PERIOD, CYCLE, EMPCODE, _department, _costcenter, _category, _company, BATCH_GROUP, TRIALMODE.ToString(), employerCpfRef);

            _ORIGINAL_CPFER = hfOriginalValueER.Value != string.Empty ? Convert.ToDouble(hfOriginalValueER.Value) : 0;
            _ORIGINAL_CPFEE = hfOriginalValueEE.Value != string.Empty ? Convert.ToDouble(hfOriginalValueEE.Value) : 0;
            _ORIGINAL_FWL = hfOriginalValueFWL.Value != string.Empty ? Convert.ToDouble(hfOriginalValueFWL.Value) : 0;
            _ORIGINAL_SDF = hfOriginalValueSDF.Value != string.Empty ? Convert.ToDouble(hfOriginalValueSDF.Value) : 0;

            // The audit uses the adapter's open connection and transaction, so it must be created
            // and written before CloseDB below.
            auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
            // An audit row is written only when an amount differs from its original, new value
            // first and old value second. For example, an original of 120 and a blank box (0) give
            // one row with "0" and "120".
            if (_ORIGINAL_CPFEE != _CpfEE)
            {
                auditmain.Generate("P_HTRX", "FIXED_CPF_EE", _CpfEE.ToString(), (_ORIGINAL_CPFEE).ToString(), UserID, System.DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }
            if (_ORIGINAL_CPFER != _CpfER)
            {
                auditmain.Generate("P_HTRX", "FIXED_CPF_ER", _CpfER.ToString(), (_ORIGINAL_CPFER).ToString(), UserID, System.DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }
            if (_ORIGINAL_FWL != _Fwl)
            {
                auditmain.Generate("P_HTRX", "FIXED_FWL", _Fwl.ToString(), (_ORIGINAL_FWL).ToString(), UserID, System.DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }
            if (_ORIGINAL_SDF != _Sdf)
            {
                auditmain.Generate("P_HTRX", "FIXED_SDF", _Sdf.ToString(), (_ORIGINAL_SDF).ToString(), UserID, System.DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }
            // The adapter is closed only after all audit rows are written.
            RunObj.CloseDB();

            // The recalculation uses a separate payroll object for this period and cycle. It is
            // set not to reload basic pay, not to recalculate and not to run as a trial.
            PAYROLL_MAIN PAY = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            PAY.ISENCRYPT = EPayrollSession.IsEncrypt;
            PAY.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            PAY.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            PAY.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            PAY.RELOADBASIC = false;
            PAY.RECALC = false;
            PAY.IS_PROCESS = false;

            // CASUAL is only a default here; the bonus and special cycles below replace it.
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                PAY.CTYPE = "CASUAL";
            }
            else
            {
                PAY.CTYPE = "";
            }
            PAY.TRIAL_RUN = false;
            // The batch group passed to payroll is taken from the batch text box, not from
            // BATCH_GROUP.
            PAY.BATCH_GROUP = txtBatch.Text;
            PAY.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // The country comes from the session token and falls back to SINGAPORE when it is
            // empty.
            PAY.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            PAY.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            PAY.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            PAY.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            // Cycle B with trial mode 'T' runs the bonus trial, B alone runs the bonus, S runs the
            // special process, and any other cycle keeps the CTYPE set above and runs the normal
            // process.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                PAY.CTYPE = "BONUSTRIAL";
                PAY.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                PAY.CTYPE = "BONUS";
                PAY.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                PAY.CTYPE = "SPECIAL";
                PAY.Process(EMPCODE);
            }
            else
            {
                PAY.Process(EMPCODE);
            }


            // When the first pass sets SCRIPT_RUN, the same cycle dispatch runs exactly once more.
            if (PAY.SCRIPT_RUN)
            {

                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    PAY.CTYPE = "BONUSTRIAL";
                    PAY.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    PAY.CTYPE = "BONUS";
                    PAY.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    PAY.CTYPE = "SPECIAL";
                    PAY.Process(EMPCODE);
                }
                else
                {
                    PAY.Process(EMPCODE);
                }
            }

            // The payroll object's connection and transaction are stored on the page before
            // RefreshDisplay, and the connection is closed only after RefreshDisplay returns.
            CONNECTIONS = PAY.CONNECTIONS;
            TRANSACTIONS = PAY.TRANSACTIONS;
            // The session's row-editing flag is cleared before the grid is redrawn.
            Session["bRowEditing"] = false;
            RefreshDisplay();
            PAY.CONNECTIONS.Close();
            // Adding a new allowance is enabled again once the recalculation and redraw have
            // finished.
            btnNewAllow.Enabled = true;
            PAY = null;
        }

    }
}
