/*
 * Handles the shift, overtime and NPL grids of the paydetail page and the employee, trial mode and
 * period dropdowns that reload it. Grid data lives in session DataTables (tblShift, tblOT, tblNPL,
 * tblRD). Editing marks rows EDIT in the session table, while the grid is often bound to a copy
 * whose RATE and AMT_EE may be replaced through GetHideWageChars. Save handlers read each row's
 * txtFREQUENCY box, recompute AMT_EE from RATE, store the table back in session and refresh a
 * total box. Dropdown handlers store the selection in session, clear the cached tables and call
 * NewConnection, InitializeGrid, Refresh, RefreshDisplay, CheckNavButtons, CheckLockPeriod and
 * EndConnection in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Reports;
using Lorrerex.Solution.Web.Base.Functions;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll;
using System.ServiceModel;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Payroll;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage , ICallbackEventHandler
    {
        #region Shift Details

        /// <summary>
        /// Opens the shift popup and puts one row into edit mode. The EDIT marks go on the session
        /// table, but the grid is bound to a copy, so any replaced RATE and AMT_EE text on the copy
        /// never reaches session data.
        /// </summary>
        protected void gridviewshift_RowEditing(object sender, GridViewEditEventArgs e)
        {
            mpShift.Show();
            // dtHideWageEmployees is the table passed to every GetHideWageChars call in this
            // handler.
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];

        
            // The adapter is created per call and released at the end of the handler.
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            DataTable dtShift = (DataTable)Session["tblShift"];
            // bRowEditing stays true until one of the dropdown handlers below resets it to false.
            Session["bRowEditing"] = true;
            this._SFInEditMode = true;
            
            if (dtShift != null & dtShift.Rows.Count > 0) {
                // NewEditIndex is used directly as a DataTable row index. This holds because the
                // grid is bound to a copy of this same table, in the same row order.
                dtShift.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                dtShift.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            // The copy is taken after the row is marked, so the bound copy also carries ROWSTATE
            // and LASTOP as EDIT.
            System.Data.DataTable dtTable = dtShift.Copy();
            
            // The three-argument overload decides whether values need replacing. The four-argument
            // overload returns the text that is bound for each RATE and AMT_EE value.
            if (RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE) == true)
            {

                for (int i = 0; i < dtTable.Rows.Count; ++i)
                {
                    dtTable.Rows[i]["RATE"] = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, dtTable.Rows[i]["RATE"].ToString());
                    dtTable.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, dtTable.Rows[i]["AMT_EE"].ToString());
                }
                // AcceptChanges runs only on the display copy; the session table keeps its own row
                // states.
                dtTable.AcceptChanges();
            }

            Session["tblShift"] = dtShift;
            // EditIndex must be set before DataBind so the edited row renders with its edit
            // template.
            gridviewshift.EditIndex = (int)e.NewEditIndex;
            gridviewshift.SelectedIndex = gridviewshift.EditIndex;
            gridviewshift.DataSource = dtTable;
            gridviewshift.DataBind();
            RunObj = null;   
        }
        /// <summary>
        /// Only data rows bound while no row is in edit mode get the hover highlight. The same
        /// assignment also wires btnShift to post back "Edit$0" to the grid, so pressing it edits
        /// row 0.
        /// </summary>
        protected void gridviewshift_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow && gridviewshift.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";

                // This runs for every data row, but each pass writes the same value, so one data
                // row is enough to wire the button.
                btnShift.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gridviewshift, "Edit$0");
            }
  
        }

        #endregion
        #region Employee Selection
        /// <summary>
        /// Handles the Edit command, including the "Edit$0" postback from btnShift. Unlike
        /// RowEditing, it binds the session table itself, so no value replacement happens on this
        /// path.
        /// </summary>
        protected void gridviewshift_RowCommand(object sender, GridViewCommandEventArgs e)
        {
          if (e.CommandName == "Edit")
          {
              // For btnShift's postback the argument is "0", so rowIndex is 0.
              int rowIndex = Convert.ToInt32(e.CommandArgument);

              DataTable dtShift = ((DataTable)Session["tblShift"]);
              if (dtShift != null & dtShift.Rows.Count > 0)
              {
                  dtShift.Rows[rowIndex]["ROWSTATE"] = "EDIT";
                  dtShift.Rows[rowIndex]["LASTOP"] = "EDIT";
              }
              Session["tblShift"] = dtShift;

              gridviewshift.EditIndex = rowIndex;
              gridviewshift.DataSource = dtShift;
              gridviewshift.DataBind();
              gridviewshift.SelectedIndex = gridviewshift.EditIndex;
              mpShift.Show();

          }
        }

        #endregion NPL AND OVERTIME
        #region Get Totals

        protected double GetTotalNPL()
        {
            double totalOT = 0;
            if (Session["tblNPL"] != null)
            {
                DataTable tblOT = (DataTable)Session["tblNPL"];
                for (int i = 0; i < tblOT.Rows.Count; i++)
                {
                    totalOT += System.Convert.ToDouble(tblOT.Rows[i]["AMT_EE"]);
                }
            }
            // Indonesian totals are rounded to whole units with midpoints away from zero, for
            // example 1234.5 to 1235 and -2.5 to -3.
            if (_sCountry == "INDONESIA")
            {
                totalOT = Math.Round(totalOT, 0, MidpointRounding.AwayFromZero);
            }
            return totalOT;
        }
        /// <summary>
        /// Same summing and rounding as GetTotalNPL, over tblOT. The result is shown in txtTotalOT1
        /// by the OT save and cancel handlers.
        /// </summary>
        protected double GetTotalOT()
        {
            double totalOT = 0;
            if (Session["tblOT"] != null)
            {
                DataTable tblOT = (DataTable)Session["tblOT"];
                for (int i = 0; i < tblOT.Rows.Count; i++)
                {
                    totalOT += System.Convert.ToDouble(tblOT.Rows[i]["AMT_EE"]);
                }
            }
            if (_sCountry == "INDONESIA")
            {
                totalOT = Math.Round(totalOT, 0, MidpointRounding.AwayFromZero);
            }
            return totalOT;
        }

        /// <summary>
        /// Same pattern over tblRD.
        /// </summary>
        protected double GetTotalRD()
        {
            double totalRD = 0;
            if (Session["tblRD"] != null)
            {
                DataTable tblRD = (DataTable)Session["tblRD"];
                for (int i = 0; i < tblRD.Rows.Count; i++)
                {
                    totalRD += System.Convert.ToDouble(tblRD.Rows[i]["AMT_EE"]);
                }
            }
            if (_sCountry == "INDONESIA")
            {
                totalRD = Math.Round(totalRD, 0, MidpointRounding.AwayFromZero);
            }
            return totalRD;
        }
        /// <summary>
        /// Same pattern over tblShift.
        /// </summary>
        protected double GetTotalShift()
        {
            double totalShift = 0;
            if (Session["tblShift"] != null)
            {
                DataTable tblOT = (DataTable)Session["tblShift"];
                for (int i = 0; i < tblOT.Rows.Count; i++)
                {
                    totalShift += System.Convert.ToDouble(tblOT.Rows[i]["AMT_EE"]);
                }
            }
            if (_sCountry == "INDONESIA")
            {
                totalShift = Math.Round(totalShift, 0, MidpointRounding.AwayFromZero);
            }
            return totalShift;
        }

        /// <summary>
        /// Overtime counterpart of the shift RowEditing handler. It also sets EDITMODE_OT and
        /// _OTInEditMode, and it does not open a popup.
        /// </summary>
        protected void gridviewovertime_RowEditing(object sender, GridViewEditEventArgs e)
        {            
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];

            DataTable dtOT = (DataTable)Session["tblOT"];
            // Here the copy is taken before the row is marked, so the bound copy keeps the row's
            // earlier ROWSTATE and LASTOP.
            System.Data.DataTable dtTable = dtOT.Copy();

            Session["bRowEditing"] = true;
            Session["EDITMODE_OT"] = true;
            this._OTInEditMode = true;
            if (dtOT != null & dtOT.Rows.Count > 0)
            {
                dtOT.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                dtOT.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            if (RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE) == true)
            {

                for (int i = 0; i < dtTable.Rows.Count; ++i)
                {
                    dtTable.Rows[i]["RATE"] = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, dtTable.Rows[i]["RATE"].ToString());
                    dtTable.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, dtTable.Rows[i]["AMT_EE"].ToString());
                }
                dtTable.AcceptChanges();
            }

            Session["tblOT"] = dtOT;
            gridviewovertime.EditIndex = e.NewEditIndex;
            gridviewovertime.DataSource = dtTable;
            gridviewovertime.DataBind();
            // SelectedIndex follows EditIndex so the edited row is also the selected one.
            gridviewovertime.SelectedIndex = gridviewovertime.EditIndex;
            RunObj = null;    
        }

        #endregion Get Totals
        #region Edit and Save for grid functions

        /// <summary>
        /// Handles the Edit command from btnOvertime's "Edit$0" postback. It marks the session row,
        /// binds the session table directly and opens the mpeOT popup.
        /// </summary>
        protected void gridviewovertime_RowCommand(object sender, GridViewCommandEventArgs e)
        {
          if (e.CommandName == "Edit")
          {
              int rowIndex = Convert.ToInt32(e.CommandArgument);

              DataTable dtOT = (DataTable)Session["tblOT"];
              // The marks are made on the table object held in session, so no write-back to
              // Session is needed here.
              if (dtOT != null & dtOT.Rows.Count > 0)
              {
                  dtOT.Rows[rowIndex]["ROWSTATE"] = "EDIT";
                  dtOT.Rows[rowIndex]["LASTOP"] = "EDIT";
              }

              gridviewovertime.EditIndex = rowIndex;
              gridviewovertime.DataSource = dtOT;
              gridviewovertime.DataBind();
              gridviewovertime.SelectedIndex = gridviewovertime.EditIndex;
              mpeOT.Show();

          }
        }

        /// <summary>
        /// Same as the shift RowDataBound handler: hover styling and btnOvertime wiring apply only
        /// while no overtime row is in edit mode.
        /// </summary>
        protected void gridviewovertime_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow && gridviewovertime.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                
                btnOvertime.Attributes["onclick"] = ClientScript.GetPostBackClientHyperlink(gridviewovertime, "Edit$0");

            }
        }
        #endregion Edit and Save for grid functions

        #region NPL Functions
        /// <summary>
        /// Leaves NPL edit mode without saving. Every row goes back to ROWSTATE NORMAL; FREQUENCY,
        /// AMT_EE and LASTOP are untouched, because only the save handler changes them.
        /// </summary>
        protected void btnCancelNPL_Click(object sender, EventArgs e)
        {
            DataTable tblNPL = (DataTable)Session["tblNPL"];
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];
            System.Data.DataTable dtTable = null;

            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            for (int i = 0; i < tblNPL.Rows.Count; i++)
            {
                tblNPL.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblNPL"] = tblNPL;

            // When values must be replaced, GetHideWageTable builds the display table from the
            // listed RATE and AMT_EE columns. Otherwise a plain copy is bound, so the grid never
            // holds the session table itself.
            if (RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE) == true)
            {
                List<string> listHideWageColumns = new List<string>();
                listHideWageColumns.Add("RATE");
                listHideWageColumns.Add("AMT_EE");
                dtTable = RunObj.GetHideWageTable(listHideWageColumns, tblNPL);
            }
            else
            {
                dtTable = tblNPL.Copy();
            }

            gridviewnpl.SelectedIndex = -1;
            // Setting EditIndex to -1 brings the grid back to read mode, which lets RowDataBound
            // apply hover styling again.
            gridviewnpl.EditIndex = -1;
            gridviewnpl.DataSource = dtTable;
            gridviewnpl.DataBind();
            // The total is formatted with "n2" first and then passed through GetHideWageChars,
            // like the grid cells.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalNPL()));
            RunObj = null;
        }
        /// <summary>
        /// Saves the NPL grid. Grid row i is matched to table row i, which relies on the grid being
        /// bound to a table in the same row order.
        /// </summary>
        protected void btnSaveNPL_Click(object sender, EventArgs e)
        {

            GridView gv = gridviewnpl;
            DataTable tblNPL = (DataTable)Session["tblNPL"];
            TextBox tb = null;
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            Library lib = new Library();
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                try
                {
                    tb = (TextBox)gv.Rows[i].FindControl("txtFREQUENCY");
                    // The current FREQUENCY is kept in OLDVALUE before it is overwritten below.
                    tblNPL.Rows[i]["OLDVALUE"] = tblNPL.Rows[i]["FREQUENCY"].ToString();

                    double dqty;
                    // The text box value is checked for being numeric, and the quantity comes
                    // from it; a parse failure below is caught per row.
                    if (lib.isNumeric(tb.Text, System.Globalization.NumberStyles.Float))
                    {
                        dqty = Convert.ToDouble(tb.Text);
                    }
                    else
                    {
                        dqty = 0;
                    }

                    double drate;
                    // A RATE that is not numeric counts as 0, so the row's amount becomes 0.
                    if (lib.isNumeric(tblNPL.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float))
                    {
                        drate = Convert.ToDouble(tblNPL.Rows[i]["RATE"].ToString());
                    }
                    else
                    {
                        drate = 0;
                    }
                    

                    // When txtFREQUENCY is empty or not numeric, this conversion throws. The row
                    // then keeps its new OLDVALUE but its old FREQUENCY, AMT_EE and ROWSTATE.
                    tblNPL.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(tb.Text.Trim()));
                    // NPL amounts are stored as negatives. For example, rate 50 and quantity 3
                    // give "-150.00".
                    if (_sCountry == "INDONESIA")
                    {
                        //INDONESIA, NO DECIMALS.
                        tblNPL.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round((-1.0 * drate * dqty), 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        // "F2" gives two decimals with no group separators, for example -1234.5
                        // becomes "-1234.50".
                        tblNPL.Rows[i]["AMT_EE"] = string.Format("{0:F2}", -1 * drate * dqty);
                    }
                    tblNPL.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception err)
                {
                    // The error is discarded and the loop goes on with the next row.
                    err.Message.ToString();
                  
                }
            }
            Session["tblNPL"] = tblNPL;
            // In the non-replacement case this copy is what gets bound; GetHideWageTable replaces
            // it otherwise.
            System.Data.DataTable dtTable = tblNPL.Copy();
            if (RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE) == true)
            {
                List<string> listHideWageColumns = new List<string>();
                listHideWageColumns.Add("RATE");
                listHideWageColumns.Add("AMT_EE");
                dtTable = RunObj.GetHideWageTable(listHideWageColumns, tblNPL);
            }

            gridviewnpl.EditIndex = -1;
            gridviewnpl.DataSource = dtTable;
            gridviewnpl.DataBind();

            gridviewnpl.SelectedIndex = -1;
            // The total is read back from the saved session table, so it reflects the amounts just
            // written.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalNPL()));
            RunObj = null;
        }

        #endregion
        #region OT Functions
        /// <summary>
        /// Overtime counterpart of the NPL cancel handler: ROWSTATE is reset to NORMAL on every
        /// row, then the grid and txtTotalOT1 are rebound.
        /// </summary>
        protected void btnCancelOT_Click(object sender, EventArgs e)
        {
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
            DataTable tblOT = (DataTable)Session["tblOT"];
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];
            System.Data.DataTable dtTable = null;

            for (int i = 0; i < tblOT.Rows.Count; i++)
            {
                tblOT.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblOT"] = tblOT;

            if (RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE) == true)
            {
                List<string> listHideWageColumns = new List<string>();
                listHideWageColumns.Add("RATE");
                listHideWageColumns.Add("AMT_EE");
                dtTable = RunObj.GetHideWageTable(listHideWageColumns, tblOT);
            }
            else
            {
                dtTable = tblOT.Copy();
            }

            gridviewovertime.SelectedIndex = -1;
            gridviewovertime.EditIndex = -1;
            gridviewovertime.DataSource = dtTable;
            gridviewovertime.DataBind();
            txtTotalOT1.Text = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalOT()));

            RunObj = null;
        }
        /// <summary>
        /// Saves the overtime grid row by row, like the NPL save, except that amounts are positive
        /// and the rate can depend on earlier rows.
        /// </summary>
        protected void btnSaveOT_Click(object sender, EventArgs e)
        {
            RunObj = new Lorrerex.eSolution.ePayroll.Adapters.PayrollRunAdapter();
  
            GridView gv = gridviewovertime;
            DataTable tblOT = (DataTable)Session["tblOT"];
            TextBox tb = null;
            System.Data.DataTable dt = (System.Data.DataTable)Session["dtHideWageEmployees"];
            Library lib = new Library();
            // The token's Payroll_Custom_TORMENEX value, trimmed, turns on the multiplier branches
            // below only when it equals "1". A missing or empty value gives "".
            string OTpayAfterWorking = !String.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX) ?  ((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX.Trim() : "";

            // otRate is declared outside the loop, so it carries from row to row. Each row whose
            // PAYCODE starts with "OT1.0" sets it to that row's RATE.
            Double otRate = 0;
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                try
                {
                    tb = (TextBox)gv.Rows[i].FindControl("txtFREQUENCY");
                    tblOT.Rows[i]["OLDVALUE"] = tblOT.Rows[i]["FREQUENCY"].ToString();

                    double dqty = 0;
                    // The edited text box is tested for being numeric, and the quantity is parsed
                    // from it. Text that is not a number throws when FREQUENCY is written and is
                    // caught for that row.
                    if (lib.isNumeric(tb.Text, System.Globalization.NumberStyles.Float))
                    {
                        dqty = Convert.ToDouble(tb.Text);
                    }
                    else
                    {
                        dqty = 0;
                    }

                    double drate = 0;
                    if (lib.isNumeric(tblOT.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float))
                    {
                        // Prefixes are checked in order with ordinal comparison. Every branch is
                        // reached only when RATE is numeric.
                        if (tblOT.Rows[i]["PAYCODE"] != null && tblOT.Rows[i]["PAYCODE"].ToString().StartsWith("OT1.0", StringComparison.Ordinal))
                        {
                            otRate = Convert.ToDouble(tblOT.Rows[i]["RATE"].ToString());
                            drate = Convert.ToDouble(tblOT.Rows[i]["RATE"].ToString());
                        }
                        else if (tblOT.Rows[i]["PAYCODE"] != null && tblOT.Rows[i]["PAYCODE"].ToString().StartsWith("OT1.5", StringComparison.Ordinal) && OTpayAfterWorking == "1")
                        {
                            drate = otRate * 1.5;
                        }
                        else if (tblOT.Rows[i]["PAYCODE"] != null && tblOT.Rows[i]["PAYCODE"].ToString().StartsWith("OT2.0", StringComparison.Ordinal) && OTpayAfterWorking == "1")
                        {
                            drate = otRate * 2.0;
                        }
                        else if (tblOT.Rows[i]["PAYCODE"] != null && tblOT.Rows[i]["PAYCODE"].ToString().StartsWith("OT3.0", StringComparison.Ordinal) && OTpayAfterWorking == "1")
                        {
                            drate = otRate * 3.0;
                        }
                        else {
                            // Any other pay code, or any row when the flag is not "1", uses its
                            // own RATE.
                            drate = Convert.ToDouble(tblOT.Rows[i]["RATE"].ToString());
                        }
                    }
                    else
                    {
                        drate = 0;
                    }

                    tblOT.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(tb.Text.Trim()));
                    if (_sCountry == "INDONESIA")
                    {
                        //INDONESIA, NO DECIMALS.
                        tblOT.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round((drate * dqty), 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        tblOT.Rows[i]["AMT_EE"] = string.Format("{0:F2}", (drate * dqty));
                    }
                    tblOT.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception err)
                {
                    err.Message.ToString();
                    
                }
            }
            Session["tblOT"] = tblOT;
            System.Data.DataTable dtTable = tblOT.Copy();
            if (RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE) == true)
            {
                List<string> listHideWageColumns = new List<string>();
                listHideWageColumns.Add("RATE");
                listHideWageColumns.Add("AMT_EE");
                dtTable = RunObj.GetHideWageTable(listHideWageColumns, tblOT);
            }
            gridviewovertime.EditIndex = -1;
            gridviewovertime.DataSource = dtTable;
            gridviewovertime.DataBind();
            gridviewovertime.SelectedIndex = -1;
            txtTotalOT1.Text = RunObj.GetHideWageChars(this.HIDEWAGE, dt, EMPCODE, String.Format("{0:n2}", GetTotalOT()));

            RunObj = null;
        }
        #endregion OT Functions

        /// <summary>
        /// Switches to the employee typed in txtEmployee1 and reloads the page data for that
        /// employee and the current period.
        /// </summary>
        protected void ddlEmployee1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            try
            {
                // If the name lookup throws, the error is ignored and txtName keeps its previous
                // value.
                txtName.Value = GetEmployeeName(txtEmployee1.Text.Trim());
            }
            catch
            {
            }
            Session["currentIDX"] = GetEmployeeSelectedIndex(txtEmployee1.Text.Trim());
            // EMPCODE is the trimmed code, while Session["EMPCODE"] keeps the text exactly as
            // typed.
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            if (txtName.Value != null && !String.IsNullOrEmpty(txtName.Value))
            {
                EMPNAME = txtName.Value.Trim();
            }
            else {
                EMPNAME = "";
            }
            PERIOD = (string)Session["PERIOD"];
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            Session["empIDSelected"] = EMPCODE;
            
            // The cached tables are cleared before InitializeGrid and Refresh run against the new
            // employee.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null; 

            // The connection opened here stays open through all reload calls and is closed by
            // EndConnection. DoCheckExpiredEmployee runs after it is closed.
            NewConnection(false);
            InitializeGrid();
            Refresh();
            Session["bRowEditing"] = false;
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();

            DoCheckExpiredEmployee();
            // For Indonesia the prorate button and txtMSO2 are hidden, and txtFWL2 is widened to
            // 90% to fill the space.
            if (EPayrollSession.Country == "INDONESIA")
            {
                this.btnProrate.Visible = false;
                this.txtMSO2.Visible = false;
                this.txtFWL2.Width = System.Web.UI.WebControls.Unit.Percentage(90);
            }
        }

        #region Trial Mode

        /// <summary>
        /// Changes the trial mode and reloads the employee list and page data. No employee is
        /// re-selected here, unlike in the period handler.
        /// </summary>
        protected void ddlTrialMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = !String.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            Session["PERIOD"] = ddlPeriod1.SelectedItem.Text;
            // Only the first character of the selected value is stored. An empty value would throw
            // here.
            Session["TRIALMODE"] = this.ddlTrialMode.SelectedValue[0];
            this.TRIALMODE = this.ddlTrialMode.SelectedValue[0];
            PERIOD = ddlPeriod1.Text;
            NewConnection(false);
            // An existing adapter is reused. Its connection and transaction, and those of its DB
            // object, are pointed at the ones NewConnection just opened, before FillEmployees
            // runs.
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;



            FillEmployees();
            PERIOD = (string)Session["PERIOD"];

            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;
            InitializeGrid();
            Refresh();
            Session["bRowEditing"] = false;
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);

            EndConnection();
            if (EPayrollSession.Country == "INDONESIA")
            {
                this.btnProrate.Visible = false;
                this.txtMSO2.Visible = false;
                this.txtFWL2.Width = System.Web.UI.WebControls.Unit.Percentage(90);
            }
        }
        #endregion
        /// <summary>
        /// Changes the period, refills the employee list, then keeps the current employee if it is
        /// still in the list or falls back to the first one.
        /// </summary>
        protected void ddlPeriod1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = !String.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            Session["PERIOD"] = ddlPeriod1.SelectedItem.Text;
            PERIOD = ddlPeriod1.Text;
            EMPCODE = !String.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            NewConnection(false);
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.DB.dbConn = CONNECTIONS;
            RunObj.DB.dbTrans = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;

            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            FillEmployees();
            // With no usable current code ("" or "-1"), the first EMP_NO in the refilled list
            // becomes the candidate.
            if (EMPCODE == "-1" || EMPCODE == "")
            {
                if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
                {
                    EMPCODE = (((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null && !String.IsNullOrEmpty(((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString()) ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString() : "");
                }
            }
            DataTable dt = new DataTable();
            if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                dt = (DataTable)Session["tblEmployee"];
            }
            Boolean foundEmp = false;
            int foundidx = 0;
            // Codes are compared after trimming both sides, and the first match wins.
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                if (dt.Rows[i]["EMP_NO"] != null && !String.IsNullOrEmpty(dt.Rows[i]["EMP_NO"].ToString()) && dt.Rows[i]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                {
                    foundEmp = true;
                    foundidx = i;
                    break;
                }
            }
            // For example, if the current code is E01 and the new list holds E05 and E07, E01 is
            // not found, so txtEmployee1 and EMPCODE become E05. An empty list gives EMPCODE "".
            if (dt.Rows.Count > 0 & foundEmp == true)
            {
                txtEmployee1.Text = ((dt.Rows[foundidx]["EMP_NO"] != null && !String.IsNullOrEmpty(dt.Rows[foundidx]["EMP_NO"].ToString())) ? dt.Rows[foundidx]["EMP_NO"].ToString() : "");
                // Session["EMPCODE"] is not updated with this result in this handler.
                EMPCODE = txtEmployee1.Text;
            }
            else if (dt.Rows.Count > 0)
            {
                txtEmployee1.Text = ((dt.Rows[0]["EMP_NO"] != null && !String.IsNullOrEmpty(dt.Rows[0]["EMP_NO"].ToString())) ? dt.Rows[0]["EMP_NO"].ToString() : "");
                EMPCODE = txtEmployee1.Text;
            }
            else
            {
                EMPCODE = "";
            }

            PERIOD = (string)Session["PERIOD"];

            // Caches are cleared and the page is reloaded in the same order as in the employee
            // handler.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;
            InitializeGrid();
            Refresh();
            Session["bRowEditing"] = false;
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);
            EndConnection();


            DoCheckExpiredEmployee();
            if (EPayrollSession.Country == "INDONESIA")
            {
                this.btnProrate.Visible = false;
                this.txtMSO2.Visible = false;
                this.txtFWL2.Width = System.Web.UI.WebControls.Unit.Percentage(90);
            }
        }
    }
}
