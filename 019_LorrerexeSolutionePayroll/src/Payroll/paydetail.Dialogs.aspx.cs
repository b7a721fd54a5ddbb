/*
 * Handles the pop-up dialogs and side actions of the pay detail page: code look-ups, rest-day and
 * shift frequency editors, allowance numbering, expired-employee checks, currency-dependent
 * layout, income tax text export, voluntary CPF adjustment and remarks. The dialogs share their
 * working data through Session. RefreshRestday and RefreshShift load rows into Session["tblRD"]
 * and Session["tblShift"]. The OK and Cancel handlers later read those tables back, rewrite them,
 * and rebind a grid that may show a masked copy when wages are hidden for the employee. Page_Init
 * and master_Page_PreLoad together keep an anti-XSRF token in a cookie and in ViewState.
 */
using System;
using System.Data;
using System.Configuration;

using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution;
using System.Globalization;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;
using System.Text;
using Lorrerex.eSolution.Adapter;

using Lorrerex.WebUtil;
using System.Net.Mail;
using System.Security.Cryptography;
using Lorrerex.Web.Misc;
using Lorrerex.Solution.Web.Utility;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.AuditService;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Bank;
using Lorrerex.eSolution.ePayroll.SingaporePayEngineService;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        private Dictionary<string, object> dStorage = new Dictionary<string, object>();
        private StringBuilder dTimedResults = new StringBuilder();
        readonly string[] sIgnoreURL = { "EMPLOYEESEARCH", "UCDEFAULTSELECTION" };




        protected void btnHelpAllInfo_Click(object sender, EventArgs e)
        {
            // The report and the current period are put in Session before the redirect, because
            // Response.Redirect leaves this page and nothing else carries them to the viewer page.
            Session["PAYSUMMARYRPT"] = CreateReport();
            Session["strPeriod"] = PERIOD;
            Response.Redirect("psummaryviewer.aspx");
        }


        protected void btnBank1_Click(object sender, EventArgs e)
        {
            Response.Redirect("banktrx.aspx");
        }



        protected void btnCloseCode1_Click(object sender, EventArgs e)
        {
            // The popup is shown before the data check, so it opens even when Session["dtCodes"]
            // is empty and the grid is left as it was.
            MPE.Show();
            if (Session["dtCodes"] != null)
            {
                dtCodes = (DataTable)Session["dtCodes"];
                DataTable dtCode = dtCodes.Clone();
                // Select() with no filter returns every row, so this handler rebinds the full code
                // list. Typing a search term has no effect here.
                DataRow[] drows = dtCodes.Select();
                 
                foreach (DataRow row in drows)
                {

                    dtCode.ImportRow(row);
                }

                gvAllowanceCodes.DataSource = dtCode;
                gvAllowanceCodes.DataBind();

                // Only a count above 1 gets the plural. Both 0 and 1 fall to the else branch, so
                // an empty list reads "0 record found!".
                if (dtCode.Rows.Count > 1)
                {
                    lblSummaryCodeText.Text = dtCode.Rows.Count.ToString() + " records found!";


                }
                else
                {
                    lblSummaryCodeText.Text = dtCode.Rows.Count.ToString() + " record found!";

                }

            }
        }

        protected void btnForeignCodeSelect_Click(object sender, EventArgs e)
        {
            mpeForeign.Show();
            if (Session["tblcurrency"] != null)
            {
                dtCodes = (DataTable)Session["tblcurrency"];
                DataTable dtCode = dtCodes.Clone();
                DataRow[] drows = null;
                // Single quotes are doubled because the text is placed inside a quoted
                // DataTable.Select expression. For example, O'Neil becomes O''Neil, which keeps
                // the string literal closed correctly.
                string sFilter = txtForeignCodeSelect.Text.Trim().Replace("'", "''");
                // The dropdown text picks both the column to match and the sort order. Any text
                // other than "CODE" searches and sorts by CODEDESC.
                if (ddlForeignCodeSelect.SelectedItem.Text == "CODE")
                {
                    drows = dtCodes.Select("CODE LIKE '%" + sFilter + "%'", "CODE");
                }
                else
                {
                    drows = dtCodes.Select("CODEDESC LIKE '%" + sFilter + "%'", "CODEDESC");
                }

                foreach (DataRow row in drows)
                {

                    dtCode.ImportRow(row);
                }

                gvForeignCodes.DataSource = dtCode;
                gvForeignCodes.DataBind();

                if (dtCode.Rows.Count > 1)
                {
                    lblSummaryForeignText.Text = dtCode.Rows.Count.ToString() + " records found!";


                }
                else
                {
                    lblSummaryForeignText.Text = dtCode.Rows.Count.ToString() + " record found!";

                }

            }
        }


        protected void btnRestdayOK_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView gv = gridviewrestday;
            DataTable dtRD = (DataTable)Session["tblRD"];
            TextBox txtvalue = null;
            DataTable dtEmployee = (DataTable)Session["dtHideWageEmployees"];
            Library lib = new Library();
            // Grid row i is matched to table row i by position. This relies on the grid having
            // been bound from Session["tblRD"] in the same order.
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                try
                {
                    txtvalue = (TextBox)gv.Rows[i].FindControl("txtFREQUENCY");
                    // The value before this edit is kept in OLDVALUE, and FREQUENCY is then
                    // overwritten with the typed text.
                    dtRD.Rows[i]["OLDVALUE"] = dtRD.Rows[i]["FREQUENCY"].ToString();
                    double dFrequency;
                    // The numeric test is made on the stored FREQUENCY, but the value used for the
                    // amount is parsed from the textbox. If the stored value is not numeric, the
                    // amount is computed with a frequency of 0.
                    if (lib.isNumeric(dtRD.Rows[i]["FREQUENCY"].ToString(), NumberStyles.Float))
                    {
                        dFrequency = Convert.ToDouble(txtvalue.Text);
                    }
                    else
                    {
                        dFrequency = 0;
                    }
                    double dRate;
                    if (lib.isNumeric(dtRD.Rows[i]["RATE"].ToString(), NumberStyles.Float))
                    {
                        dRate = Convert.ToDouble(dtRD.Rows[i]["RATE"].ToString());
                    }
                    else
                    {
                        dRate = 0;
                    }

                    // This parse has no numeric guard. A non-numeric entry throws, and the catch
                    // below skips the rest of this row only, so AMT_EE and ROWSTATE keep their
                    // earlier values while OLDVALUE has already changed.
                    dtRD.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txtvalue.Text.Trim()));
                    // For INDONESIA the amount is rounded to a whole number, with halves going
                    // away from zero. For example, rate 12.5 × frequency 3 = 37.5 is stored as
                    // "38.00". Other countries keep two decimals, giving "37.50". The "n2" format
                    // also adds group separators, for example "1,250.00", which "F2" does not.
                    if (_sCountry == "INDONESIA")
                    {
                        dtRD.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round((dRate * dFrequency), 0, MidpointRounding.AwayFromZero));

                    }
                    else
                    {
                        dtRD.Rows[i]["AMT_EE"] = string.Format("{0:F2}", (dRate * dFrequency));

                    }
                    dtRD.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }

            // Session keeps the real figures. Only dtSource, a separate table, is masked for
            // display.
            Session["tblRD"] = dtRD;
            DataTable dtSource = dtRD.Copy();
            // When wages are hidden for this employee, RATE and AMT_EE are handed to
            // GetHideWageTable as the ignore list, and the grid is bound to the table it returns.
            if (RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE))
            {
                List<string> ignoreList = new List<string>();
                ignoreList.Add("RATE");
                ignoreList.Add("AMT_EE");
                dtSource = RunObj.GetHideWageTable(ignoreList, dtRD);
            }
            // EditIndex and SelectedIndex are reset to -1 so the grid comes back in plain display
            // mode with no row selected.
            gridviewrestday.EditIndex = -1;

            gridviewrestday.DataSource = dtSource;
            gridviewrestday.DataBind();
            gridviewrestday.SelectedIndex = -1;

            // The total is formatted first and then passed through GetHideWageChars, so the same
            // hide-wage rule covers both the grid and the total. Both total boxes are kept equal.
            txtRestdayTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE, string.Format("{0:n2}", GetTotalRD()));

            txtTotalRestday1.Text = txtRestdayTotal.Text;

            RunObj = null;

        }

        /// <summary>
        /// Discards the dialog without reading the textboxes. Every row goes back to ROWSTATE
        /// "NORMAL", and the grid and totals are rebuilt from what is already in Session["tblRD"].
        /// </summary>
        protected void btnRestdayCancel_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            DataTable dtRD = (DataTable)Session["tblRD"];
            DataTable dtEmployee = (DataTable)Session["dtHideWageEmployees"];
            for (int i = 0; i < dtRD.Rows.Count; i++)
            {
                dtRD.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblRD"] = dtRD;

            DataTable dtSource = null;
            if (RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE))
            {
                List<string> ignoreList = new List<string>();
                ignoreList.Add("RATE");
                ignoreList.Add("AMT_EE");
                dtSource = RunObj.GetHideWageTable(ignoreList, dtRD);
            }
            else
            {
                dtSource = dtRD.Copy();
            }
            mpRestday.Hide();
            gridviewrestday.SelectedIndex = -1;
            gridviewrestday.EditIndex = -1;

            gridviewrestday.DataSource = dtSource;
            gridviewrestday.DataBind();
            txtTotalRestday1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE, string.Format("{0:n2}", GetTotalRD()));
            txtRestdayTotal.Text = txtTotalRestday1.Text;
            RunObj = null;
        }

        /// <summary>
        /// Rebuilds the rest-day table from the stored transactions for the current PERIOD, CYCLE,
        /// EMPCODE and TRIALMODE. It publishes the result as Session["tblRD"] for the OK and Cancel
        /// handlers. It opens a connection with NewConnection and closes it with EndConnection.
        /// </summary>
        protected void RefreshRestday()
        {
            NewConnection(false);
            InitializeGrid();
            _P_DTRXRD dtrx = new _P_DTRXRD(CONNECTIONS, TRANSACTIONS);
            // If LoadByKey finds nothing, the loop is skipped and an empty table is bound and
            // stored.
            if (dtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                // Rewind puts the cursor on the first record. Each pass reads the current record
                // and then calls MoveNext, so the loop runs RowCount times.
                dtrx.Rewind();
                for (int i = 0; i < dtrx.RowCount; i++)
                {
                    payrow = restdaytable.NewRow();

                    payrow["ID"] = dtrx.ID.ToString().Trim();
                    payrow["PAYCODE"] = dtrx.PAYCODE.Trim();
                    payrow["RATE"] = string.Format("{0:n2}", dtrx.RATE);
                    payrow["FREQUENCY"] = string.Format("{0:n2}", dtrx.FREQUENCY);
                    // The amount is recomputed here as frequency × rate, not read from storage.
                    // For example, 2 × 150 is shown as "300.00".
                    payrow["AMT_EE"] = string.Format("{0:n2}", (dtrx.FREQUENCY * dtrx.RATE));

                    payrow["ROWSTATE"] = "NORMAL";

                    restdaytable.Rows.Add(payrow);

                    dtrx.MoveNext();
                }
            }
            dtrx = null;
            gridviewrestday.DataSource = restdaytable;
            gridviewrestday.DataBind();
            Session["tblRD"] = restdaytable;
            EndConnection();
        }


        /// <summary>
        /// Same flow as btnRestdayOK_Click, applied to the shift grid and Session["tblShift"]. One
        /// difference: the hide-wage step masks the dtSource copy rather than passing the session
        /// table itself.
        /// </summary>
        protected void btnShiftOK_Click(object sender, EventArgs e)
        {
            RunObj = new PayrollRunAdapter();
            GridView gv = gridviewshift;
            DataTable dtShift = (DataTable)Session["tblShift"];
            TextBox txtvalue = null;
            DataTable dtEmployee = (DataTable)Session["dtHideWageEmployees"];
            Library lib = new Library();
            for (int i = 0; i < gv.Rows.Count; i++)
            {
                try
                {
                    txtvalue = (TextBox)gv.Rows[i].FindControl("txtFREQUENCY");
                    dtShift.Rows[i]["OLDVALUE"] = dtShift.Rows[i]["FREQUENCY"].ToString();
                    double dFrequency;
                    if (lib.isNumeric(dtShift.Rows[i]["FREQUENCY"].ToString(), NumberStyles.Float))
                    {
                        dFrequency = Convert.ToDouble(txtvalue.Text);
                    }
                    else
                    {
                        dFrequency = 0;
                    }
                    double dRate;
                    if (lib.isNumeric(dtShift.Rows[i]["RATE"].ToString(), NumberStyles.Float))
                    {
                        dRate = Convert.ToDouble(dtShift.Rows[i]["RATE"].ToString());
                    }
                    else
                    {
                        dRate = 0;
                    }

                    dtShift.Rows[i]["FREQUENCY"] = string.Format("{0:F2}", Convert.ToDouble(txtvalue.Text.Trim()));
                    if (_sCountry == "INDONESIA")
                    {
                        dtShift.Rows[i]["AMT_EE"] = string.Format("{0:n2}", Math.Round((dRate * dFrequency), 0, MidpointRounding.AwayFromZero));

                    }
                    else
                    {
                        dtShift.Rows[i]["AMT_EE"] = string.Format("{0:F2}", (dRate * dFrequency));

                    }
                    dtShift.Rows[i]["ROWSTATE"] = "NORMAL";
                }
                catch (Exception ex)
                {
                    ex.Message.ToString();
                }
            }

            Session["tblShift"] = dtShift;
            DataTable dtSource = dtShift.Copy();
            if (RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE))
            {
                List<string> ignoreList = new List<string>();
                ignoreList.Add("RATE");
                ignoreList.Add("AMT_EE");
                dtSource = RunObj.GetHideWageTable(ignoreList, dtSource);
            }
            gridviewshift.EditIndex = -1;

            gridviewshift.DataSource = dtSource;
            gridviewshift.DataBind();
            gridviewshift.SelectedIndex = -1;

            txtShiftTotal.Text = RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE, string.Format("{0:n2}", GetTotalShift()));

            txtTotalShift1.Text = txtShiftTotal.Text;

            RunObj = null;

        }

        /// <summary>
        /// The dialog is hidden first, then the shift rows are reset to ROWSTATE "NORMAL" and the
        /// grid and both totals are redrawn from Session["tblShift"].
        /// </summary>
        protected void btnShiftCancel_Click(object sender, EventArgs e)
        {
            mpShift.Hide();

            RunObj = new PayrollRunAdapter();
            DataTable dtShift = (DataTable)Session["tblShift"];
            DataTable dtEmployee = (DataTable)Session["dtHideWageEmployees"];
            for (int i = 0; i < dtShift.Rows.Count; i++)
            {
                dtShift.Rows[i]["ROWSTATE"] = "NORMAL";
            }
            Session["tblShift"] = dtShift;
            DataTable dtSource = null;
            if (RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE))
            {
                List<string> ignoreList = new List<string>();
                ignoreList.Add("RATE");
                ignoreList.Add("AMT_EE");
                dtSource = RunObj.GetHideWageTable(ignoreList, dtShift);
            }
            else
            {
                dtSource = dtShift.Copy();
            }
            gridviewshift.SelectedIndex = -1;
            gridviewshift.EditIndex = -1;

            gridviewshift.DataSource = dtSource;
            gridviewshift.DataBind();
            txtTotalShift1.Text = RunObj.GetHideWageChars(HIDEWAGE, dtEmployee, EMPCODE, string.Format("{0:n2}", GetTotalShift()));

            txtShiftTotal.Text = txtTotalShift1.Text;
            RunObj = null;
        }


        /// <summary>
        /// Loads the shift transactions for the current PERIOD, CYCLE, EMPCODE and TRIALMODE into
        /// shifttable, binds the grid, and stores the table as Session["tblShift"], in the same way
        /// as RefreshRestday.
        /// </summary>
        protected void RefreshShift()
        {
            NewConnection(false);
            InitializeGrid();
            _P_DTRXSF dtrx = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            if (dtrx.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIALMODE))
            {
                dtrx.Rewind();
                for (int i = 0; i < dtrx.RowCount; i++)
                {
                    payrow = shifttable.NewRow();

                    payrow["ID"] = dtrx.ID.ToString().Trim();
                    payrow["PAYCODE"] = dtrx.PAYCODE.Trim();
                    payrow["RATE"] = string.Format("{0:n2}", dtrx.RATE);
                    payrow["FREQUENCY"] = string.Format("{0:n2}", dtrx.FREQUENCY);
                    payrow["AMT_EE"] = string.Format("{0:n2}", (dtrx.FREQUENCY * dtrx.RATE));

                    payrow["ROWSTATE"] = "NORMAL";

                    shifttable.Rows.Add(payrow);

                    dtrx.MoveNext();
                }
            }
            dtrx = null;
            gridviewshift.DataSource = shifttable;
            gridviewshift.DataBind();
            Session["tblShift"] = shifttable;
            EndConnection();
        }

        /// <summary>
        /// bValidCode is never changed, so this returns true whether or not the code exists.
        /// Callers learn whether the code was found from the out values: an unknown code gives
        /// sDesc "" and sType "N".
        /// </summary>
        protected bool ValidAllowanceCode(string sValue, ref string sDesc, ref string sType)
        {
            bool bValidCode = true;
            NewConnection(false);
            _ALLOWNCE allowancecode = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (allowancecode.LoadByKey(sValue))
            {
                sDesc = allowancecode.DESC.ToString().Trim();
                // sType receives the IS_FUND value of the allowance record.
                sType = allowancecode.IS_FUND.ToString().Trim(); ;
            }
            else
            {
                sDesc = "";
                sType = "N";
            }
            EndConnection();
            return bValidCode;
        }


        /// <summary>
        /// Registers a startup script that sets the hidden field BP_bIsDirty to 'false' when the
        /// page loads. The fixed key "setdirtyoff" means a second registration in the same response
        /// is ignored by ScriptManager.
        /// </summary>
        public void SetDirtyOff()
        {
            string script = "";
            script = "var dty=document.getElementById('BP_bIsDirty');\r\n";
            script += "dty.value='false';\r\n";

            ScriptManager.RegisterStartupScript(Page, typeof(string), "setdirtyoff", script, true);
        }


        /// <summary>
        /// Works out a negative NO for a new special allowance row from Session["tblAllowance"].
        /// For example, NO values 3, -1, 5, -4 give a lowest value of -4, and the result is -5.
        /// With no negative values, or an empty table, the result is -1.
        /// </summary>
        protected int GetSpecialAllowNo()
        {

            int iNoValue = 0;
            int iNoTemp = 0;
            DataTable dtSrc = (DataTable)Session["tblAllowance"];
            if (dtSrc.Rows.Count > 0)
            {
                for (int i = 0; i < dtSrc.Rows.Count; i++)
                {
                    // iNoTemp keeps the last negative NO seen. Positive values leave it unchanged,
                    // so the comparison below tracks the lowest negative value.
                    if (Convert.ToInt32(dtSrc.Rows[i]["NO"].ToString()) < 0)
                    {
                        iNoTemp = Convert.ToInt32(dtSrc.Rows[i]["NO"].ToString());
                    }

                    if (iNoValue > iNoTemp)
                    {
                        iNoValue = iNoTemp;
                    }
                }
            }
            return iNoValue - 1;
        }






        /// <summary>
        /// Offers to clear an employee whose termination and last payment both fall before the
        /// month ahead of the current period. Both dates must differ from 1900-01-01 for the offer
        /// to appear.
        /// </summary>
        protected void DoCheckExpiredEmployee()
        {
            Library lib = new Library();
            if (EMPCODE == "")
                EMPCODE = (!string.IsNullOrEmpty(txtEmployee1.Text)) ? txtEmployee1.Text.Trim() : "";
            // PERIOD is read as a four-digit year followed by a two-digit month. For example,
            // "202403" gives month "03" and year "2024", with day "01". AddMonths(-1) then moves
            // the cut-off back by one month.
            DateTime firstDayCurrentPeriod = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4)).AddMonths(-1);
            if (!string.IsNullOrEmpty(EMPCODE) && TERMINATIONDATE != DateTime.Parse("1900-01-01") && LASTPAYMENTDATE != DateTime.Parse("1900-01-01")
                && TERMINATIONDATE < firstDayCurrentPeriod && LASTPAYMENTDATE < firstDayCurrentPeriod)
            {
                lblDetailConfirmMessageEmployee1.Text = "Clear employee record [" + EMPCODE + "] " + txtPaid.Text + " staff "
                        + LASTPAYMENTDATE.ToString("dd/MM/yyyy");
                mpePopupDeleteEmployeeTrx.Show();
            }

        }

        /// <summary>
        /// Switches the page to the employee and period typed in the form. It stores them in
        /// Session, reloads every detail grid and summary within one connection, then runs the lock
        /// check and the expired-employee check.
        /// </summary>
        protected void btnHidden_Click(object sender, EventArgs e)
        {
            int temp = Session["currentIDX"] != null && !string.IsNullOrEmpty(Session["currentIDX"].ToString()) ? Convert.ToInt32(Session["currentIDX"].ToString()) : 0; //Save Old Idx Value before Reset PageIndex
            Session["EMPCODE"] = txtEmployee1.Text;
            Session["PERIOD"] = ddlPeriod1.Text;
            try { txtName.Value = GetEmployeeName(txtEmployee1.Text.Trim()); }
            catch { }
            Session["currentIDX"] = temp; //Restore value after Reset PageIndex
            EMPCODE = ((string)(Session["EMPCODE"])).Trim();

            if (txtName.Value != null && !string.IsNullOrEmpty(txtName.Value))
            {
                // If no name was found, EMPNAME is set to "" instead of running a second lookup.
                EMPNAME = GetEmployeeName(EMPCODE);
            }
            else
            {
                EMPNAME = "";
            }
            SCRIPT_EMP_RUN = GetEmployeeScriptCount(EMPCODE);
            Session["empIDSelected"] = EMPCODE;
            PERIOD = (string)(Session["PERIOD"]);
            // The five detail tables are set to null before InitializeGrid and Refresh run, so no
            // rows from the previous employee are kept in these fields.
            npltable = null;
            overtimetable = null;
            shifttable = null;
            allowtable = null;
            restdaytable = null;

            NewConnection(false);
            InitializeGrid();
            Refresh();
            Session["bRowEditing"] = false;
            RefreshDisplay();
            CheckNavButtons();
            CheckLockPeriod(true);
            DoCheckExpiredEmployee();
            EndConnection();

            //Indonesia view hides the prorate button and the MSO field
            if (EPayrollSession.Country == "INDONESIA")
            {
                btnProrate.Visible = false;
                txtMSO2.Visible = false;
                txtFWL2.Width = Unit.Percentage(90);
            }
        }

        /// <summary>
        /// Switches the layout between multi-currency and single-currency modes. When _bMultiCur is
        /// true, the multi-currency title, the CPF, SDF/FWL/MSO and contract-currency fields, and
        /// gridviewallow are shown. Otherwise the single-currency title and gridviewallowsingle are
        /// shown and those fields are hidden.
        /// </summary>
        protected void CurrencyCheck()
        {
            if (_bMultiCur)
            {
                // Whichever branch runs, the style ends up with its display value set. The test
                // only decides whether the key is set through the indexer or added with Add.
                if (divAllowMCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowMCurrencyTitle.Style["display"].ToString()))

                {
                    divAllowMCurrencyTitle.Style["display"] = "inline";
                }
                else
                {
                    divAllowMCurrencyTitle.Style.Add("display", "inline");
                }


                if (divAllowSCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowSCurrencyTitle.Style["display"].ToString()))
                {
                    divAllowSCurrencyTitle.Style["display"] = "none";
                }
                else
                {
                    divAllowSCurrencyTitle.Style.Add("display", "none");
                }



                lblCPFWage1.Visible = true;
                txtCPFWage1.Visible = true;

                lblCPFEmployee1.Visible = true;
                txtCPFEmployee1.Visible = true;

                lblCPFEmployer1.Visible = true;
                txtCPFEmployer1.Visible = true;

                lblSDFFWL.Visible = true;
                txtSDFSummary1.Visible = true;
                txtFWLSummary1.Visible = true;
                txtMSOSummary1.Visible = true;

                lblContractedCurrency.Visible = true;
                txtContractCurrency.Visible = true;

                gridviewallow.Visible = true;
                gridviewallowsingle.Visible = false;
            }
            else
            {
                if (divAllowMCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowMCurrencyTitle.Style["display"].ToString()))
                {
                    divAllowMCurrencyTitle.Style["display"] = "none";
                }
                else
                {
                    divAllowMCurrencyTitle.Style.Add("display", "none");
                }


                if (divAllowSCurrencyTitle.Style["display"] != null && !string.IsNullOrEmpty(divAllowSCurrencyTitle.Style["display"].ToString()))
                {
                    divAllowSCurrencyTitle.Style["display"] = "inline";
                }
                else
                {
                    divAllowSCurrencyTitle.Style.Add("display", "inline");
                }

                lblCPFWage1.Visible = false;
                txtCPFWage1.Visible = false;

                lblCPFEmployee1.Visible = false;
                txtCPFEmployee1.Visible = false;

                lblCPFEmployer1.Visible = false;
                txtCPFEmployer1.Visible = false;

                lblSDFFWL.Visible = false;
                txtSDFSummary1.Visible = false;
                txtFWLSummary1.Visible = false;
                txtMSOSummary1.Visible = false;

                lblContractedCurrency.Visible = false;
                txtContractCurrency.Visible = false;

                gridviewallowsingle.Visible = true;
                gridviewallow.Visible = false;

            }
        }

        /// <summary>
        /// Streams the income tax calculation text for the current EMPCODE, PERIOD and CYCLE as a
        /// downloadable IncomeTaxCalculation.txt file.
        /// </summary>
        protected void btnGenerateCalcText_Click(object sender, EventArgs e)
        {
            OpenDB();
            Lorrerex.eSolution.ePayroll.BO.IncoCalc iro = new Lorrerex.eSolution.ePayroll.BO.IncoCalc();
            Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient currBAL = new Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient();
            AccessToken access = GetAccessToken();
            iro.Emp_No = EMPCODE;
            iro.Period = PERIOD;
            iro.Cycle = CYCLE;
            string calcString = "";
            DataSet ds = new DataSet();
            ds = currBAL.GetINCOTextFile(iro, access);
            // ClearContent drops any page output already buffered, so the download holds only the
            // calculation text.
            Response.ClearContent();
            Response.AddHeader("Content-Disposition", "attachment;filename=IncomeTaxCalculation.txt");
            Response.ContentType = "text/plain";
            for (int x = 0; x < ds.Tables[0].Rows.Count; x++)
            {
                // Each TEXT_FILE row is followed by a blank line. For example, two rows "A" and
                // "B" are written as A, a blank line, B, and a blank line.
                calcString += ds.Tables[0].Rows[x]["TEXT_FILE"].ToString() + "\r\n\r\n";
            }
            // Response.End stops page processing after the text is sent, so no page markup follows
            // it in the file.
            Response.Write(calcString);
            Response.End();
            CloseDB();
        }

        protected void btnAdjustVol_Click(object sender, EventArgs e)
        {
            try
            {
                AccessTokenDB accDB = GetAccessTokenDB();
                Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient objBAL = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
                PayMessage payMessage = new PayMessage();
                payMessage.EMPCODE = EMPCODE;
                payMessage.Period.Value = PERIOD;
                payMessage.Period.sCycle = CYCLE;
                // An empty box counts as 0. Any other text goes through Convert.ToDecimal, which
                // throws on text that is not a number.
                payMessage.VOLEE = (txtvolcpfee.Text == string.Empty) ? 0 : Convert.ToDecimal(txtvolcpfee.Text);
                payMessage.VOLER = (txtvolcpfer.Text == string.Empty) ? 0 : Convert.ToDecimal(txtvolcpfer.Text);
                decimal cpfEe = (txtcpfEe.Text == string.Empty) ? 0 : Convert.ToDecimal(txtcpfEe.Text);
                decimal cpfEr = (txtcpfEr.Text == string.Empty) ? 0 : Convert.ToDecimal(txtcpfEr.Text);
                // The hidden fields hold the voluntary CPF amounts from the previous adjustment.
                // They are used to take that earlier voluntary part out of the current CPF figures
                // before the new amounts are added.
                decimal volceEe = (hfVolCpfEe.Value == string.Empty) ? 0 : Convert.ToDecimal(hfVolCpfEe.Value);
                decimal volceEr = (hfVolCpfEr.Value == string.Empty) ? 0 : Convert.ToDecimal(hfVolCpfEr.Value);
                decimal netWage = (txtNettWage.Text == string.Empty) ? 0 : Convert.ToDecimal(txtNettWage.Text);
                payMessage.ORI_CPFEE = cpfEe;
                payMessage.ORI_CPFER = cpfEr;
                payMessage.ORI_VOLEE = volceEe;
                payMessage.ORI_VOLER = volceEr;
                payMessage.ORI_NETWAGE = netWage;

                payMessage.ORT_TOTAL_CPF = Math.Abs(cpfEe) + Math.Abs(cpfEr);

                // The employee CPF is shown as a negative number, so it is negated before the old
                // voluntary part is taken away. For example, with employee CPF -200, employer CPF
                // 300, old voluntary 50 / 0 and new voluntary 80 / 0, this gives CPFEE = 150 and
                // CPFER = 300.
                payMessage.CPFEE = ((cpfEe * -1) - volceEe);
                payMessage.CPFER = (cpfEr - volceEr);

                //当换来换去的时候，计算方式不统一的问题
                //不管如何切换，算法都是统一的
                //1 原先计算的CPFEE和VolcpfEE和2 当前录入的Vol CPFEE
                payMessage.CPFEE = (payMessage.CPFEE + payMessage.VOLEE) * -1;
                // Continuing the example: CPFEE becomes -(150 + 80) = -230 and CPFER becomes 300 +
                // 0 = 300. The result is the same however many times the user switches amounts,
                // because the old voluntary part is always removed first.
                payMessage.CPFER = payMessage.CPFER + payMessage.VOLER;

                // Adding back the absolute value of the old employee CPF restores the wage before
                // CPF, and the new negative CPFEE is then applied. In the example, net wage 1000
                // becomes 1200 and then 1200 - 230 = 970.
                netWage += Math.Abs(cpfEe);
                payMessage.NET_WAGE = netWage + payMessage.CPFEE;

                objBAL.AdjustVolCpf(payMessage, accDB);

                txtNettWage.Text = string.Format("{0:n2}", payMessage.NET_WAGE);
                txtvolcpfer.Text = string.Format("{0:n2}", payMessage.VOLER);
                txtvolcpfee.Text = string.Format("{0:n2}", payMessage.VOLEE);
                txtcpfEr.Text = string.Format("{0:n2}", payMessage.CPFER);
                txtcpfEe.Text = string.Format("{0:n2}", payMessage.CPFEE);
                txtCPFEmployee2.Text = string.Format("{0:n2}", payMessage.CPFEE);
                txtCPFEmployer2.Text = string.Format("{0:n2}", payMessage.CPFER);
                // The hidden fields are updated to the amounts just saved, so the next adjustment
                // removes these amounts instead of the older ones.
                hfVolCpfEr.Value = string.Format("{0:n2}", payMessage.VOLER);
                hfVolCpfEe.Value = string.Format("{0:n2}", payMessage.VOLEE);

                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Save successful.", false);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Only when the EnableCSRF app setting is exactly "1": a valid GUID in the request cookie
        /// is reused, and otherwise a new token is created and set as an HttpOnly cookie. The
        /// PreLoad handler is attached only in that case, so with the setting absent no token check
        /// takes place.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (ConfigurationManager.AppSettings["EnableCSRF"] != null && ConfigurationManager.AppSettings["EnableCSRF"] == "1")
            {
                var requestCookie = Request.Cookies[AntiXsrfTokenKey];
                Guid requestCookieGuidValue;

                if (requestCookie != null && Guid.TryParse(requestCookie.Value, out requestCookieGuidValue))
                {
                    _antiXsrfTokenValue = requestCookie.Value;
                }
                else
                {
                    _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
                    var responseCookie = new HttpCookie(AntiXsrfTokenKey)
                    {
                        HttpOnly = true,
                        Value = _antiXsrfTokenValue
                    };
                    Response.Cookies.Set(responseCookie);
                }

                Page.PreLoad += master_Page_PreLoad;
            }
        }
        /// <summary>
        /// On the first GET the cookie token is saved into ViewState. On a postback the token
        /// coming back in ViewState must match the cookie token, or the request is rejected with an
        /// exception.
        /// </summary>
        private void master_Page_PreLoad(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;
            }
            else
            {
                if ((string)ViewState[AntiXsrfTokenKey] != _antiXsrfTokenValue)
                {
                    throw new InvalidOperationException("Validation of Anti-XSRF token failed.");
                }
            }

            // After each check a new token is created and written to both ViewState and the
            // cookie. Every response therefore carries a fresh matching pair, and the next
            // postback is checked against it.
            _antiXsrfTokenValue = Guid.NewGuid().ToString("N");
            ViewState[AntiXsrfTokenKey] = _antiXsrfTokenValue;

            var responseCookie = new HttpCookie(AntiXsrfTokenKey)
            {
                HttpOnly = true,
                Value = _antiXsrfTokenValue
            };
            Response.Cookies.Set(responseCookie);
        }

        /// <summary>
        /// Sends the two remark texts with EMPCODE and PERIOD to the pay engine service through
        /// SaveRemark, then shows a success message. Unlike btnAdjustVol_Click, no cycle is set on
        /// the message.
        /// </summary>
        protected void btnSaveRemark_Click(object sender, EventArgs e)
        {
            AccessTokenDB accDB = GetAccessTokenDB();
            Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient objBAL = new Lorrerex.eSolution.ePayroll.SingaporePayEngineService.SingaporePayEngineBALClient();
            PayMessage payMessage = new PayMessage();
            payMessage.EMPCODE = EMPCODE;
            payMessage.Period.Value = PERIOD;
            payMessage.REMARK1 = txtMessage1.Text;
            payMessage.REMARK2 = txtMessage2.Text;

            objBAL.SaveRemark(payMessage, accDB);

            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Remark saved successfully.", false);
        }

    }
}
