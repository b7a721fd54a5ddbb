/*
 * Handles the edit, save and cancel postbacks for the NPL, overtime and shift grids, and reloads
 * the page when the employee, trial mode or period dropdown changes. Each grid works on a
 * DataTable kept in Session (tblNPL, tblOT, tblShift, and tblRD for totals). Edit handlers mark a
 * row's ROWSTATE and LASTOP as EDIT, save handlers rebuild FREQUENCY and AMT_EE from the grid
 * textboxes and each row's RATE, and cancel handlers put every row back to NORMAL. When hide-wage
 * applies, the grid is bound to a copy with RATE and AMT_EE masked, while the session table keeps
 * real figures, so totals are always summed from the session tables. The dropdown handlers drop
 * the cached tables, open a connection, rebuild the page, close the connection, and may ask to
 * clear an employee whose termination and last payment both fall before the period's first day.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore.Connection;
using AjaxControlToolkit;
using Lorrerex.eSolution.ePayroll.Core;
using System.Globalization;
using Lorrerex.eSolution.ePayroll.Adapter;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage
    {
        /// <summary>
        /// Puts a shift row into edit mode inside the mpShift popup. The session table gets the
        /// EDIT marks, and the grid is bound to a copy that may have wages masked.
        /// </summary>
        protected void gridviewshift_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            mpShift.Show();
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new Adapters.PayrollRunAdapter();
            DataTable shifttable;

            shifttable = (DataTable)Session["tblShift"];    

            // Both flags are set before any rebinding, so later handlers in the same request and
            // in later postbacks see that a row is being edited.
            Session["bRowEditing"] = true;
            _SFInEditMode = true;
            if (shifttable != null & shifttable.Rows.Count > 0)
            {
                // NewEditIndex is used directly as a table row index, so grid row N must match
                // session row N; a paged or sorted grid would break this.
                shifttable.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                shifttable.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }
            // The copy is taken after the EDIT marks are set, so the bound rows carry them too,
            // while masking below changes only the copy.
            DataTable dt = shifttable.Copy();
           
            // The three-argument GetHideWageChars acts as the yes/no test for masking this
            // employee. The four-argument form returns the text to show in place of each value.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[i]["RATE"].ToString());
                    dt.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[i]["AMT_EE"].ToString());
                }
                // Commits the masked values in the copy so its rows report no pending changes; the
                // real values stay in Session["tblShift"].
                dt.AcceptChanges();
            }

            // Writes the table, now holding the EDIT marks and not the masked values, back to the
            // session.
            Session["tblShift"] = shifttable;
            gridviewshift.EditIndex = e.NewEditIndex;
            gridviewshift.SelectedIndex = gridviewshift.EditIndex;
            gridviewshift.DataSource = dt;
            gridviewshift.DataBind();
            lblMessages.Text = "";
            RunObj = null;

        }

        /// <summary>
        /// Adds hover highlighting to data rows only when no row is being edited, so the row under
        /// edit keeps plain styling.
        /// </summary>
        protected void gridviewshift_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                // take out mouseover when row under edit
                if (gridviewshift.EditIndex < 0)
                {
                    e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                    e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                    // Sets btnShift to post an "Edit$0" command to gridviewshift, so the button
                    // opens row 0 for editing. The same value is reassigned for every bound data
                    // row.
                    btnShift.Attributes["onclick"] = this.ClientScript.GetPostBackClientHyperlink(this.gridviewshift, "Edit$" + 0);
                }

            }
         

        }

        /// <summary>
        /// Handles an Edit command raised by the grid or by btnShift. CommandArgument is the row
        /// index, which is 0 when the command comes from btnShift.
        /// </summary>
        protected void gridviewshift_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                DataTable dt = (DataTable)Session["tblShift"];
                int selectedRow = Convert.ToInt32(e.CommandArgument);

                if (dt != null & dt.Rows.Count > 0)
                {
                    dt.Rows[selectedRow]["ROWSTATE"] = "EDIT";
                    dt.Rows[selectedRow]["LASTOP"] = "EDIT";
                }
                Session["tblShift"] = dt;
                gridviewshift.EditIndex = selectedRow;
                // The session table is bound as is, with no hide-wage masking, unlike
                // gridviewshift_RowEditing.
                gridviewshift.DataSource = dt;
                gridviewshift.DataBind();
                gridviewshift.SelectedIndex = gridviewshift.EditIndex;
                lblMessages.Text = "";
                mpShift.Show();
            }

        }
        protected double GetTotalNPL()
        {
            double result = 0;

            if (Session["tblNPL"] != null)
            {
                DataTable npltable = (DataTable)Session["tblNPL"];
                for (int i = 0; i < npltable.Rows.Count; i++)
                {
                    result = result + Convert.ToDouble(npltable.Rows[i]["AMT_EE"]);
                }
            }

            // AwayFromZero rounds a total of 2.5 to 3, where the default banker's rounding would
            // give 2.
            if(_sCountry == "INDONESIA")
            {
                result = Math.Round(result, 0, MidpointRounding.AwayFromZero);
            }

            return result;
        }
        /// <summary>
        /// Works the same way as GetTotalNPL, but over Session["tblOT"].
        /// </summary>
        protected double GetTotalOT()
        {
            double result = 0;

            if (Session["tblOT"] != null)
            {
                DataTable overtimetable = (DataTable)Session["tblOT"];
                for (int i = 0; i < overtimetable.Rows.Count; i++)
                {
                    result = result + Convert.ToDouble(overtimetable.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                result = Math.Round(result, 0, MidpointRounding.AwayFromZero);
            }

            return result;
        }
        /// <summary>
        /// Works the same way as GetTotalNPL, but over Session["tblRD"]; no grid handler here edits
        /// that table.
        /// </summary>
        protected double GetTotalRD()
        {
            double result = 0;

            if (Session["tblRD"] != null)
            {
                DataTable restdaytable = (DataTable)Session["tblRD"];
                for (int i = 0; i < restdaytable.Rows.Count; i++)
                {
                    result = result + Convert.ToDouble(restdaytable.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                result = Math.Round(result, 0, MidpointRounding.AwayFromZero);
            }

            return result;
        }
        /// <summary>
        /// Works the same way as GetTotalNPL, but over Session["tblShift"], so masked grid values
        /// never reach the total.
        /// </summary>
        protected double GetTotalShift()
        {
            double result = 0;

            if (Session["tblShift"] != null)
            {
                DataTable shifttable = (DataTable)Session["tblShift"];
                for (int i = 0; i < shifttable.Rows.Count; i++)
                {
                    result = result + Convert.ToDouble(shifttable.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                result = Math.Round(result, 0, MidpointRounding.AwayFromZero);
            }

            return result;
        }
        /// <summary>
        /// Overtime counterpart of gridviewshift_RowEditing that also sets Session["EDITMODE_OT"].
        /// It does not call mpeOT.Show itself; gridviewovertime_RowCommand does.
        /// </summary>
        protected void gridviewovertime_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            RunObj = new Adapters.PayrollRunAdapter();
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable overtimetable = (DataTable)Session["tblOT"];
            // The copy is taken before the EDIT marks are set, so only the session table carries
            // them, not the bound copy.
            DataTable dt = overtimetable.Copy();
            Session["bRowEditing"] = true;
            Session["EDITMODE_OT"] = true;
            _OTInEditMode = true;
            if (overtimetable != null & overtimetable.Rows.Count > 0)
            {
                overtimetable.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                overtimetable.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }
           

            // Masking replaces RATE and AMT_EE in the displayed copy only. Session["tblOT"] keeps
            // the numbers used by btnSaveOT_Click and GetTotalOT.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[i]["RATE"].ToString());
                    dt.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, dt.Rows[i]["AMT_EE"].ToString());
                }
                dt.AcceptChanges();
            }
            Session["tblOT"] = overtimetable;
            gridviewovertime.EditIndex = e.NewEditIndex;
            gridviewovertime.DataSource = dt;
            gridviewovertime.DataBind();
            gridviewovertime.SelectedIndex = gridviewovertime.EditIndex;
            lblMessages.Text = "";
            RunObj = null;

        }

        /// <summary>
        /// Handles an Edit command for overtime, marks the chosen row, binds the unmasked session
        /// table and shows the mpeOT popup. The table object is changed in place, so it is not
        /// written back to Session here.
        /// </summary>
        protected void gridviewovertime_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                int selectedRow = Convert.ToInt32(e.CommandArgument);
                DataTable dt = (DataTable)Session["tblOT"];

                if (dt != null & dt.Rows.Count > 0)
                {
                    dt.Rows[selectedRow]["ROWSTATE"] = "EDIT";
                    dt.Rows[selectedRow]["LASTOP"] = "EDIT";
                }
                gridviewovertime.EditIndex = selectedRow;
                gridviewovertime.DataSource = dt;
                gridviewovertime.DataBind();
                gridviewovertime.SelectedIndex = gridviewovertime.EditIndex;
                lblMessages.Text = "";
                mpeOT.Show();
            }

        }
        /// <summary>
        /// Adds the same hover styling as the shift grid, and sets btnOvertime to post "Edit$0" to
        /// gridviewovertime while no row is being edited.
        /// </summary>
        protected void gridviewovertime_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                // take out mouseover when row under edit
                if (gridviewovertime.EditIndex < 0)
                {
                    e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                    e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                    btnOvertime.Attributes["onclick"] = this.ClientScript.GetPostBackClientHyperlink(this.gridviewovertime, "Edit$" + 0);
                }

            }

        }

        /// <summary>
        /// Leaves NPL edit mode without saving. Only ROWSTATE changes, so FREQUENCY and AMT_EE keep
        /// the values they had before editing.
        /// </summary>
        protected void btnCancelNPL_Click(object sender, EventArgs e)
        {
            DataTable npltable = (DataTable)Session["tblNPL"];
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable dt = null;
            RunObj = new Adapters.PayrollRunAdapter();

            // Every row is reset to NORMAL, not only the one that was being edited.
            for (int i = 0; i < npltable.Rows.Count; i++)
            {
                npltable.Rows[i]["ROWSTATE"] = "NORMAL";
            }

            Session["tblNPL"] = npltable;

            // GetHideWageTable builds the display table with the listed columns masked. Otherwise
            // a plain copy is bound, so the grid never holds the session table object itself.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                System.Collections.Generic.List<string> HiddenColumns = new System.Collections.Generic.List<string>();
                HiddenColumns.Add("RATE");
                HiddenColumns.Add("AMT_EE");

                dt = RunObj.GetHideWageTable(HiddenColumns, npltable);
            }
            else
            {
                dt = npltable.Copy();
            }

            gridviewnpl.SelectedIndex = -1;
            gridviewnpl.EditIndex = -1;
            gridviewnpl.DataSource = dt;
            gridviewnpl.DataBind();
            lblMessages.Text = "";
            // The total comes from the unmasked session table and is then passed through
            // GetHideWageChars, so the textbox may show masked text instead of the figure.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}", GetTotalNPL()));
            RunObj = null;
        }
        /// <summary>
        /// Saves the NPL frequencies typed into the grid and recomputes each row's amount as a
        /// negative value, rate × frequency × -1.
        /// </summary>
        protected void btnSaveNPL_Click(object sender, EventArgs e)
        {
            System.Web.UI.WebControls.GridView grid = gridviewnpl;
            DataTable npltable = (DataTable)Session["tblNPL"];

            System.Web.UI.WebControls.TextBox txt = null;
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new Adapters.PayrollRunAdapter();
            Lorrerex.PayrollCore.Lib.Library Library = new Lorrerex.PayrollCore.Lib.Library();
            // Grid row i is written into table row i, so the grid must show the session rows in
            // the same order and with no paging.
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                try
                {
                    txt = (System.Web.UI.WebControls.TextBox)(object)grid.Rows[i].FindControl("txtFREQUENCY");

                    // OLDVALUE is written before any parsing. A row whose input later throws still
                    // has OLDVALUE overwritten, even though FREQUENCY and AMT_EE stay as they
                    // were.
                    npltable.Rows[i]["OLDVALUE"] = npltable.Rows[i]["FREQUENCY"].ToString();
                    double Frequency;
                    double Rate;
                    // The check tests the textbox value that is parsed. Non-numeric
                    // textbox input throws, and the catch then leaves that row unchanged.
                    if (Library.isNumeric(txt.Text, System.Globalization.NumberStyles.Float))
                    {
                        Frequency = Convert.ToDouble(txt.Text);
                    }
                    else
                    {
                        Frequency = 0;
                    }

                    if (Library.isNumeric(npltable.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float))
                    {
                        Rate = Convert.ToDouble(npltable.Rows[i]["RATE"].ToString());
                    }
                    else
                    {
                        Rate = 0;
                    }
                    // FREQUENCY is stored as text with two decimals, so an input of 1.5 becomes
                    // "1.50".
                    npltable.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txt.Text.Trim()));

                    //For Indonesia no decimal
                    if (_sCountry == "INDONESIA")
                    {
                        // Example: RATE 33.3 and frequency 1.5 give -49.95, which rounds away from
                        // zero to -50 and is stored as "-50.00". The n2 format also adds group
                        // separators to large values.
                        npltable.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(-1 * Rate * Frequency, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        // Example: RATE 50 and frequency 2 give "-100.00". A RATE that does not
                        // parse gives 0, so the amount is "0.00".
                        npltable.Rows[i]["AMT_EE"] = string.Format("{0:F2}", -1 * Rate * Frequency);
                    }
                    npltable.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception Ex)
                {
                    Ex.Message.ToString();
                }
            }
            // The same DataTable object is written back, and the displayed copy is made only after
            // all rows are recomputed.
            Session["tblNPL"] = npltable;

            DataTable dt = npltable.Copy();
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                System.Collections.Generic.List<string> HiddenColumns = new System.Collections.Generic.List<string>();
                HiddenColumns.Add("RATE");
                HiddenColumns.Add("AMT_EE");

                dt = RunObj.GetHideWageTable(HiddenColumns, npltable);
            }

            gridviewnpl.EditIndex = -1;
            gridviewnpl.DataSource = dt;
            gridviewnpl.DataBind();
            gridviewnpl.SelectedIndex = -1;
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}", GetTotalNPL()));
            lblMessages.Text = "";
            RunObj = null;
        }
        /// <summary>
        /// Overtime counterpart of btnCancelNPL_Click. It resets every row to NORMAL, rebinds a
        /// masked or plain copy and refreshes txtTotalOT1.
        /// </summary>
        protected void btnCancelOT_Click(object sender, EventArgs e)
        {
            RunObj = new Adapters.PayrollRunAdapter();
            DataTable overtimetable = (DataTable)Session["tblOT"];
            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            DataTable dt = null;

            for (int i = 0; i < overtimetable.Rows.Count; i++)
            {
                overtimetable.Rows[i]["ROWSTATE"] = "NORMAL";
            }

            Session["tblOT"] = overtimetable;
            
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                System.Collections.Generic.List<string> HiddenColumns = new System.Collections.Generic.List<string>();
                HiddenColumns.Add("RATE");
                HiddenColumns.Add("AMT_EE");

                dt = RunObj.GetHideWageTable(HiddenColumns, overtimetable);
            }
            else
            {
                dt = overtimetable.Copy();
            }

            gridviewovertime.SelectedIndex = -1;
            gridviewovertime.EditIndex = -1;
            gridviewovertime.DataSource = dt;
            gridviewovertime.DataBind();
            lblMessages.Text = "";
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}", GetTotalOT()));
            RunObj = null;
        }
        /// <summary>
        /// Saves overtime frequencies and recomputes positive amounts, rate × frequency, where some
        /// rates can come from multiplying the OT1.0 rate.
        /// </summary>
        protected void btnSaveOT_Click(object sender, EventArgs e)
        {
            RunObj = new Adapters.PayrollRunAdapter();
            System.Web.UI.WebControls.GridView grid = gridviewovertime;
            DataTable overtimetable = (DataTable)Session["tblOT"];

         
            System.Web.UI.WebControls.TextBox txt = null;

            DataTable dtHideWageEmployees = (DataTable)Session["dtHideWageEmployees"];
            Lorrerex.PayrollCore.Lib.Library Library = new Lorrerex.PayrollCore.Lib.Library();

            // Multiplied rates apply only when the token's Payroll_Custom_TORMENEX is "1". Otherwise
            // each row uses its own RATE.
            string OTParamsTORMENEX = (!string.IsNullOrEmpty(((EPayrollToken)this.Session["EPayrollToken"]).Payroll_Custom_TORMENEX) ? ((EPayrollToken)this.Session["EPayrollToken"]).Payroll_Custom_TORMENEX.Trim() : "");
            // OTRate carries over from one loop iteration to the next. It is set only when an
            // OT1.0 row is reached, so multiplied rows use the most recent OT1.0 rate above them,
            // or 0 if there is none yet.
            double OTRate =0;

            for (int i = 0; i < grid.Rows.Count; i++)
            {
                try
                {
                    txt = (System.Web.UI.WebControls.TextBox)(object)grid.Rows[i].FindControl("txtFREQUENCY");

                    overtimetable.Rows[i]["OLDVALUE"] = overtimetable.Rows[i]["FREQUENCY"].ToString();
                    double Frequency;
                    double Rate;
                    if (Library.isNumeric(txt.Text, System.Globalization.NumberStyles.Float))
                    {
                        Frequency = Convert.ToDouble(txt.Text);
                    }
                    else
                    {
                        Frequency = 0;
                    }

                    if (Library.isNumeric(overtimetable.Rows[i]["RATE"].ToString(), System.Globalization.NumberStyles.Float))
                    {
                        // A DBNull PAYCODE turns into an empty string here, which matches no
                        // prefix and falls through to the row's own RATE.
                        if (overtimetable.Rows[i]["PAYCODE"] != null && overtimetable.Rows[i]["PAYCODE"].ToString().StartsWith("OT1.0", StringComparison.Ordinal))
                        {//OT1.0
                            OTRate = Convert.ToDouble(overtimetable.Rows[i]["RATE"].ToString()); 
                            Rate = Convert.ToDouble(overtimetable.Rows[i]["RATE"].ToString());
                        }
                        else if (overtimetable.Rows[i]["PAYCODE"] != null && overtimetable.Rows[i]["PAYCODE"].ToString().StartsWith("OT1.5", StringComparison.Ordinal) && OTParamsTORMENEX=="1")
                        {//OT1.5
                            // Example: after an OT1.0 row with RATE 20, an OT1.5 row gets a rate
                            // of 30, OT2.0 gets 40 and OT3.0 gets 60. These branches are reached
                            // only when the row's own RATE is numeric, even though that value is
                            // not used.
                            Rate = OTRate * 1.5;
                        }
                        else if (overtimetable.Rows[i]["PAYCODE"] != null && overtimetable.Rows[i]["PAYCODE"].ToString().StartsWith("OT2.0", StringComparison.Ordinal) && OTParamsTORMENEX == "1")
                        {//OT2.0
                            Rate = OTRate * 2;
                        }
                        else if (overtimetable.Rows[i]["PAYCODE"] != null && overtimetable.Rows[i]["PAYCODE"].ToString().StartsWith("OT3.0", StringComparison.Ordinal) && OTParamsTORMENEX == "1")
                        {//OT3.0
                            Rate = OTRate * 3;
                        }
                        else
                        {
                            // Covers any other PAYCODE, and the OT1.5, OT2.0 and OT3.0 rows when
                            // TORMENEX is not "1".
                            Rate = Convert.ToDouble(overtimetable.Rows[i]["RATE"].ToString());
                        }
                    }
                    else
                    {
                        Rate = 0;
                    }
                    // As in the NPL save, an input that does not parse throws here, and the catch
                    // leaves this row's FREQUENCY, AMT_EE and ROWSTATE unchanged.
                    overtimetable.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txt.Text.Trim()));

                    //For Indonesia no decimal
                    if (_sCountry == "INDONESIA")
                    {
                        // Example: rate 30 and frequency 3.25 give 97.5, which rounds to 98 and is
                        // stored as "98.00".
                        overtimetable.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round(Rate * Frequency, 0, MidpointRounding.AwayFromZero));
                    }
                    else
                    {
                        overtimetable.Rows[i]["AMT_EE"] = string.Format("{0:F2}", Rate * Frequency);
                    }
                    overtimetable.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception Ex)
                {
                    Ex.Message.ToString();
                }
            }
            // The session keeps the real amounts, and the grid then gets a masked copy if
            // hide-wage applies.
            Session["tblOT"] = overtimetable;

            DataTable dt = overtimetable.Copy();
            if (RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE))
            {
                System.Collections.Generic.List<string> HiddenColumns = new System.Collections.Generic.List<string>();
                HiddenColumns.Add("RATE");
                HiddenColumns.Add("AMT_EE");

                dt = RunObj.GetHideWageTable(HiddenColumns, overtimetable);                
            }

            gridviewovertime.EditIndex = -1;
            gridviewovertime.DataSource = dt;
            gridviewovertime.DataBind();
            gridviewovertime.SelectedIndex = -1;
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtHideWageEmployees, EMPCODE, string.Format("{0:n2}", GetTotalOT()));
            lblMessages.Text = "";
            RunObj = null;
        }
        /// <summary>
        /// Switches the page to the employee typed in txtEmployee1 for the current period and
        /// rebuilds all grids from scratch.
        /// </summary>
        protected void ddlEmployee1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            try
            {
                // If the name lookup throws, the error is ignored and txtName keeps its previous
                // value, which then feeds EMPNAME below.
                txtName.Value = GetEmployeeName(txtEmployee1.Text.Trim());
            }
            catch
            {
            }
            // Stores the employee's position, which CheckNavButtons and the navigation buttons
            // presumably rely on.
            Session["currentIDX"] = GetEmployeeSelectedIndex(txtEmployee1.Text.Trim());
            EMPCODE = ((string)Session["EMPCODE"]).Trim();
            if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
            {
                EMPNAME = txtName.Value.Trim();
            }
            else
            {
                EMPNAME = "";
            }
            PERIOD = (string)Session["PERIOD"];

            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);

            Session["empIDSelected"] = EMPCODE;
            // Clearing the cached tables makes InitializeGrid and Refresh load them again for the
            // new employee instead of reusing the previous employee's rows.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            // The reload calls run between NewConnection and EndConnection, so they share one open
            // connection.
            NewConnection(false);
            InitializeGrid();
            Refresh();
            Session["bRowEditing"] = false;
            RefreshDisplay();
            CheckNavButtons();
            
            CheckLockPeriod(true);
            EndConnection();
         
            Lorrerex.PayrollCore.Lib.Library Library = new Lorrerex.PayrollCore.Lib.Library();
            if (EMPCODE == "")
            {
                EMPCODE = (!string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "");
            }
            // PERIOD must start with the four-digit year followed by the two-digit month, as in
            // "yyyyMM". postdate is the first day of that month, and a shorter PERIOD throws here.
            DateTime postdate = Library.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            // The prompt is considered only when both dates differ from the fixed default date
            // compared against, and both fall before postdate. An employee with either date on or
            // after the period start gets no prompt.
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01"))
            {
                if (TERMINATIONDATE < postdate && LASTPAYMENTDATE < postdate)
                {
                    ((System.Web.UI.WebControls.Label)((System.Web.UI.Control)mpePopupDeleteEmployeeTrx).FindControl(("lblDetailConfirmMessageEmployee1")))
                        .Text = "Clear employee record [" + HttpUtility.HtmlEncode(EMPCODE) + "] " + HttpUtility.HtmlEncode(txtPaid.Text) + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                    // The message text is HTML-encoded before being shown in the popup label,
                    // because it contains the employee code and the txtPaid text.
                    mpePopupDeleteEmployeeTrx.Show();
                }
            }
            // The prorate button is hidden after the reload, so settings made by RefreshDisplay
            // cannot show it again for INDONESIA.
            if(EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }
        }
        /// <summary>
        /// Switches trial mode and rebuilds the employee list and grids under the new mode.
        /// </summary>
        protected void ddlTrialMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = (!string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "");
            Session["PERIOD"] = ddlPeriod1.SelectedItem.Text;
            // Only the first character of the selected value is kept. An empty SelectedValue
            // throws IndexOutOfRangeException.
            Session["TRIALMODE"] = ddlTrialMode.SelectedValue[0];
            TRIALMODE = ddlTrialMode.SelectedValue[0];
            PERIOD = ddlPeriod1.Text;
            NewConnection(false);
            // The adapter is reused if it exists, then pointed at the connection and transaction
            // opened by NewConnection before FillEmployees runs.
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            ((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            ((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            FillEmployees();
            // DropDownList.Text returns the selected value, so PERIOD is first set to the value
            // and then replaced here with the selected item's display text.
            PERIOD =(string)Session["PERIOD"];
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
                btnProrate.Visible = false;
            }
        }
        /// <summary>
        /// Switches to another period and keeps the current employee if that employee is in the
        /// reloaded list; otherwise it falls back to the list's first employee.
        /// </summary>
        protected void ddlPeriod1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = (!string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "");
            Session["PERIOD"] = ddlPeriod1.SelectedItem.Text;
            PERIOD = ddlPeriod1.Text;
            EMPCODE = (!string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "");
            NewConnection(false);
            RunObj = RunObj == null ? new Adapters.PayrollRunAdapter() : RunObj;
            ((DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((DbConnect)RunObj.DB).dbTrans = TRANSACTIONS;
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            FillEmployees();
            // "-1" or an empty code means no employee is chosen, so the first EMP_NO in
            // Session["tblEmployee"] is used when that list has rows.
            if(EMPCODE == "-1" || EMPCODE == "")
            {
                if(Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
                {
                    EMPCODE = ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"] != null && !string.IsNullOrEmpty( ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString()) ? ((DataTable)Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString() : "";
                }
            }
            var tblEmployee = new DataTable();
            if(Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                tblEmployee = (DataTable)Session["tblEmployee"];
            }
           
            bool indexchange = false;
            int indexselected = 0;
            // Looks for the first row whose trimmed EMP_NO equals the trimmed EMPCODE.
            for (int i = 0; i < tblEmployee.Rows.Count; i++)
            {
                if (tblEmployee.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(tblEmployee.Rows[i]["EMP_NO"].ToString()) && tblEmployee.Rows[i]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                {
                    indexchange = true;
                    indexselected = i;
                    break;
                }
            }
            // Example: if employee E2 is still in the new period's list, txtEmployee1 stays on E2.
            // If E2 is missing, row 0 is chosen. If the list is empty, EMPCODE becomes "" and
            // txtEmployee1 is left as it was.
            if(tblEmployee.Rows.Count >0 & indexchange)
            {
                txtEmployee1.Text = tblEmployee.Rows[indexselected]["EMP_NO"] != null && !string.IsNullOrEmpty(tblEmployee.Rows[indexselected]["EMP_NO"].ToString()) ? tblEmployee.Rows[indexselected]["EMP_NO"].ToString() : "";
                EMPCODE = txtEmployee1.Text;
            }
            else if(tblEmployee.Rows.Count > 0)
            {
                txtEmployee1.Text = tblEmployee.Rows[0]["EMP_NO"] != null && !string.IsNullOrEmpty(tblEmployee.Rows[0]["EMP_NO"].ToString())? tblEmployee.Rows[0]["EMP_NO"].ToString() : "";
                EMPCODE = txtEmployee1.Text;
            }
            else
            {
                EMPCODE = "";
            }
          
            // PERIOD takes the selected item's text from the session, replacing the dropdown value
            // assigned earlier.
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
            Lorrerex.PayrollCore.Lib.Library Library = new Lorrerex.PayrollCore.Lib.Library();
            // When the list was empty, EMPCODE falls back to whatever txtEmployee1 still holds, so
            // the termination check below can still run.
            if (EMPCODE == "")
            {
                EMPCODE = (txtEmployee1.Text);
            }
            // Uses the same first-of-month check and popup as ddlEmployee1_SelectedIndexChanged,
            // but for the employee chosen for the new period.
            DateTime postdate = Library.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01"))
            {
                if (TERMINATIONDATE < postdate && LASTPAYMENTDATE < postdate)
                {
                    ((System.Web.UI.WebControls.Label)((System.Web.UI.Control)mpePopupDeleteEmployeeTrx).FindControl(( "lblDetailConfirmMessageEmployee1")))
                        .Text = "Clear employee record [" + HttpUtility.HtmlEncode(EMPCODE) + "] " + HttpUtility.HtmlEncode(txtPaid.Text) + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                    mpePopupDeleteEmployeeTrx.Show();
                }
            }
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }
        }
    
    }
}
