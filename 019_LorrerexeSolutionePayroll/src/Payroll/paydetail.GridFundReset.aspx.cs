/*
 * Lets a user reset an employee's "change fund" figures on the pay detail page and then recomputes
 * that employee's payroll. It also styles the allowance grid's first and last rows and colours
 * allowance codes that are prorated or formula based. The reset handler reads the edited
 * contribution amounts and the employee's organisation codes, and asks the shared RunObj adapter
 * to reset the fund. It writes audit entries through that adapter's connection before closing it,
 * then hands off to a country-specific routine. That routine reruns the payroll engine for the
 * current cycle and refreshes the display. Session entries ALLOWCODEDELETED, dtCodes and
 * bRowEditing carry state between postbacks.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.Payroll
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.PayrollCore.BusinessLogic;
    using Lorrerex.PayrollCore.Connection;
    using Lorrerex.PayrollCore.Core;
    using System.Data;
    using System.Globalization;
    using Lorrerex.PayrollCore.Lib;
    using Lorrerex.Solution.Shared;
    using Lorrerex.Solution.Shared.Core;
    using Lorrerex.eSolution.ePayroll.Core;

	public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region Master Pay Detail Row DataBound
        /// <summary>
        /// Runs on each RowDataBound event of the single-currency allowance grid. It styles only
        /// the first row (gvRow) and the last row (gvRowFirst) of the rows currently in
        /// gvResults.Rows, not the row in e. It locks a basic salary row, sets popup commands on
        /// editable rows, and locks the four community fund rows, which it matches by description
        /// or by short code.
        /// </summary>
        protected void gridviewallowsingle_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // A true ALLOWCODEDELETED session flag means a code was just deleted, and the last row
            // then gets a clickable delete postback further down.
            bool flag = false;

            if (this.Session["ALLOWCODEDELETED"] != null && (bool)this.Session["ALLOWCODEDELETED"])
            {
                flag = true;
            }

            // The flag is cleared only when the footer binds, so every data row in the same
            // binding pass still sees it as true, and the next bind sees false. The & operator
            // evaluates both sides, but both are plain bools here.
            if (e.Row.RowType == DataControlRowType.Footer & flag)
            {
                this.Session["ALLOWCODEDELETED"] = false;
            }

            // The work runs only while the grid already holds at least one row, so events raised
            // before any row exists do nothing.
            if ((gridviewallowsingle != null) && (gridviewallowsingle.Rows.Count > 0))
            {
                GridView gvResults = (GridView)sender;
                DataControlFieldCell cellVal = gvResults.Rows[0].Cells[1] as DataControlFieldCell; // Get the first row and get the first cell (for code)
                DataControlFieldCell cellLast = gvResults.Rows[gvResults.Rows.Count - 1].Cells[1] as DataControlFieldCell; // Get the last rod anf get the first cell (for code)
                // Columns 3, 4, 5 and 9 are hidden on every event. Controls inside column 9, such
                // as btnDeleteAllowCode, are still looked up and changed below.
                gvResults.Columns[3].Visible = false;
                gvResults.Columns[4].Visible = false;
                gvResults.Columns[5].Visible = false;
                gvResults.Columns[9].Visible = false;
                GridViewRow gvRowFirst;
                GridViewRow gvRow;
                // Example: with 3 rows, gvRow is Rows[0] and gvRowFirst is Rows[2]. With one row
                // only gvRow is set, so the last-row block below, which needs two rows, never
                // touches a null gvRowFirst.
                if (gridviewallowsingle.Rows.Count >= 2)
                {
                    gvRowFirst = gvResults.Rows[gvResults.Rows.Count - 1]; // First row, Footer row
                    gvRow = gvResults.Rows[0]; // Last row of the gridview but always the first row
                }
                else
                {
                    if (gridviewallowsingle.Rows.Count == 1)
                    {
                        gvRow = gvResults.Rows[0]; // Only 1 row, always the first row
                        gvRowFirst = null;
                    }
                    else
                    {
                        gvRow = null;
                        gvRowFirst = null;
                    }
                }


                // The first-row rules apply only when the description cell (Cells[1]) of row 0 has
                // text.
                if (cellVal != null && cellVal.Text.Length > 0)
                {
                    // The cell at index 9 of the first row holds the delete button that the
                    // branches below enable or disable.
                    DataControlFieldCell cell9 = gvResults.Rows[0].Cells[9] as DataControlFieldCell; // Get the rest of the codes
                    string strAllowCode1 = "";
                    // The code label may be missing or empty, and strAllowCode1 then stays "",
                    // which matches none of the four fund codes.
                    if (((Label)gvRow.FindControl("lblAllowanceCode1")) != null && !string.IsNullOrEmpty(((Label)gvRow.FindControl("lblAllowanceCode1")).Text))
                    {
                        strAllowCode1 = ((Label)gvRow.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                    }

                    // Basic salary rows cannot be re-coded or deleted. The code picker is hidden,
                    // the code label is shown instead, split amount is disabled, and the delete
                    // cell is disabled with the deleteImgDisabled style.
                    if (cellVal.Text.ToUpper().Trim() == "BASIC SALARY")
                    {
                        if (gvRow.Cells[0].FindControl("txtCode") != null)
                            ((TextBox)gvRow.Cells[0].FindControl("txtCode")).Visible = false;

                        if (gvRow.Cells[0].FindControl("btnCode") != null)
                            ((Button)gvRow.Cells[0].FindControl("btnCode")).Visible = false;
                        ((Label)gvRow.FindControl("lblAllowanceCode1")).Visible = true;
                        if (gvRow.Cells[0].FindControl("chkSplitAmt") != null)
                            ((CheckBox)gvRow.Cells[0].FindControl("chkSplitAmt")).Enabled = false;
                        cell9.Enabled = false;

                        Button btn9 = (Button)cell9.FindControl("btnDeleteAllowCode");
                        if (btn9 != null)
                        {
                            btn9.CssClass = "deleteImgDisabled";
                            btn9.Enabled = false;
                        }

                        // For 9086, can amend basic salary
                        //  If <> basic salary, remove onclick
                        if (LOCKBASICSALARY && gvRow != null && !string.IsNullOrEmpty(EMPCODE) && !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Empno) && EMPCODE.Trim() == ((EPayrollToken)Session["EPayrollToken"]).Empno.Trim())
                        {
                            // When basic salary is locked and the employee being viewed is the
                            // logged-in user, only the row-level onclick is cleared. Otherwise the
                            // else branch clears the onclick of every cell except the last one.
                            gvRow.Attributes["onclick"] = "";
                        }
                        else
                        {
                            // For security purposes, remove basic salary onclick so when employer cannot change basic salary
                            if (gridviewallowsingle.EditIndex < 0)
                            {
                                if (gvRow != null)
                                {
                                    // The bound is Cells.Count - 1, so the final cell keeps its
                                    // onclick. Both EditIndex branches clear the same cells.
                                    for (int i = 0; i < gvRow.Cells.Count - 1; i++)
                                    {
                                        gvRow.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                            else
                            {
                                if (gvRow != null)
                                {
                                    for (int i = 0; i < gvRow.Cells.Count - 1; i++)
                                    {
                                        gvRow.Cells[i].Attributes["onclick"] = "";
                                    }
                                }
                            }
                        }
                    }
                    else if (cellVal.Text.ToUpper().Trim() != "SINDA FUND" && cellVal.Text.ToUpper().Trim() != "CHINESE DEVT ASST. FUND" && cellVal.Text.ToUpper().Trim() != "MOSQUE MENDAKI BLDG FUND" && cellVal.Text.ToUpper().Trim() != "EURASIAN COMMUNITY FUND" && strAllowCode1 != "CDAC" && strAllowCode1 != "SINDA" && strAllowCode1 != "MOSQ" && strAllowCode1 != "EUCF")
                    {
                        // Any first row that is neither basic salary nor a community fund is
                        // editable. Its delete cell is enabled, cell-level onclicks are cleared,
                        // and the code and foreign-currency buttons carry the row index with the
                        // SelectPopupAllowance and SelectPopupForeign commands.
                        cell9.Enabled = true;

                        if (gridviewallowsingle.EditIndex < 0)
                        {
                            if (gvRow != null)
                            {
                                for (int i = 0; i < gvRow.Cells.Count - 1; i++)
                                {
                                    gvRow.Cells[i].Attributes["onclick"] = "";
                                }
                            }
                        }
                        else
                        {
                            if (gvRow != null)
                            {
                                for (int i = 0; i < gvRow.Cells.Count - 1; i++)
                                {
                                    gvRow.Cells[i].Attributes["onclick"] = "";
                                }
                            }
                        }

                        // The txtCode and btnCode controls are looked up inside Cells[0] but
                        // btnCode is cast from the whole row. The null check on the first lookup
                        // guards the cast that follows.
                        if (gvRow.Cells[0].FindControl("txtCode") != null)
                            ((TextBox)gvRow.Cells[0].FindControl("txtCode")).Visible = true;

                        if (gvRow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)gvRow.FindControl("btnCode")).Visible = true;
                            ((Button)gvRow.FindControl("btnCode")).CommandArgument = gvRow.RowIndex.ToString();
                            ((Button)gvRow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }

                        if ((Button)gvRow.FindControl("btnForeign") != null)
                        {
                            ((Button)gvRow.FindControl("btnForeign")).CommandArgument = gvRow.RowIndex.ToString();
                            ((Button)gvRow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        }

                        ((Button)cell9.FindControl("btnDeleteAllowCode")).CommandArgument = gvRow.RowIndex.ToString();
                    }
                    else
                    {

                        // A community fund in the first row keeps its delete cell as it was bound.
                        // Its code textbox is made writable, and the popup commands are wired the
                        // same way as for an editable row.
                        if (gvRow.Cells[0].FindControl("txtCode") != null)
                            ((TextBox)gvRow.Cells[0].FindControl("txtCode")).ReadOnly = false;

                        if (gvRow.Cells[0].FindControl("btnCode") != null)
                        {
                            ((Button)gvRow.FindControl("btnCode")).Visible = true;
                            ((Button)gvRow.FindControl("btnCode")).CommandArgument = gvRow.RowIndex.ToString();
                            ((Button)gvRow.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                        }

                        if ((Button)gvRow.FindControl("btnForeign") != null)
                        {
                            ((Button)gvRow.FindControl("btnForeign")).CommandArgument = gvRow.RowIndex.ToString();
                            ((Button)gvRow.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                        }
                    }
                }

                // The last-row rules need at least two rows and a non-empty description cell in
                // the last row, so a single row is never treated as both first and last.
                if (gridviewallowsingle.Rows.Count >= 2 && cellLast != null && cellLast.Text.Length > 0)
                {
                    DataControlFieldCell cellLast9 = gvResults.Rows[gvResults.Rows.Count - 1].Cells[9] as DataControlFieldCell;
                    // The delete button first gets the normal deleteImg style. A fund row then
                    // switches it to deleteImgDisabled below.
                    Button btnDeleteCellLast9 = (Button)cellLast9.FindControl("btnDeleteAllowCode");
                    if (btnDeleteCellLast9 != null)
                    {
                        btnDeleteCellLast9.CssClass = "deleteImg";
                    }
                    // The code label is read from the last row, so the fund check uses that row's
                    // code. The txtCode local itself is not used again.
                    TextBox txtCode = (TextBox)gvRowFirst.FindControl("txtCode");
                    string strAllowCode1 = "";
                    if (((Label)gvRowFirst.FindControl("lblAllowanceCode1")) != null && !string.IsNullOrEmpty(((Label)gvRowFirst.FindControl("lblAllowanceCode1")).Text))
                    {
                        strAllowCode1 = ((Label)gvRowFirst.FindControl("lblAllowanceCode1")).Text.Trim().ToUpper();
                    }

                    // Matches the four fund descriptions or the four short codes (CDAC, EUCF,
                    // SINDA, MOSQ). Either match turns the last row into a read-only display.
                    if (cellLast.Text.ToUpper().Trim() == "SINDA FUND" || cellLast.Text.ToUpper().Trim() == "CHINESE DEVT ASST. FUND" || cellLast.Text.ToUpper().Trim() == "MOSQUE MENDAKI BLDG FUND" || cellLast.Text.ToUpper().Trim() == "EURASIAN COMMUNITY FUND" || strAllowCode1 == "CDAC" || strAllowCode1 == "EUCF" || strAllowCode1 == "SINDA" || strAllowCode1 == "MOSQ")
                    {
                        cellLast9.Enabled = false;
                        if (btnDeleteCellLast9 != null)
                        {
                            btnDeleteCellLast9.CssClass = "deleteImgDisabled";
                            btnDeleteCellLast9.Enabled = false;
                        }
                        // For a fund row, the row click is removed, every edit textbox, button and
                        // the split checkbox are hidden, and the matching labels are shown. Each
                        // control is cast without a null check, so the row template must contain
                        // all of them.
                        gvRowFirst.Attributes["onclick"] = "";
                        ((TextBox)gvRowFirst.FindControl("txtCode")).Visible = false;
                        ((Button)gvRowFirst.FindControl("btnCode")).Visible = false;
                        ((TextBox)gvRowFirst.FindControl("txtForeign")).Visible = false;
                        ((Button)gvRowFirst.FindControl("btnForeign")).Visible = false;
                        ((TextBox)gvRowFirst.FindControl("txtallowexchange")).Visible = false;
                        ((TextBox)gvRowFirst.FindControl("txtFrequency")).Visible = false;
                        ((TextBox)gvRowFirst.FindControl("txtRate")).Visible = false;
                        ((TextBox)gvRowFirst.FindControl("txtallowamount")).Visible = false;
                        ((CheckBox)gvRowFirst.FindControl("chkSplitAmt")).Visible = false; // added 15-10-2018
                        // Label
                        ((Label)gvRowFirst.FindControl("lblAllowanceCode1")).Visible = true;
                        ((Label)gvRowFirst.FindControl("lblForeign1")).Visible = true;
                        ((Label)gvRowFirst.FindControl("lblallowexchange1")).Visible = true;
                        ((Label)gvRowFirst.FindControl("lblRate1")).Visible = true;
                        ((Label)gvRowFirst.FindControl("lblallowamount1")).Visible = true;
                    }
                    else if (flag)
                    {
                        // Right after a deletion, clicking the last row posts back a Delete
                        // command for its index. Example: with 4 rows the argument is "Delete$3".
                        gvRowFirst.Attributes["onclick"] = this.Page.ClientScript.GetPostBackClientHyperlink(gridviewallowsingle, "Delete$" + (gvResults.Rows.Count - 1));
                    }
                    else
                    {
                        // Without a deletion, the popup commands are wired and the cell-level
                        // onclicks cleared. This happens the same way whether or not a row is
                        // being edited.
                        if (gridviewallowsingle.EditIndex < 0)
                        {
                            ((Button)gvRowFirst.FindControl("btnCode")).CommandArgument = gvRowFirst.RowIndex.ToString();
                            ((Button)gvRowFirst.FindControl("btnCode")).CommandName = "SelectPopupAllowance";

                            if ((Button)gvRowFirst.FindControl("btnForeign") != null)
                            {
                                ((Button)gvRowFirst.FindControl("btnForeign")).CommandArgument = gvRowFirst.RowIndex.ToString();
                                ((Button)gvRowFirst.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                            }

                            // As for the first row, every cell except the last loses its onclick.
                            for (int i = 0; i < gvRowFirst.Cells.Count - 1; i++)
                            {
                                gvRowFirst.Cells[i].Attributes["onclick"] = "";
                            }
                        }
                        else if (gridviewallowsingle.EditIndex >= 0)
                        {
                            ((Button)gvRowFirst.FindControl("btnCode")).CommandArgument = gvRowFirst.RowIndex.ToString();
                            ((Button)gvRowFirst.FindControl("btnCode")).CommandName = "SelectPopupAllowance";
                            if ((Button)gvRowFirst.FindControl("btnForeign") != null)
                            {
                                ((Button)gvRowFirst.FindControl("btnForeign")).CommandArgument = gvRowFirst.RowIndex.ToString();
                                ((Button)gvRowFirst.FindControl("btnForeign")).CommandName = "SelectPopupForeign";
                            }

                            // For security purposes, remove onclick of default rate so when employer cannot change default rate
                            for (int i = 0; i < gvRowFirst.Cells.Count - 1; i++)
                            {
                                gvRowFirst.Cells[i].Attributes["onclick"] = "";
                            }
                        }
                    }
                    ((Button)gvRowFirst.FindControl("btnDeleteAllowCode")).CommandArgument = gvRowFirst.RowIndex.ToString();
                }
            }
        }
        // Update proration background colour cell
        protected void UpdateProratedBackgroundCell()
        {
            // A new adapter replaces any RunObj already on the page and is opened here and closed
            // at the end of the method. The reset handler reuses this shared field if it is set.
            GridView gridviewTemp = null;
            RunObj = new PayrollRunAdapter(); // Initialise the oject adapter
            RunObj.OpenDB(); // Connect to the tranx DB
            // The lookup year is the first four characters of PERIOD, so PERIOD must be at least
            // four characters long.
            string tempYear = PERIOD.Substring(0, 4); // Get the payroll period and get the curr year

            // For multi currency
            if (_bMultiCur)
            {
                // The multi-currency grid or the single-currency grid is coloured, chosen by
                // _bMultiCur.
                gridviewTemp = gridviewallow;
            }
            else
            {
                gridviewTemp = gridviewallowsingle;
            }

            if (gridviewTemp.Rows.Count > 0)
            {
                for (int i = 0; i < gridviewTemp.Rows.Count; i++)
                {
                    // Each row with an lblCode label makes two database lookups, one for proration
                    // and one for formula.
                    if (gridviewTemp.Rows[i].FindControl("lblCode") != null && RunObj.IsProrated(((Label)gridviewTemp.Rows[i].FindControl("lblCode")).Text.Trim(), tempYear))
                    {
                        gridviewTemp.Rows[i].Cells[0].BackColor = System.Drawing.Color.Yellow;
                    }

                    // Colour cell if formula
                    if (gridviewTemp.Rows[i].FindControl("lblCode") != null && RunObj.IsFormula(((Label)gridviewTemp.Rows[i].FindControl("lblCode")).Text.Trim(), tempYear))
                    {
                        // The formula check runs after the proration check, so a code that is both
                        // ends up sky blue rather than yellow. Only Cells[0] is coloured.
                        gridviewTemp.Rows[i].Cells[0].BackColor = System.Drawing.Color.FromArgb(135, 206, 235);
                    }
                }
            }
            RunObj.CloseDB();
        }

        // Update proration background cell for adding new allow
        protected void UpdateProratedBackgroundCellCodes(GridViewRow gvr)
        {
            // Colours one newly added row from the cached code table in Session["dtCodes"] without
            // going to the database. The session entry must hold a DataTable with ALLOW_CODE,
            // IS_PRORATE and IS_FORMULA columns.
            DataTable dt = (DataTable)Session["dtCodes"];

            DataRow[] @dr = null;
            DataRow[] @drFormula = null;

            #region 150212 New Code
            //select row based on current row
            dr = dt.Select("ALLOW_CODE = '" + gvr.Cells[1].Text.Trim().Replace("'", "''") + "' AND IS_PRORATE = 'T'");
            // The code comes from Cells[1], with single quotes doubled so the value stays one
            // literal inside the DataTable.Select filter expression.
            drFormula = dt.Select("ALLOW_CODE = '" + gvr.Cells[1].Text.Trim().Replace("'", "''") + "' AND IS_FORMULA = 'T'");
            // GetUpperBound(0) >= 0 means at least one matching row. With no match the cell keeps
            // its current colour. This method colours Cells[1], not Cells[0].
            gvr.Cells[1].BackColor = (gvr.Cells[1].Text != null && dr != null && dr.GetUpperBound(0) >= 0 ? System.Drawing.Color.FromArgb(255, 255, 0) : gvr.Cells[1].BackColor);
            // Applied after the proration colour, so a code that is both prorated and formula
            // based shows sky blue.
            gvr.Cells[1].BackColor = (gvr.Cells[1].Text != null && drFormula != null && drFormula.GetUpperBound(0) >= 0 ? System.Drawing.Color.FromArgb(135, 206, 235) : gvr.Cells[1].BackColor);
            #endregion
        }

        /// <summary>
        /// Closes the change-fund popup and resets the fund for EMPCODE in the current PERIOD and
        /// CYCLE. It audits each edited amount against its original value, then reruns the payroll
        /// for the employee's country and enables the new allowance button again.
        /// </summary>
        protected void btnChangeFundReset_Click(object sender, EventArgs e)
        {
            ModalPopupChangeFund.Hide();

            string sDEPT_CODE = string.Empty;
            string sCC_CODE = string.Empty;
            string sCATEGORY_CODE = string.Empty;
            string sCOMPANY_CODE = string.Empty;
            string sEMPLOYER_CPF_REF = string.Empty;

            Double cpfee = 0;
            Double cpfer = 0;
            Double fwl = 0;
            Double sdf = 0;

            Library lib = new Library();
            DataTable dtEmployee = new DataTable();

            // Each amount falls back to 0 when its textbox is missing, blank or fails
            // Library.isNumeric with NumberStyles.Float, so a blank field counts as 0 in the audit
            // comparison below.
            if (txtChangeFundCPFEE != null && !string.IsNullOrEmpty(txtChangeFundCPFEE.Text) && lib.isNumeric(txtChangeFundCPFEE.Text.Trim(), NumberStyles.Float))
            {
                cpfee = Convert.ToDouble(txtChangeFundCPFEE.Text);
            }

            if (txtChangeFundCPFER != null && !string.IsNullOrEmpty(txtChangeFundCPFER.Text) && lib.isNumeric(txtChangeFundCPFER.Text.Trim(), NumberStyles.Float))
            {
                cpfer = Convert.ToDouble(txtChangeFundCPFER.Text);
            }

            if (txtChangeFundFWL != null && !string.IsNullOrEmpty(txtChangeFundFWL.Text) && lib.isNumeric(txtChangeFundFWL.Text.Trim(), NumberStyles.Float))
            {
                fwl = Convert.ToDouble(txtChangeFundFWL.Text);
            }

            if (txtChangeFundSDF != null && !string.IsNullOrEmpty(txtChangeFundSDF.Text) && lib.isNumeric(txtChangeFundSDF.Text.Trim(), NumberStyles.Float))
            {
                sdf = Convert.ToDouble(txtChangeFundSDF.Text);
            }

            if (_sCountry == "INDONESIA")
            {
                Double jknee = 0;
                Double jkner = 0;
                Double jpee = 0;
                Double jper = 0;

                if (txtJKNEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployeeChangeFund.Text) && lib.isNumeric(txtJKNEmployeeChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jknee = Convert.ToDouble(txtJKNEmployeeChangeFund.Text);
                }

                if (txtJKNEmployerChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployerChangeFund.Text) && lib.isNumeric(txtJKNEmployerChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jkner = Convert.ToDouble(txtJKNEmployerChangeFund.Text);
                }

                if (txtJPEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJPEmployeeChangeFund.Text) && lib.isNumeric(txtJPEmployeeChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jpee = Convert.ToDouble(txtJPEmployeeChangeFund.Text);
                }

                if (txtJPEmployerChangeFund != null && !string.IsNullOrEmpty(txtJPEmployerChangeFund.Text) && lib.isNumeric(txtJPEmployerChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jper = Convert.ToDouble(txtJPEmployerChangeFund.Text);
                }
            }
            // The adapter left by an earlier call is reused and a new one is created only when
            // none exists. It is opened here and must stay open until the audit entries below are
            // written.
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
           
            RunObj.OpenDB();

            // The employee lookup combines XQUERY and UQUERY with an EMP_NO filter. A null EMPCODE
            // becomes "" and single quotes are doubled inside the SQL literal.
            RunObj.GetEmployeeTableLimited(XQUERY + UQUERY, " AND EMPLOYEE.EMP_NO='" + (EMPCODE ?? "").Replace("'", "''") + "' ", ref dtEmployee);

            // Each code is trimmed from the first employee row. A missing row, a null value or a
            // DBNull (whose ToString is "") gives "". The same pattern repeats for cost centre,
            // category, company and employer reference.
            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["DEPARTMENT_CODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["DEPARTMENT_CODE"].ToString()))
            {
                sDEPT_CODE = dtEmployee.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
            }
            else
            {
                sDEPT_CODE = "";
            }

            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["COST_CENTRE_CODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["COST_CENTRE_CODE"].ToString()))
            {
                sCC_CODE = dtEmployee.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
            }
            else
            {
                sCC_CODE = "";
            }

            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["CATEGORY_CODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["CATEGORY_CODE"].ToString()))
            {
                sCATEGORY_CODE = dtEmployee.Rows[0]["CATEGORY_CODE"].ToString().Trim();
            }
            else
            {
                sCATEGORY_CODE = "";
            }

            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["COMPANYCODE"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["COMPANYCODE"].ToString()))
            {
                sCOMPANY_CODE = dtEmployee.Rows[0]["COMPANYCODE"].ToString().Trim();
            }
            else
            {
                sCOMPANY_CODE = "";
            }

            // BATCH_GROUP is taken from the employee only when it is still empty, so a value
            // already set on the page wins.
            if (string.IsNullOrEmpty(BATCH_GROUP) && dtEmployee != null && dtEmployee.Rows.Count > 0)
            {
                BATCH_GROUP = dtEmployee.Rows[0]["BATCH_GROUP"].ToString().Trim();
            }

            if (dtEmployee != null && dtEmployee.Rows.Count > 0 && dtEmployee.Rows[0]["EMPLOYER_CPF_REF"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[0]["EMPLOYER_CPF_REF"].ToString()))
            {
                sEMPLOYER_CPF_REF = dtEmployee.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            }
            else
            {
                sEMPLOYER_CPF_REF = "";
            }

            // TRIALMODE is a char and is passed as a one-character string.
            RunObj.ResetChangeFund(PERIOD, CYCLE, EMPCODE, sDEPT_CODE, sCC_CODE, sCATEGORY_CODE, sCOMPANY_CODE, BATCH_GROUP, Convert.ToString(TRIALMODE), sEMPLOYER_CPF_REF);

            // The original amounts come from hidden fields, and an empty field counts as 0. These
            // values are the "before" side of each audit entry.
            _ORIGINAL_CPFER = hfOriginalValueER.Value != string.Empty ? Convert.ToDouble(hfOriginalValueER.Value) : 0;
            _ORIGINAL_CPFEE = hfOriginalValueEE.Value != string.Empty ? Convert.ToDouble(hfOriginalValueEE.Value) : 0;
            _ORIGINAL_FWL = hfOriginalValueFWL.Value != string.Empty ? Convert.ToDouble(hfOriginalValueFWL.Value) : 0;
            _ORIGINAL_SDF = hfOriginalValueSDF.Value != string.Empty ? Convert.ToDouble(hfOriginalValueSDF.Value) : 0;

            // The audit writer shares the adapter's connection and transaction, which is why every
            // Generate call comes before CloseDB.
            auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
            // An audit entry is written only when the amount changed, new value first and original
            // second. Example: original 150 with the textbox left blank gives cpfee 0, so an entry
            // with "0" and "150" is recorded.
            if (this._ORIGINAL_CPFEE != cpfee)
            {
                //11086
                auditmain.Generate("P_HTRX", "FIXED_CPF_EE", cpfee.ToString(), _ORIGINAL_CPFEE.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }

            if (this._ORIGINAL_CPFER != cpfer)
            {
                //11086
                auditmain.Generate("P_HTRX", "FIXED_CPF_ER", cpfer.ToString(), _ORIGINAL_CPFER.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }

            if (this._ORIGINAL_FWL != fwl)
            {
                //11086
                auditmain.Generate("P_HTRX", "FIXED_FWL", fwl.ToString(), _ORIGINAL_FWL.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }

            if (this._ORIGINAL_SDF != sdf)
            {
                //11086
                auditmain.Generate("P_HTRX", "FIXED_SDF", sdf.ToString(), _ORIGINAL_SDF.ToString(), UserID, DateTime.Now, EMPCODE, "RESET", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
            }

            // The connection is closed before the payroll engine runs, and the engine opens its
            // own connection.
            RunObj.CloseDB();

            // Common fields
            if (_sCountry == "SINGAPORE")
            {
                SingaporeChangeFundResest();
            }
            if (_sCountry == "INDONESIA")
            {
                IndonesiaChangeFundResest();
            }

            // The new allowance button is enabled again after the reset and the refresh.
            this.btnNewAllow.Enabled = true; // New allowance line
        }

        /// <summary>
        /// Reruns the payroll for EMPCODE through PAYROLL_MAIN after a fund reset. It copies
        /// session settings onto the engine, picks bonus, special or normal processing from CYCLE,
        /// and then publishes the engine's connection and transaction to the page for
        /// RefreshDisplay.
        /// </summary>
        protected void SingaporeChangeFundResest()
        {
            PAYROLL_MAIN obj = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            obj.ISENCRYPT = EPayrollSession.IsEncrypt;
            obj.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            obj.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            obj.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            // Neither the basic pay reload nor the recalculation flag is set, so the run works
            // from the figures already stored for the period.
            obj.RELOADBASIC = false;
            obj.RECALC = false;
            obj.IS_PROCESS = false; // To skip update farastatus to 0
            // CTYPE starts as CASUAL for casual labour systems, but the bonus and special branches
            // below overwrite it. Only the normal cycle keeps CASUAL or "".
            if (EPayrollSession.CasualLabourSystem == "1")
            {
                obj.CTYPE = "CASUAL";
            }
            else
            {
                obj.CTYPE = "";
            }
            obj.TRIAL_RUN = false;
            // The batch group comes from the txtBatch textbox, not from the BATCH_GROUP value used
            // for the reset.
            obj.BATCH_GROUP = txtBatch.Text;
            obj.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // The country comes from the session token and falls back to SINGAPORE when the
            // token's country is empty.
            obj.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            obj.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            obj.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            obj.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            obj.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";

            // Dispatch on CYCLE: "B" with TRIALMODE 'T' runs a BONUSTRIAL bonus run, other "B"
            // cycles run BONUS, "S" runs SPECIAL through Process, and any other cycle runs Process
            // with the CTYPE set above.
            if (CYCLE.Trim() == "B" && TRIALMODE == Convert.ToChar("T"))
            {
                obj.CTYPE = "BONUSTRIAL";
                obj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                obj.CTYPE = "BONUS";
                obj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                obj.CTYPE = "SPECIAL";
                obj.Process(EMPCODE);
            }
            else
            {
                obj.Process(EMPCODE);
            }

            // When the engine sets SCRIPT_RUN after the first pass, the same dispatch runs a
            // second time with identical inputs.
            if (obj.SCRIPT_RUN)
            {

                if (CYCLE.Trim() == "B" && TRIALMODE == Convert.ToChar("T"))
                {
                    obj.CTYPE = "BONUSTRIAL";
                    obj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    obj.CTYPE = "BONUS";
                    obj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    obj.CTYPE = "SPECIAL";
                    obj.Process(EMPCODE);
                }
                else
                {
                    obj.Process(EMPCODE);
                }
            }
            // The page takes over the engine's connection and transaction before RefreshDisplay
            // runs, and the connection is closed only after the refresh.
            CONNECTIONS = obj.CONNECTIONS;
            TRANSACTIONS = obj.TRANSACTIONS;

            // Clearing bRowEditing tells later postbacks that no grid row is in edit mode.
            this.Session["bRowEditing"] = false;
            this.RefreshDisplay();

            // Closing obj.CONNECTIONS also closes the connection now held in the page's
            // CONNECTIONS field, because both refer to the same object.
            obj.CONNECTIONS.Close();
            obj = null;
        }

        /// <summary>
        /// Does the same rerun as the Singapore routine, but through INDO_MAIN, which receives
        /// fewer session settings. The cycle dispatch, the second pass on SCRIPT_RUN, and the
        /// connection handoff with refresh and close follow the same order.
        /// </summary>
        protected void IndonesiaChangeFundResest()
        {
            // The engine is built from the same period, cycle and database details as the
            // Singapore engine.
            INDO_MAIN obj = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            
            obj.ISENCRYPT = EPayrollSession.IsEncrypt;
            obj.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            obj.RELOADBASIC = false;
            obj.RECALC = false;
            obj.IS_PROCESS = false; // To skip update farastatus to 0

            if (EPayrollSession.CasualLabourSystem == "1")
            {
                obj.CTYPE = "CASUAL";
            }
            else
            {
                obj.CTYPE = "";
            }
            obj.TRIAL_RUN = false;
            obj.BATCH_GROUP = txtBatch.Text;
            // As in the Singapore routine, an empty country on the token falls back to SINGAPORE.
            obj.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            obj.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";

            // The dispatch matches the Singapore routine: BONUSTRIAL or BONUS for "B", SPECIAL for
            // "S", and otherwise Process with CASUAL or "".
            if (CYCLE.Trim() == "B" && TRIALMODE == Convert.ToChar("T"))
            {
                obj.CTYPE = "BONUSTRIAL";
                obj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                obj.CTYPE = "BONUS";
                obj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                obj.CTYPE = "SPECIAL";
                obj.Process(EMPCODE);
            }
            else
            {
                obj.Process(EMPCODE);
            }

            // A second pass runs only when the first pass set SCRIPT_RUN.
            if (obj.SCRIPT_RUN)
            {

                if (CYCLE.Trim() == "B" && TRIALMODE == Convert.ToChar("T"))
                {
                    obj.CTYPE = "BONUSTRIAL";
                    obj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    obj.CTYPE = "BONUS";
                    obj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    obj.CTYPE = "SPECIAL";
                    obj.Process(EMPCODE);
                }
                else
                {
                    obj.Process(EMPCODE);
                }
            }
            // The engine's connection and transaction are handed to the page before
            // RefreshDisplay.
            CONNECTIONS = obj.CONNECTIONS;
            TRANSACTIONS = obj.TRANSACTIONS;

            this.Session["bRowEditing"] = false;
            this.RefreshDisplay();

            // The shared connection is closed after the refresh, and the page's CONNECTIONS field
            // still refers to that closed connection.
            obj.CONNECTIONS.Close();
            obj = null;
        }
        #endregion
    }
}
