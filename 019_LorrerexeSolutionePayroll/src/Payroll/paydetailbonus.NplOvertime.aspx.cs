/*
 * Edits, saves, cancels and totals the no-pay leave, overtime, shift and rest-day lines of one
 * employee's payroll detail, and reloads the page when the employee, period or trial mode changes.
 * Each category lives as a DataTable in session (tblNPL, tblOT, tblShift, tblRD), and the handlers
 * read, change and write back those tables. Edit handlers mark a row's ROWSTATE and LASTOP as
 * "EDIT" and open a popup; save handlers recompute FREQUENCY and AMT_EE from the posted textboxes
 * and set ROWSTATE back to "NORMAL". When the three-argument GetHideWageChars check is true, the
 * grid is bound to a copy with RATE and AMT_EE replaced, while the session table keeps the
 * computed figures.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.Solution.Web;
using Lorrerex.Engine.Leave;
using Newtonsoft.Json;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Handles the "Edit" command on the rest-day grid: the command argument is the row index
        /// into the session table, and the row is marked as being edited before the grid is rebound
        /// and the rest-day popup opens.
        /// </summary>
        protected void gridviewrestday_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                int index = Convert.ToInt32(e.CommandArgument);
                DataTable _dt = (DataTable)Session["tblRD"];
                if (_dt != null && _dt.Rows.Count > 0)
                {
                    _dt.Rows[index]["ROWSTATE"] = "EDIT";
                    _dt.Rows[index]["LASTOP"] = "EDIT";
                }
                // The session table is bound directly here, so the rest-day grid gets no RATE or
                // AMT_EE replacement, unlike the RowEditing handlers.
                Session["tblRD"] = _dt;
                gridviewrestday.EditIndex = index;
                gridviewrestday.DataSource = _dt;
                gridviewrestday.DataBind();
                gridviewrestday.SelectedIndex = gridviewrestday.EditIndex;
                lblMessages.Text = "";
                mpRestday.Show();
            }
        }

        /// <summary>
        /// Puts one shift row into edit mode inside the shift popup. The session table gets the
        /// edit marks and the grid gets a copy, so any replacement of wage columns never reaches
        /// the stored figures.
        /// </summary>
        protected void gridviewshift_RowEditing(object sender, GridViewEditEventArgs e)
        {
            mpShift.Show();
            DataTable _dtMaster = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new PayrollRunAdapter();

            DataTable _dt = (DataTable) Session["tblShift"];
            // The flags set here are read outside this file. The save and cancel handlers here
            // reset ROWSTATE on the table but leave these flags alone.
            Session["bRowEditing"] = true;       
            _SFInEditMode = true;
            if (_dt != null && _dt.Rows.Count > 0)
            {
                _dt.Rows[e.NewEditIndex]["ROWSTATE"] = "EDIT";
                _dt.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            // The copy is taken after the rows are marked, so the bound rows carry the "EDIT"
            // state too.
            DataTable _dtClone = _dt.Copy();
            // With the three-argument check true, each RATE and AMT_EE value in the copy is passed
            // through the four-argument overload and the result is stored back. AcceptChanges then
            // commits those edits in the copy only.
            if (RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE))
            {
                for (int i = 0; i < _dtClone.Rows.Count; i++)
                {
                    _dtClone.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE,
                    _dtClone.Rows[i]["RATE"].ToString());
                    _dtClone.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE,
                    _dtClone.Rows[i]["AMT_EE"].ToString());
                }
                _dtClone.AcceptChanges();
            }

            // The session keeps the table with real rates and amounts. Only the copy with replaced
            // values is bound to the grid.
            Session["tblShift"] = _dt;
            gridviewshift.EditIndex = e.NewEditIndex;
            gridviewshift.SelectedIndex = gridviewshift.EditIndex;
            gridviewshift.DataSource = _dtClone;
            gridviewshift.DataBind();
            lblMessages.Text = "";
            RunObj = null;
        }

        /// <summary>
        /// Row highlighting and the shift button's postback are wired only while no shift row is in
        /// edit mode (EditIndex below zero).
        /// </summary>
        protected void gridviewshift_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow &&  gridviewshift.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                // "Edit$0" is GridView's postback argument format for the Edit command, so the
                // button edits the first shift row, whichever row was hovered.
                btnShift.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(gridviewshift, "Edit$0");
            }
        }

        /// <summary>
        /// Same flow as the rest-day command: the index comes from the command argument, and the
        /// grid is rebound from the session table itself before the shift popup opens.
        /// </summary>
        protected void gridviewshift_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                DataTable _dt = (DataTable) Session["tblShift"];
                int index = Convert.ToInt32(e.CommandArgument);
                if (_dt != null && _dt.Rows.Count > 0)
                {
                    _dt.Rows[index]["ROWSTATE"] = "EDIT";
                    _dt.Rows[index]["LASTOP"] = "EDIT";
                }
                Session["tblShift"] = _dt;
                gridviewshift.EditIndex = index;
                gridviewshift.DataSource = _dt;
                gridviewshift.DataBind();
                gridviewshift.SelectedIndex = gridviewshift.EditIndex;
                lblMessages.Text = "";
                mpShift.Show();
            }

        }

        /// <summary>
        /// Adds up AMT_EE over every row of the session no-pay leave table. It returns 0 when the
        /// table is absent or empty. For Indonesia the sum is rounded to a whole number, halves
        /// away from zero, e.g. -1250.5 gives -1251.
        /// </summary>
        protected double GetTotalNPL()
        {
            double dTotalNPL = 0;

            if (Session["tblNPL"] != null)
            {
                DataTable _dt = (DataTable)Session["tblNPL"];
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    dTotalNPL += Convert.ToDouble(_dt.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                dTotalNPL = Math.Round(dTotalNPL, 0, MidpointRounding.AwayFromZero);
            }

            return dTotalNPL;
        }

        /// <summary>
        /// Same summing as the leave total, over tblOT. The save and cancel handlers call it after
        /// writing the table back to session, so it sees the new amounts.
        /// </summary>
        protected double GetTotalOT()
        {
            double dTotalOT = 0;

            if (Session["tblOT"] != null)
            {
                DataTable _dt = (DataTable)Session["tblOT"];
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    dTotalOT += Convert.ToDouble(_dt.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                dTotalOT = Math.Round(dTotalOT, 0, MidpointRounding.AwayFromZero);
            }

            return dTotalOT;
        }

        /// <summary>
        /// Rest-day total, summed from tblRD and rounded the same way for Indonesia.
        /// </summary>
        protected double GetTotalRD()
        {
            double dTotalRD = 0;

            if (Session["tblRD"] != null)
            {
                DataTable _dt = (DataTable)Session["tblRD"];
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    dTotalRD += Convert.ToDouble(_dt.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                dTotalRD = Math.Round(dTotalRD, 0, MidpointRounding.AwayFromZero);
            }

            return dTotalRD;
        }

        /// <summary>
        /// Shift total, summed from tblShift and rounded the same way for Indonesia.
        /// </summary>
        protected double GetTotalShift()
        {
            double dTotalSF = 0;

            if (Session["tblShift"] != null)
            {
                DataTable _dt = (DataTable) Session["tblShift"];
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    dTotalSF += Convert.ToDouble(_dt.Rows[i]["AMT_EE"]);
                }
            }

            if (_sCountry == "INDONESIA")
            {
                dTotalSF = Math.Round(dTotalSF, 0, MidpointRounding.AwayFromZero);
            }

            return dTotalSF;
        }

        /// <summary>
        /// Puts one overtime row into edit mode and sets the overtime-specific session flag as well
        /// as the shared bRowEditing flag.
        /// </summary>
        protected void gridviewovertime_RowEditing(object sender, GridViewEditEventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            DataTable _dtMaster = (DataTable)Session["dtHideWageEmployees"];

            DataTable _dt = (DataTable) Session["tblOT"];
            // This copy is made before the rows are marked, so the bound copy keeps each row's
            // earlier ROWSTATE and LASTOP. Only the session table gets "EDIT".
            DataTable _dtClone = _dt.Copy();
            Session["bRowEditing"] = true;
            Session["EDITMODE_OT"] = true;
            _OTInEditMode = true;

            if (_dt != null && _dt.Rows.Count > 0)
            {
                _dt.Rows[e.NewEditIndex]["ROWSTATE"]= "EDIT";
                _dt.Rows[e.NewEditIndex]["LASTOP"] = "EDIT";
            }

            if (RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE))
            {
                for (int i = 0; i < _dtClone.Rows.Count; i++)
                {
                    _dtClone.Rows[i]["RATE"] = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE, 
                    _dtClone.Rows[i]["RATE"].ToString());
                    _dtClone.Rows[i]["AMT_EE"] = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE, 
                    _dtClone.Rows[i]["AMT_EE"].ToString());
                }
                _dtClone.AcceptChanges();
            }

            Session["tblOT"] = _dt;
            gridviewovertime.EditIndex = e.NewEditIndex;
            gridviewovertime.DataSource = _dtClone;
            gridviewovertime.DataBind();
            gridviewovertime.SelectedIndex = gridviewovertime.EditIndex;
            lblMessages.Text = "";
            RunObj = null;
        }

        /// <summary>
        /// Handles the "Edit" command on the overtime grid, marking the row and binding the session
        /// table directly before showing the overtime popup. Unlike the other command handlers, it
        /// does not reassign Session["tblOT"]; the marks are made on the object read from session.
        /// </summary>
        protected void gridviewovertime_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Edit")
            {
                int index = Convert.ToInt32(e.CommandArgument);
                DataTable _dt = (DataTable) Session["tblOT"];
                if (_dt != null && _dt.Rows.Count > 0)
                {
                    _dt.Rows[index]["ROWSTATE"] = "EDIT";
                    _dt.Rows[index]["LASTOP"] = "EDIT";
                }
                gridviewovertime.EditIndex = index;
                gridviewovertime.DataSource = _dt;
                gridviewovertime.DataBind();
                gridviewovertime.SelectedIndex = gridviewovertime.EditIndex;
                lblMessages.Text = "";
                mpeOT.Show();
            }

        }

        /// <summary>
        /// Same hover and button wiring as the shift grid. btnOvertime posts "Edit$0" for the first
        /// overtime row.
        /// </summary>
        protected void gridviewovertime_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow && gridviewovertime.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                btnOvertime.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(gridviewovertime, "Edit$0");
            }

        }

        /// <summary>
        /// Leaves edit mode on the leave grid without keeping posted values: every row's ROWSTATE
        /// goes back to "NORMAL" (LASTOP is untouched), and the grid is rebound from the stored
        /// table.
        /// </summary>
        protected void btnCancelNPL_Click(object sender, EventArgs e)
        {
            DataTable _dt = (DataTable)Session["tblNPL"];
            DataTable _dtMaster = (DataTable)Session["dtHideWageEmployees"];
            DataTable _dtJoin = null;
            RunObj = new PayrollRunAdapter();
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                _dt.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblNPL"] = _dt;

            // When the check is true, GetHideWageTable builds the grid's table from the RATE and
            // AMT_EE column list. Otherwise a plain copy is bound.
            if (RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE))
            {
                List<string> _columns = new List<string>();
                _columns.Add("RATE");
                _columns.Add("AMT_EE");
                _dtJoin = RunObj.GetHideWageTable(_columns, _dt);
            }
            else
            {
                _dtJoin = _dt.Copy();
            }

            gridviewnpl.SelectedIndex = -1;
            gridviewnpl.EditIndex = -1;
            gridviewnpl.DataSource = _dtJoin;
            gridviewnpl.DataBind();
            lblMessages.Text = "";
            // The displayed total goes through the four-argument overload, so it can be replaced
            // like the grid cells.
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE, string.Format("{0:n2}", GetTotalNPL()));
            RunObj = null;
            return;
        }

        /// <summary>
        /// Saves the hours typed into the leave grid. Grid row i is written to session row i, so
        /// the grid must list the same rows in the same order as tblNPL. For each row the amount is
        /// minus RATE times hours, e.g. rate 40 and 2.5 hours give AMT_EE "-100.00".
        /// </summary>
        protected void btnSaveNPL_Click(object sender, EventArgs e)
        {
            GridView gridview = gridviewnpl;
            DataTable _dt = (DataTable)Session["tblNPL"];
            TextBox textbox = null;
            DataTable _dtMaster = (DataTable)Session["dtHideWageEmployees"];
            RunObj = new PayrollRunAdapter();
            Library _l = new Library();

            for (int currentIdx = 0; currentIdx < gridview.Rows.Count; currentIdx++)
            {
                try
                {
                    textbox = (TextBox)gridview.Rows[currentIdx].FindControl("txtFREQUENCY");

                    // OLDVALUE takes the stored FREQUENCY before it is overwritten. This runs
                    // before anything that can throw, so a failing row still gets OLDVALUE
                    // updated.
                    _dt.Rows[currentIdx]["OLDVALUE"] = _dt.Rows[currentIdx]["FREQUENCY"].ToString();
                    // As with overtime, the check is on the posted textbox, which the hours come
                    // from.
                    double dTrn = (_l.isNumeric(textbox.Text,
                    System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(textbox.Text) : 0;
                    // A RATE that is not numeric counts as 0, which makes that row's amount 0.
                    double dRate = (_l.isNumeric(_dt.Rows[currentIdx]["RATE"].ToString(),
                    System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(_dt.Rows[currentIdx]["RATE"].ToString()) : 0;

                    // A blank or non-numeric textbox throws here even though the hours default to
                    // 0 above. The catch then skips the rest of the row, leaving its FREQUENCY,
                    // AMT_EE and "EDIT" state as they were.
                    _dt.Rows[currentIdx]["FREQUENCY"] = string.Format("{0:F2}",
                        Convert.ToDouble(textbox.Text.Trim()));

                    // Indonesia rounds to a whole number before formatting, e.g. rate 10333.3
                    // times 1.5 hours is 15499.95, so -15499.95 becomes -15500 and is stored as
                    // "-15,500.00" under a culture that uses comma grouping.
                    if (_sCountry == "INDONESIA")
                    {
                        _dt.Rows[currentIdx]["AMT_EE"] = string.Format("{0:n2}",
                            (Math.Round(-1 * dRate * dTrn, 0, MidpointRounding.AwayFromZero)));
                    }
                    else
                    {
                        _dt.Rows[currentIdx]["AMT_EE"] = string.Format("{0:F2}",
                        (-1 * dRate * dTrn));
                    }

                    _dt.Rows[currentIdx]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception ex)
                {
                    // Exceptions are dropped per row, so one bad row does not stop the others from
                    // saving.
                    ex.Message.ToString();
                }
            }

            // The table is written back before the total is computed, because GetTotalNPL reads
            // Session["tblNPL"].
            Session["tblNPL"] = _dt;
            DataTable _dtClone = _dt.Copy();

            if (RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE))
            {
                List<string> _columns = new List<string>();
                _columns.Add("RATE");
                _columns.Add("AMT_EE");
                _dtClone = RunObj.GetHideWageTable(_columns, _dt);
            }

            // EditIndex -1 closes edit mode on the rebind.
            gridviewnpl.EditIndex = -1;
            gridviewnpl.DataSource = _dtClone;
            gridviewnpl.DataBind();
            gridviewnpl.SelectedIndex = -1;
            txtTotalNPLABS.Text = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE, string.Format("{0:n2}", GetTotalNPL()));
            
            lblMessages.Text = "";
            RunObj = null;
            return;
        }

        /// <summary>
        /// Overtime counterpart of the leave cancel: ROWSTATE is reset on all rows, the stored
        /// table is rebound, with RATE and AMT_EE replaced when the check is true, and the total is
        /// redisplayed.
        /// </summary>
        protected void btnCancelOT_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            DataTable _dt = (DataTable)Session["tblOT"];
            DataTable _dtMaster = (DataTable)Session["dtHideWageEmployees"];
            DataTable _dtJoin = null;
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                _dt.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblOT"] = _dt;

            if (RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE))
            {
                List<string> _columns = new List<string>();
                _columns.Add("RATE");
                _columns.Add("AMT_EE");
                _dtJoin = RunObj.GetHideWageTable(_columns, _dt);
            }
            else
            {
                _dtJoin = _dt.Copy();
            }

            gridviewovertime.SelectedIndex = -1;
            gridviewovertime.EditIndex = -1;
            gridviewovertime.DataSource = _dtJoin;
            gridviewovertime.DataBind();
            lblMessages.Text = "";
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE, string.Format("{0:n2}", GetTotalOT()));
            RunObj = null;
            return;
        }

        /// <summary>
        /// Saves the overtime hours. Grid rows must match tblOT rows by index, as in the leave
        /// save. The amount is the rate times the hours, positive here. With the TORMENEX setting
        /// at "1", the OT1.5, OT2.0 and OT3.0 rates come from the OT1.0 rate instead of their own
        /// RATE column.
        /// </summary>
        protected void btnSaveOT_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();

            GridView gridview = gridviewovertime;
            DataTable _dt = (DataTable)Session["tblOT"];
            TextBox textbox = null;
            DataTable _dtMaster = (DataTable)Session["dtHideWageEmployees"];
            Library _l = new Library();
            // The TORMENEX custom setting is read once per save. The multiplied overtime rates apply
            // only when its trimmed value is exactly "1".
            string _sTORMENEX = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).
                Payroll_Custom_TORMENEX) ? ((EPayrollToken)Session["EPayrollToken"]).Payroll_Custom_TORMENEX.Trim() : "";
            // Holds the rate of the latest OT1.0 row seen so far in this loop, so table order
            // matters. A multiplied row that comes before any OT1.0 row gets rate 0, and so amount
            // 0.
            double _dOT1_0 = 0;

            for (int currentIdx = 0; currentIdx < gridview.Rows.Count; currentIdx++)
            {
                try
                {
                    textbox = (TextBox)gridview.Rows[currentIdx].FindControl("txtFREQUENCY");

                    _dt.Rows[currentIdx]["OLDVALUE"] = _dt.Rows[currentIdx]["FREQUENCY"].ToString();
                    // The numeric check is on the posted textbox text, which is the value used.
                    double dTrn = (_l.isNumeric(textbox.Text,
                    System.Globalization.NumberStyles.Float)) ? Convert.ToDouble(textbox.Text) : 0;
                    double dRate;
                    // These branches are reached only when the row's own RATE is numeric.
                    // Otherwise the rate is 0 whatever the pay code. Matching is an ordinal prefix
                    // test, so a code like "OT1.5X" also counts as OT1.5.
                    if(_l.isNumeric(_dt.Rows[currentIdx]["RATE"].ToString(),
                            System.Globalization.NumberStyles.Float))
                    {
                        // Special calculation for OT rates
                        if(_dt.Rows[currentIdx]["PAYCODE"] != null && _dt.Rows[currentIdx]["PAYCODE"].ToString().StartsWith("OT1.0", StringComparison.Ordinal))
                        {
                            // The OT1.0 row uses its own rate and also stores it as the base for
                            // later rows.
                            _dOT1_0 = Convert.ToDouble(_dt.Rows[currentIdx]["RATE"].ToString()); 
                            dRate = Convert.ToDouble(_dt.Rows[currentIdx]["RATE"].ToString()); 
                        }
                        else if(_dt.Rows[currentIdx]["PAYCODE"] != null && _dt.Rows[currentIdx]["PAYCODE"].ToString().StartsWith("OT1.5", StringComparison.Ordinal) && _sTORMENEX == "1")
                        {
                            // Example: with an OT1.0 rate of 20 earlier in the table, an OT1.5 row
                            // uses 30, and 3 hours give AMT_EE "90.00".
                            dRate = _dOT1_0 * 1.5; 
                        }
                        else if(_dt.Rows[currentIdx]["PAYCODE"] != null && _dt.Rows[currentIdx]["PAYCODE"].ToString().StartsWith("OT2.0", StringComparison.Ordinal) && _sTORMENEX == "1")
                        {
                            dRate = _dOT1_0 * 2; 
                        }
                        else if(_dt.Rows[currentIdx]["PAYCODE"] != null && _dt.Rows[currentIdx]["PAYCODE"].ToString().StartsWith("OT3.0", StringComparison.Ordinal) && _sTORMENEX == "1")
                        {
                            dRate = _dOT1_0 * 3;
                        }
                        else
                        {
                            //Regular OT Rate
                            dRate = Convert.ToDouble(_dt.Rows[currentIdx]["RATE"].ToString());
                        }
                    }
                    else
                    {
                        dRate = 0;
                    }
                    // As in the leave save, a blank or non-numeric entry throws here and the row
                    // keeps its previous values apart from OLDVALUE.
                    _dt.Rows[currentIdx]["FREQUENCY"] = string.Format("{0:F2}",
                        Convert.ToDouble(textbox.Text.Trim()));

                    // Indonesia rounds the product to a whole number, halves away from zero, e.g.
                    // 25.5 × 3 = 76.5 becomes 77 and is stored as "77.00".
                    if (_sCountry == "INDONESIA")
                    {
                        _dt.Rows[currentIdx]["AMT_EE"] = string.Format("{0:n2}",
                            (Math.Round((dRate * dTrn), 0, MidpointRounding.AwayFromZero)));
                    }
                    else
                    {
                        _dt.Rows[currentIdx]["AMT_EE"] = string.Format("{0:F2}",
                        (dRate * dTrn));
                    }

                    _dt.Rows[currentIdx]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }

            // Written back before GetTotalOT runs, since the total is summed from
            // Session["tblOT"].
            Session["tblOT"] = _dt;
            DataTable _dtClone = _dt.Copy();

            if (RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE))
            {
                List<string> _columns = new List<string>();
                _columns.Add("RATE");
                _columns.Add("AMT_EE");
                _dtClone = RunObj.GetHideWageTable(_columns, _dt);
            }

            gridviewovertime.EditIndex = -1;
            gridviewovertime.DataSource = _dtClone;
            gridviewovertime.DataBind();
            gridviewovertime.SelectedIndex = -1;
            txtTotalOT1.Text = RunObj.GetHideWageChars(HIDEWAGE, _dtMaster, EMPCODE, string.Format("{0:n2}", GetTotalOT()));
            
            lblMessages.Text = "";
            RunObj = null;
            return;
        }

        /// <summary>
        /// Reloads the page for the employee code typed in txtEmployee1, keeping the current
        /// period. The employee and period go into session first, and the code that follows reads
        /// them back from there.
        /// </summary>
        protected void ddlEmployee1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            // Any exception from the name lookup is ignored, so txtName keeps whatever value it
            // had.
            try
            {
                txtName.Value = GetEmployeeName(txtEmployee1.Text.Trim());
            }
            catch
            {
            }

            Session["currentIDX"] = GetEmployeeSelectedIndex(txtEmployee1.Text.Trim());

            EMPCODE = ((string)Session["EMPCODE"]).Trim();

            if(txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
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
            // The cached category tables are cleared before InitializeGrid and Refresh run for the
            // new employee.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;
            // InitializeGrid through CheckLockPeriod run between NewConnection and EndConnection,
            // so they share that one connection.
            NewConnection(false);
            InitializeGrid();
            Refresh();
            Session["bRowEditing"] = false;
            RefreshDisplay();
            CheckNavButtons();            
            CheckLockPeriod(true);
            EndConnection();
            if(EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
            }
            
            // Display message to confirm delete employee trx
            // Employee and period must not be empty
            Library _l = new Library();
            // If EMPCODE ended up empty, it falls back to the textbox so the prompt check below
            // can still use a code.
            if (EMPCODE == "")
            {
                EMPCODE = !string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            }
            // PERIOD must be at least six characters: the first four are the year and the next two
            // the month, giving the first day of that month. A shorter value throws here.
            DateTime _periodDay = _l.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            // The clear-record prompt shows only when both dates differ from the 1900-01-01 value
            // that means "not set" and both fall before the first day of the period.
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") &&
                LASTPAYMENTDATE != DateTime.Parse("1900-01-01") && TERMINATIONDATE < _periodDay && LASTPAYMENTDATE < _periodDay)
            {
                ((Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1")).Text =
                    "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }
        }

        /// <summary>
        /// Reloads the employee list and grids for the chosen trial mode. TRIALMODE is the first
        /// character of the selected value, so an empty value would throw.
        /// </summary>
        protected void ddlTrialMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["EMPCODE"] = !string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            Session["PERIOD"] = ddlPeriod1.SelectedItem.Text;
            Session["TRIALMODE"] = ddlTrialMode.SelectedValue[0];

            TRIALMODE = (char)ddlTrialMode.SelectedValue[0];
            PERIOD = ddlPeriod1.Text;
            NewConnection(false);
            // RunObj is reused if present and is pointed at the page's open connection and
            // transaction, both on itself and on its DB object, before FillEmployees runs.
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            RunObj.CONNECTIONS = CONNECTIONS;
            ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans = TRANSACTIONS; 
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;

            FillEmployees();

            // PERIOD is set again from Session["PERIOD"], which holds the selected item's text
            // rather than the selected value read above.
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
        }

        /// <summary>
        /// Reloads the page for a new period. It keeps the typed employee when that code appears in
        /// the period's employee list and otherwise falls back to the first listed employee.
        /// </summary>
        protected void ddlPeriod1_SelectedIndexChanged(object sender, EventArgs e)
        { 
            Session["EMPCODE"] = !string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            Session["PERIOD"] = ddlPeriod1.SelectedItem.Text;
            PERIOD = ddlPeriod1.Text;
            EMPCODE = !string.IsNullOrEmpty(txtEmployee1.Text) ? txtEmployee1.Text.Trim() : "";
            NewConnection(false);
            RunObj = (RunObj == null) ? new PayrollRunAdapter() : RunObj;
            ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbConn = CONNECTIONS;
            ((Lorrerex.DbUtil.DbConnect)RunObj.DB).dbTrans = TRANSACTIONS; 
            RunObj.CONNECTIONS = CONNECTIONS;
            RunObj.TRANSACTIONS = TRANSACTIONS;
            RunObj.DB.TRANSACTIONS = TRANSACTIONS;
            FillEmployees();
            // An empty code or "-1" is replaced by the first EMP_NO in tblEmployee, when that
            // table has rows.
            if (EMPCODE == "-1" || EMPCODE == "")
            {
                if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
                {
                    EMPCODE = ((DataTable) Session["tblEmployee"]).Rows[0]["EMP_NO"] != null && !string.IsNullOrEmpty(((DataTable) Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString()) ? 
                        ((DataTable) Session["tblEmployee"]).Rows[0]["EMP_NO"].ToString() : "";
                }
            }
            // An empty table stands in when there is no employee list, so the search loop below
            // does nothing and EMPCODE ends up "".
            DataTable _dt = new DataTable();
            if (Session["tblEmployee"] != null && ((DataTable)Session["tblEmployee"]).Rows.Count > 0)
            {
                _dt = (DataTable)Session["tblEmployee"];
            }
            bool _bFlag = false;
            int _idx = 0;
            // Finds the first row whose trimmed EMP_NO equals the trimmed code. Example: typing
            // "E7" when the list holds only "E1" and "E2" leaves the flag false, so the branch
            // below picks "E1".
            for (int j = 0; j < _dt.Rows.Count; j++)
            {
                if (_dt.Rows[j]["EMP_NO"] != null && !string.IsNullOrEmpty(_dt.Rows[j]["EMP_NO"].ToString()) && 
                    _dt.Rows[j]["EMP_NO"].ToString().Trim() == EMPCODE.Trim())
                {
                    _bFlag = true;
                    _idx = j; 
                    break;
                }
            }
            if (_dt.Rows.Count > 0 & _bFlag)
            {
                txtEmployee1.Text = _dt.Rows[_idx]["EMP_NO"] != null && !string.IsNullOrEmpty(_dt.Rows[_idx]["EMP_NO"].ToString()) ?                    
                    _dt.Rows[_idx]["EMP_NO"].ToString() : "";
                EMPCODE = txtEmployee1.Text;
            }
            else if (_dt.Rows.Count > 0)
            {
                txtEmployee1.Text = _dt.Rows[0]["EMP_NO"] != null && !string.IsNullOrEmpty(_dt.Rows[0]["EMP_NO"].ToString()) ?                    
                    _dt.Rows[0]["EMP_NO"].ToString() : "";
                EMPCODE = txtEmployee1.Text;
            }
            else 
            {
                EMPCODE = "";
            }            
            // PERIOD now takes the selected item's text from session, replacing the value set near
            // the start, before the grids and the prompt use it.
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
                btnProrate.Visible = false;
            }

            // Display message to confirm delete employee trx
            // Employee and period must not be empty
            Library _l = new Library();
            // With no listed employees EMPCODE is "", so the textbox value is used for the prompt
            // instead.
            if (EMPCODE == "")
            {
                EMPCODE = txtEmployee1.Text;
            }
            // Same YYYYMM reading and prompt rule as in the employee change: both termination and
            // last payment dates must be set and fall before the period's first day.
            DateTime _periodDay = _l.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") &&
                LASTPAYMENTDATE != DateTime.Parse("1900-01-01") && TERMINATIONDATE < _periodDay && LASTPAYMENTDATE < _periodDay)
            {
                ((Label)mpePopupDeleteEmployeeTrx.FindControl("lblDetailConfirmMessageEmployee1")).Text =
                    "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff " + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }
        }
    }
}
