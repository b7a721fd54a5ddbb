/*
 * Serves the foreign levy table setup page: a paged, searchable grid of levy classes for the login
 * year, plus a detail form for adding, editing and deleting entries. Page_Load reads year, period,
 * cycle and user from the session tokens, then on first load counts the matching rows, binds one
 * page and writes a view audit. List refreshes go through Search or GetForeignLevyByCat. These
 * rely on psize being set first and on ViewState holding rowcount, pcount, startcount and the
 * current page's table between postbacks. Saves and deletes open the connection, call the adapter
 * and log an audit entry, and most handlers end by calling UserAccess to reapply add, edit and
 * delete rights to the rebuilt grid rows. With the query value param=1 the page acts as a picker
 * with a fixed ten-row page.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Lorrerex.DataUtil;
    using Lorrerex.eSolution.Class;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.PayrollCore.BusinessLogic;

    public partial class ForeignLevyTables : EPayrollBasePage
    {
        #region fields

        #region String

        /// <summary>
        /// string year
        /// </summary>
        private string year = string.Empty;

        /// <summary>
        /// string epayrollUserID
        /// </summary>
        private string epayrollUserID = string.Empty;

        /// <summary>
        /// string sCycle
        /// </summary>
        private string sCycle = string.Empty;

        /// <summary>
        /// string sPeriod
        /// </summary>
        private string sPeriod = string.Empty;

        /// <summary>
        /// string userID
        /// </summary>
        private string userID = string.Empty;

        /// <summary>
        /// string sQueryString
        /// </summary>
        private string sQueryString = string.Empty;
        #endregion

        #region DataTable
        /// <summary>
        /// DataTable dt
        /// </summary>
        private DataTable dt;

        /// <summary>
        /// DataTable dtLevy
        /// </summary>
        private DataTable dtLevy;
        #endregion

        #region DataView
        /// <summary>
        /// DataView dv
        /// </summary>
        private DataView dv;
        #endregion

        #region Int
        /// <summary>
        /// int startcount
        /// </summary>
        private int startcount = 1;

        /// <summary>
        /// int id
        /// </summary>
        private int id;

        /// <summary>
        /// int rowcount
        /// </summary>
        private int rowcount;

        /// <summary>
        /// int psize
        /// </summary>
        private int psize;

        /// <summary>
        /// int pstart
        /// </summary>
        private int pstart;

        /// <summary>
        /// int pend
        /// </summary>
        private int pend;

        /// <summary>
        /// int pcount
        /// </summary>
        private int pcount;
        #endregion

        #region Class
        /// <summary>
        /// string code
        /// </summary>
        private string code;

        /// <summary>
        /// string searchparam
        /// </summary>
        private string searchparam;

        /// <summary>
        /// SetupAdapter adtSetup
        /// </summary>
        private SetupAdapter adtSetup = new SetupAdapter();

        /// <summary>
        /// EMSGlobal adtEmpGlobal
        /// </summary>
        private EMSGlobal adtEmpGlobal = new EMSGlobal();

        /// <summary>
        /// AUDIT auditmain
        /// </summary>
        private AUDIT auditmain;

        #endregion

        #endregion

        #region Page events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both tokens are needed; without either the user is sent to the timeout page, and
            // Response.Redirect with only a URL ends the response, so nothing below runs.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            if (Session["LoginToken"] != null)
            {
                // Year, period and cycle from the login token scope every query and audit entry on
                // this page; userID is kept as the fallback audit user.
                this.year = ((WebUtil.LoginToken)Session["LoginToken"]).Year;
                this.sPeriod = ((WebUtil.LoginToken)Session["LoginToken"]).Period;
                this.sCycle = ((WebUtil.LoginToken)Session["LoginToken"]).Cycle;
                this.userID = ((WebUtil.LoginToken)Session["LoginToken"]).EmpNo;
            }

            if (Session["EPayrollToken"] != null)
            {
                this.epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;
            }

            // param=1 switches the page into picker mode, which later fixes the page size at 10,
            // hides the page-size controls and shows the first grid column.
            if (Request.QueryString["param"] != null)
            {
                this.sQueryString = Request.QueryString["param"];
            }

            if (Request.QueryString["btnId"] != null)
            {
                // The btnId query value is stored in hidBtnId so it is carried across postbacks.
                this.hidBtnId.Value = Request.QueryString["btnId"];
            }

            if (this.sQueryString == "1")
            {
                this.divForeignLevySetup.Style.Add("height", "280px");
                this.lblPageSize.Visible = false;
            }

            // Audit entries need a user id; when no EPayroll token supplied one, the login
            // employee number is used instead.
            if (string.IsNullOrEmpty(this.epayrollUserID))
            {
                this.epayrollUserID = this.userID;
            }

            // List loading and the view audit happen only on the first request; later postbacks
            // rebuild the list from their own event handlers.
            if (!this.IsPostBack)
            {
                this.OpenDB();

                #region DropDownList
                // psize must be set before GetPage runs, because GetPage divides by it and the
                // field starts at zero.
                if (this.sQueryString == "1")
                {
                    this.ddlPageSize.Visible = false;
                    this.psize = 10;
                }
                else
                {
                    this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
                }
                #endregion

                // Search Param
                this.searchparam = this.SearchParam();

                // Get the number of rows, count of table
                if (!this.adtSetup.GetRowCountFwLevy(ref this.DbConn, this.year.ToInt(), this.searchparam, ref this.rowcount))
                {
                    // On a count failure the connection is closed and Page_Load returns at once,
                    // so the grid, the view audit, UserAccess and HideSelectColumn are all skipped
                    // for this request.
                    WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                    this.CloseDB();
                    return;
                }

                // GetPage reads the total from ViewState rather than from the field, so it must be
                // stored before the grid is bound.
                ViewState["rowcount"] = this.rowcount;

                // An empty code makes GetForeignLevyByCat fall back to the hfCode hidden field for
                // the row to preselect.
                this.GetForeignLevyByCat(this.year, string.Empty);

                // The view audit is built on DbConn's connection and transaction objects, so it
                // has to run before CloseDB.
                this.auditmain = new Lorrerex.PayrollCore.BusinessLogic.AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
                this.auditmain.Generate(
                    "FW_LEVY",
                    "FOREIGN LEVY TABLE",
                    string.Empty,
                    string.Empty,
                    this.epayrollUserID,
                    DateTime.Now,
                    string.Empty,
                    "VIEW",
                    "FOREIGN LEVY TABLE Log in",
                    string.Empty,
                    this.sPeriod,
                    this.sCycle);

                this.CloseDB();

                // Rights are applied after binding because they set properties on the grid rows
                // that DataBind just created.
                this.UserAccess();
            }

            // Runs on every request, postbacks included, so the first column's visibility matches
            // the page mode even when no handler rebinds.
            this.HideSelectColumn();
        }

        /// <summary>
        /// User Access
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                // Only the rights row for this page's node is kept; with no matching row, or no
                // EPayroll token, the Add New button and grid cells are left as they are.
                var dvUserAccess = new DataView(((EPayrollToken)Session["EPayrollToken"]).DtUserAccess)
                {
                    RowFilter = "NODE_ID = '3030'"
                };

                // Foreign Levy Table
                if (dvUserAccess != null)
                {
                    if (dvUserAccess.Count > 0)
                    {
                        // Rights flags are compared with the literal T; any other value, an empty
                        // one included, denies the action.
                        if (dvUserAccess[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            this.btnAddNew.Visible = true;
                        }
                        else
                        {
                            this.btnAddNew.Visible = false;
                        }

                        // Cell index 2 is the column governed by ALLOW_DELETE; denied rows are
                        // disabled and also get a gray background and an Access Denied tooltip.
                        if (dvUserAccess[0]["ALLOW_DELETE"].ToString() == "T")
                        {
                            for (int iRow = 0; iRow < this.gvForeignLevy.Rows.Count; iRow++)
                            {
                                this.gvForeignLevy.Rows[iRow].Cells[2].Enabled = true;
                            }
                        }
                        else
                        {
                            for (int iRow = 0; iRow < this.gvForeignLevy.Rows.Count; iRow++)
                            {
                                this.gvForeignLevy.Rows[iRow].Cells[2].Enabled = false;
                                this.gvForeignLevy.Rows[iRow].Cells[2].ToolTip = "Access Denied";
                                this.gvForeignLevy.Rows[iRow].Cells[2].BackColor = Color.Gray;
                            }
                        }

                        // The same treatment applies to cell index 1, the column governed by
                        // ALLOW_EDIT.
                        if (dvUserAccess[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            for (int iRow = 0; iRow < this.gvForeignLevy.Rows.Count; iRow++)
                            {
                                this.gvForeignLevy.Rows[iRow].Cells[1].Enabled = true;
                            }
                        }
                        else
                        {
                            for (int iRow = 0; iRow < this.gvForeignLevy.Rows.Count; iRow++)
                            {
                                this.gvForeignLevy.Rows[iRow].Cells[1].Enabled = false;
                                this.gvForeignLevy.Rows[iRow].Cells[1].ToolTip = "Access Denied";
                                this.gvForeignLevy.Rows[iRow].Cells[1].BackColor = Color.Gray;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Audit Trail
        /// <summary>
        /// Audit trail for Insert
        /// </summary>
        private void AuditTrailInsert()
        {
            // Records one audit row per field with empty key columns, since the new record's ID is
            // not known before the insert; CLASS and DESCRIPTION are upper-cased as
            // FwLevyDictionary does, and CATEGORY is fixed at FWL.
            this.auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            this.auditmain.Add("FW_LEVY", "CLASS", "STRING", string.Empty, string.Empty, string.Empty, this.txtClass.Text.Trim().ToUpper());
            this.auditmain.Add("FW_LEVY", "DESCRIPTION", "STRING", string.Empty, string.Empty, string.Empty, this.txtDescription.Text.Trim().ToUpper());
            this.auditmain.Add("FW_LEVY", "DAILY_RATE", "STRING", string.Empty, string.Empty, string.Empty, this.txtDailyRate.Text.Trim());
            this.auditmain.Add("FW_LEVY", "MAX_PER_MTH", "STRING", string.Empty, string.Empty, string.Empty, this.txtMaxPerMonth.Text.Trim());
            this.auditmain.Add("FW_LEVY", "CATEGORY", "STRING", string.Empty, string.Empty, string.Empty, "FWL");
            this.auditmain.Add("FW_LEVY", "YEAR", "STRING", string.Empty, string.Empty, string.Empty, this.year);
            this.auditmain.Add("FW_LEVY", "PERIOD_PART", "STRING", string.Empty, string.Empty, string.Empty, this.txtPeriodPart.Text.Trim());
            // Generate writes the queued rows; the instance is dropped afterward so the next audit
            // call builds a fresh one.
            this.auditmain.Generate(this.epayrollUserID, DateTime.Now, string.Empty, this.sPeriod, this.sCycle, string.Empty);
            this.auditmain = null;
        }

        /// <summary>
        /// Audit trail for update
        /// </summary>
        private void AuditTrailUpdate(int id)
        {
            // Each row queued below is keyed by the ID of the record being updated.
            this.auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);

            // Rates are split into whole and fractional parts so that a value with no fraction is
            // logged as a plain integer: text 150.00 parses to 150, its fraction is 0, and 150 is
            // logged; text 12.50 leaves a fraction of 0.5, so the trimmed text 12.50 is logged as
            // typed.
            double nmlRateWhole = Math.Truncate(this.txtDailyRate.Text.ToDouble());
            double maxRateWhole = Math.Truncate(this.txtMaxPerMonth.Text.ToDouble());
            double nmlRateDecimal = this.txtDailyRate.Text.ToDouble() - nmlRateWhole;
            double maxPerMthDecimal = this.txtMaxPerMonth.Text.ToDouble() - maxRateWhole;

            this.auditmain.Add("FW_LEVY", "CLASS", "STRING", "ID", id.ToString(), "STRING", this.txtClass.Text.Trim().ToUpper());
            this.auditmain.Add("FW_LEVY", "DESCRIPTION", "STRING", "ID", id.ToString(), "STRING", this.txtDescription.Text.Trim());

            if (nmlRateDecimal == 0)
            {
                this.auditmain.Add("FW_LEVY", "DAILY_RATE", "STRING", "ID", id.ToString(), "STRING", nmlRateWhole.ToString());
            }
            else
            {
                this.auditmain.Add("FW_LEVY", "DAILY_RATE", "STRING", "ID", id.ToString(), "STRING", this.txtDailyRate.Text.Trim());
            }

            if (maxPerMthDecimal == 0)
            {
                this.auditmain.Add("FW_LEVY", "MAX_PER_MTH", "STRING", "ID", id.ToString(), "STRING", maxRateWhole.ToString());
            }
            else
            {
                this.auditmain.Add("FW_LEVY", "MAX_PER_MTH", "STRING", "ID", id.ToString(), "STRING", this.txtMaxPerMonth.Text.Trim());
            }

            // fixed data
            this.auditmain.Add("FW_LEVY", "CATEGORY", "STRING", "ID", id.ToString(), "STRING", "FWL");
            this.auditmain.Add("FW_LEVY", "YEAR", "STRING", "ID", id.ToString(), "STRING", this.year);
            this.auditmain.Add("FW_LEVY", "PERIOD_PART", "STRING", "ID", id.ToString(), "STRING", this.txtPeriodPart.Text.Trim());

            this.auditmain.Generate(this.epayrollUserID, DateTime.Now, string.Empty, this.sPeriod, this.sCycle, string.Empty);
            this.auditmain = null;
        }

        /// <summary>
        /// Audit trail for delete
        /// </summary>
        /// <param name="code">
        ///  string code
        /// </param>
        /// <param name="yrcode">
        ///  string yrcode
        /// </param>
        private void AuditTrailDelete(string code, string yrcode)
        {
            this.auditmain = new AUDIT(this.DbConn.dbConn, this.DbConn.dbTrans);
            // Writes a single DELETE-action entry whose message carries the deleted class and the
            // login year.
            this.auditmain.Generate("FW_LEVY", "CLASS", "Delete " + code + " , " + this.year.ToString(), string.Empty, this.epayrollUserID, DateTime.Now, string.Empty, "DELETE", "DELETE-FOREIGN LEVEY SETUP", string.Empty, this.sPeriod, this.sCycle);
            this.auditmain = null;
        }

        #endregion

        #region Event Procedure

        #region [Search Block]
        /// <summary>
        /// It's btnShowAll_Click
        /// </summary>
        /// <param name="sender">
        /// Sender
        /// </param>
        /// <param name="e">
        /// e
        /// </param>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            // Clearing the search text makes SearchParam match any class and description, so the
            // full list for the year is counted and bound again.
            this.txtSearch.Text = string.Empty;

            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }
            this.OpenDB();
            // Search recounts the rows and rebinds; startcount keeps its field default of 1, so
            // the list restarts on the first page.
            this.Search();
            this.CloseDB();

            this.UserAccess();
        }

        /// <summary>
        /// txtSearch_TextChanged
        /// </summary>
        /// <param name="sender">
        /// object sender
        /// </param>
        /// <param name="e">
        /// EventArgs e
        /// </param>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // This is the same refresh as Show All, but the typed text is kept so SearchParam
            // filters on it; the list restarts at page 1.
            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            this.OpenDB();
            this.Search();
            this.CloseDB();

            this.UserAccess();
        }

        #region Highlight Text

        /// <summary>
        /// Highlight
        /// </summary>
        /// <param name="InputTxt">
        ///  string InputTxt
        /// </param>
        /// <returns>
        /// Return Highlight
        /// </returns>
        public string Highlight(string InputTxt)
        {
            // Splits the search text on spaces, escapes each word and joins the words into a
            // case-insensitive alternation. For example, the text ab c gives the pattern ab|c, and
            // each match in InputTxt is wrapped by ReplaceKeyWords.
            System.Text.RegularExpressions.Regex Rex = new System.Text.RegularExpressions.Regex(string.Join("|", Array.ConvertAll(this.txtSearch.Text.ToString().Split(' '), System.Text.RegularExpressions.Regex.Escape)).Trim(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            return Rex.Replace(InputTxt, this.ReplaceKeyWords);
        }

        /// <summary>
        /// ReplaceKeyWords
        /// </summary>
        /// <param name="m">
        /// m
        /// </param>
        /// <returns>
        /// Return ReplaceKeyWords
        /// </returns>
        public string ReplaceKeyWords(System.Text.RegularExpressions.Match m)
        {
            // The matched text keeps its original case because m.Value is used rather than the
            // search word.
            return "<span class=highlight>" + m.Value + "</span>";
        }

        #endregion

        #endregion

        #region [ Page Load] Block
        /// <summary>
        /// Hide Select Column
        /// </summary>
        private void HideSelectColumn()
        {
            // normally Columns only apply on Server control DataGrid, GridView
            // if use Bind data from stored procedure then need FindControl method or loop control
            if (this.gvForeignLevy.Columns.Count > 0)
            {
                this.gvForeignLevy.Columns[0].Visible = false;
            }
            else
            {
                this.gvForeignLevy.HeaderRow.Cells[0].Visible = false;
                foreach (GridViewRow dr in this.gvForeignLevy.Rows)
                {
                    dr.Cells[0].Visible = false;
                }
            }

            // In picker mode the first column is made visible again after the hide above, using
            // the same two paths.
            if (this.sQueryString == "1")
            {
                if (this.gvForeignLevy.Columns.Count > 0)
                {
                    this.gvForeignLevy.Columns[0].Visible = true;
                }
                else
                {
                    this.gvForeignLevy.HeaderRow.Cells[0].Visible = true;
                    foreach (GridViewRow dr in this.gvForeignLevy.Rows)
                    {
                        dr.Cells[0].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// It bind data gridview
        /// Bind data FwLevy
        /// </summary>
        /// <param name="year">
        /// string year
        /// </param>
        /// <param name="code">
        /// string code
        /// </param>
        private void GetForeignLevyByCat(string year, string code)
        {
            // Shows the search block, which btnAddNew hides while the form is open.
            this.divSearch.Visible = true;

            // GetPage must run first, because it turns rowcount, psize and startcount into the
            // pstart and pend row range that the adapter query takes.
            this.GetPage();
            DataTable dt = null;

            // The adapter is given the pstart to pend range of the filtered set, so the grid is
            // bound to the current page's rows.
            if (!this.adtSetup.GetAllFwLevy(ref this.DbConn, ref dt, year.ToInt(), this.searchparam, this.pstart, this.pend))
            {
                WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                return;
            }

            if (dt != null)
            {
                // The page's table is cached in ViewState so GetFwLevyByID can fill the form
                // without another query when a row is picked.
                ViewState["dtLevy"] = dt;
            }

            // A null table binds an empty grid and returns before the reselection step, so hfCode
            // is not cleared in that case.
            if (dt == null)
            {
                this.gvForeignLevy.DataSource = null;
                this.gvForeignLevy.DataBind();
                return;
            }
            else
            {
                if (dt.Rows.Count < 0)
                {
                    this.gvForeignLevy.DataSource = null;
                    this.gvForeignLevy.DataBind();
                }
                else
                {
                    this.dv = new DataView(dt);
                    this.gvForeignLevy.DataSource = this.dv;
                    this.gvForeignLevy.DataBind();
                }
            }

            // Without a code argument, the class that imgSelect stored in hfCode is used, so
            // returning from the edit form reselects the edited row.
            if (string.IsNullOrEmpty(code))
            {
                code = this.hfCode.Value;
            }

            if (!string.IsNullOrEmpty(code))
            {
                // Matching trims and upper-cases the grid key and upper-cases the code, so a code
                // of ab matches a stored key of AB with surrounding spaces; the first match stops
                // the loop.
                for (int i = 0; i < this.gvForeignLevy.Rows.Count; i++)
                {
                    if (this.gvForeignLevy.DataKeys[i]["CLASS"].ToString().Trim().ToUpper() == code.ToUpper())
                    {
                        this.gvForeignLevy.SelectedIndex = i;
                        this.gvForeignLevy.SelectedRowStyle.CssClass = "GridDefaultSelectedRow";
                        break;
                    }
                }
            }

            // hfCode is cleared so the reselection happens only once.
            this.hfCode.Value = string.Empty;
        }
        #endregion

        #region [ Details View ] Block
        /// <summary>
        /// It has Select gvForeignLevy to display all data of selected class
        /// </summary>
        /// <param name="ID">
        /// string ID
        /// </param>
        private void GetFwLevyByID(int ID)
        {
            // Fills the detail form for one ID. The row comes from the cached page table when one
            // is present; otherwise it comes from the adapter, which loads it into the dtLevyByID
            // table of DbConn's data set.
            this.dtLevy = new DataTable();
            DataRow[] dr = null;

            try
            {
                if (ViewState["dtLevy"] != null)
                {
                    this.dt = (DataTable)ViewState["dtLevy"];
                    // ID is an int formatted into the filter, so the Select expression holds only
                    // digits and an optional minus sign.
                    dr = this.dt.Select("ID='" + ID.ToString() + "'");
                }
                else
                {
                    if (!this.adtSetup.GetForeignLevyByID(ref this.DbConn, "dtLevyByID", ID))
                    {
                        WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                        return;
                    }

                    this.dtLevy = this.DbConn.dbDataSet.Tables["dtLevyByID"];
                    dr = this.dtLevy.Select("ID='" + ID.ToString() + "'");
                }

                if (dr != null)
                {
                    this.txtClass.Text = dr[0]["CLASS"].ToString().Trim();
                    this.txtDescription.Text = dr[0]["DESCRIPTION"].ToString().Trim();

                    double dbRate = 0;
                    double dbMth = 0;

                    // If either rate text fails to parse, both rates show as zero, not just the
                    // bad one.
                    try
                    {
                        dbRate = Convert.ToDouble(dr[0]["DAILY_RATE"].ToString().Trim());
                        dbMth = Convert.ToDouble(dr[0]["MAX_PER_MTH"].ToString().Trim());
                    }
                    catch
                    {
                        dbRate = 0;
                        dbMth = 0;
                    }

                    this.txtDailyRate.Text = string.Format("{0:n2}", dbRate);
                    this.txtMaxPerMonth.Text = string.Format("{0:n2}", dbMth);
                    this.txtPeriodPart.Text = dr[0]["PERIOD_PART"].ToString().Trim();
                }
            }
            catch (Exception ex)
            {
                WebUtil.MsgBox.ErrCatch(this.Page, ex);
            }
        }

        /// <summary>
        /// Textbox empty
        /// </summary>
        private void Clear()
        {
            // Resets the form to the add defaults: a blank class and description, zero rates and
            // period part 1.
            this.txtClass.Text = string.Empty;
            this.txtDescription.Text = string.Empty;
            this.txtDailyRate.Text = "0";
            this.txtMaxPerMonth.Text = "0";
            this.txtPeriodPart.Text = "1";
        }

        #endregion

        #region [ SearchParam/GetPage/ddlPage/ddlPages/imgFirst] Block
        /// <summary>
        /// Search Param
        /// </summary>
        /// <returns>
        /// Return Search Param
        /// </returns>
        protected string SearchParam()
        {
            string sValueClass = string.Empty;
            string sValueDesc = string.Empty;
            string param0 = string.Empty;
            string param1 = string.Empty;

            // Builds a SQL fragment for the adapter's filter, doubling any quote in the search
            // text so it stays inside the literal. With search by C and the text ab, the result
            // reads AND CLASS LIKE '%ab%' AND DESCRIPTION LIKE '%%'.
            if (this.ddlSearchBy.SelectedValue == "C")
            {
                if (!string.IsNullOrEmpty(this.txtSearch.Text))
                {
                    sValueClass = string.Format("'%{0}%'", this.txtSearch.Text.Trim().Replace("'", "''"));
                    // Formatting with an empty argument yields a space followed by '%%', the
                    // match-anything pattern used for the field that is not being searched.
                    sValueDesc = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    sValueClass = string.Format("{0} '%{0}%'", string.Empty);
                    sValueDesc = string.Format("{0} '%{0}%'", string.Empty);
                }
            }

            // Search by D mirrors the C case, with the text applied to DESCRIPTION instead of
            // CLASS.
            if (this.ddlSearchBy.SelectedValue == "D")
            {
                if (!string.IsNullOrEmpty(this.txtSearch.Text))
                {
                    sValueDesc = string.Format("'%{0}%'", this.txtSearch.Text.Trim().Replace("'", "''"));
                    sValueClass = string.Format("{0} '%{0}%'", string.Empty);
                }
                else
                {
                    sValueClass = string.Format("{0} '%{0}%'", string.Empty);
                    sValueDesc = string.Format("{0} '%{0}%'", string.Empty);
                }
            }

            param0 = " AND CLASS LIKE " + sValueClass;
            param1 = " AND  DESCRIPTION LIKE " + sValueDesc;

            string searchParam = param0 + param1;
            return searchParam;
        }

        /// <summary>
        /// To get page param
        /// </summary>
        protected void GetPage()
        {
            // rowcount comes from ViewState when a count was stored, so paging uses the total from
            // the last Search or the first load.
            if (ViewState["rowcount"] != null)
            {
                this.rowcount = (int)ViewState["rowcount"];
            }

            // Integer division already drops the remainder, and one page is added for any leftover
            // rows: 25 rows at 10 per page give 25/10 = 2 with remainder 5, so pcount is 3.
            this.pcount = Convert.ToInt16(Math.Floor(Convert.ToDouble(this.rowcount / this.psize)));
            if (this.rowcount % this.psize != 0)
            {
                this.pcount++;
            }

            ViewState["pcount"] = this.pcount;

            // A single page spans rows 1 to rowcount; with pcount 0, from an empty result, pstart
            // and pend keep their field defaults of 0.
            if (this.pcount == 1)
            {
                this.pstart = 1;
                this.pend = this.rowcount;
            }
            else if (this.pcount > 1)
            {
                // Otherwise the range covers the 1-based startcount page: page 2 at size 10 gives
                // pstart 11 and pend 20, and on the last page pend may pass rowcount.
                this.pstart = ((this.startcount - 1) * this.psize) + 1;
                this.pend = (this.pstart - 1) + this.psize;
            }

            // pcount and startcount are kept in ViewState for Paginate, which reads them back on
            // the next postback.
            ViewState["startcount"] = this.startcount;

            // Set all the footer
            this.lblFooter.Text = this.rowcount + " " + "Record found.";
        }

        /// <summary>
        /// ddlPageSize_SelectedIndexChanged
        /// </summary>
        /// <param name="sender">
        ///  Object sender
        /// </param>
        /// <param name="e">
        ///  EventArgs e
        /// </param>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new page size changes pcount, so the list is recounted and rebound, starting again
            // from page 1.
            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            this.OpenDB();
            this.Search();
            this.CloseDB();

            this.UserAccess();
        }

        /// <summary>
        /// ddlPages_SelectedIndexChanged
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        ///  EventArgs e
        /// </param>
        protected void ddlPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Jumps straight to the chosen page, where SelectedIndex 0 is page 1;
            // GetForeignLevyByCat is called directly, so the row count held in ViewState is reused
            // rather than queried again.
            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            // searchparam is a per-request field and must be rebuilt here, because Search, which
            // normally builds it, is bypassed.
            this.searchparam = this.SearchParam();
            this.startcount = this.ddlPages.SelectedIndex + 1;

            this.OpenDB();
            this.GetForeignLevyByCat(this.year, this.code);
            this.CloseDB();

            this.UserAccess();
        }

        /// <summary>
        /// Paginate
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        ///  CommandEventArgs e
        /// </param>
        protected void Paginate(object sender, CommandEventArgs e)
        {
            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            // Both values were saved by GetPage on the previous request; without them the fields
            // keep their defaults of 0 and 1.
            if (ViewState["pcount"] != null)
            {
                this.pcount = (int)ViewState["pcount"];
            }

            if (ViewState["startcount"] != null)
            {
                this.startcount = (int)ViewState["startcount"];
            }

            // actstart is the zero-based current page, used for the bounds checks below.
            int actstart = this.startcount - 1;

            // Prev and next stop at the ends: at page 3 of 3, actstart 2 is not below pcount - 1 =
            // 2, so next leaves startcount at 3. Last jumps to pcount, and an unknown argument
            // leaves the page unchanged.
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    this.startcount = 1;
                    break;
                case "prev":
                    if (actstart > 0)
                    {
                        this.startcount = this.startcount - 1;
                    }

                    break;
                case "next":
                    if (actstart < this.pcount - 1)
                    {
                        this.startcount = this.startcount + 1;
                    }

                    break;
                case "last":
                    this.startcount = this.pcount;
                    break;
            }

            // Search to do action at btn event
            this.OpenDB();
            // Search rebuilds the filter, recounts the rows and binds the page that startcount now
            // names.
            this.Search();
            this.CloseDB();

            this.UserAccess();

            // Clears any grid selection, including one made by the hfCode reselection during the
            // rebind.
            this.gvForeignLevy.SelectedIndex = -1;
        }

        #endregion

        #region [Export/Import] Block
        /// <summary>
        /// Search()
        /// </summary>
        protected void Search()
        {
            // This is the shared refresh: it rebuilds the filter from the search controls,
            // recounts the matching rows for the year and binds the startcount page. The caller
            // must already have opened the connection and set psize.
            this.searchparam = this.SearchParam();

            if (!this.adtSetup.GetRowCountFwLevy(ref this.DbConn, this.year.ToInt(), this.searchparam, ref this.rowcount))
            {
                // On failure the error is shown and the connection is closed before returning; the
                // caller's later steps still run.
                WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                this.CloseDB();
                return;
            }

            ViewState["rowcount"] = this.rowcount;
            // this.code is set only by the delete and select handlers within the same request;
            // elsewhere it is null, and hfCode decides the selection.
            this.GetForeignLevyByCat(this.year, this.code);
        }

        /// <summary>
        /// gvForeignLevy Bound
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        ///  EventArgs e
        /// </param>
        protected void gvForeignLevy_DataBound(object sender, EventArgs e)
        {
            // An empty grid shows the grayed button styles but leaves the buttons enabled,
            // disables the page-size and page lists, and shows 0 pages; btnAddNew reaches this
            // branch by binding a null source, which also empties ddlPages.
            if (this.gvForeignLevy.Rows.Count == 0)
            {
                this.btnFirst.Enabled = true;
                this.btnFirst.CssClass = "moveFirstBw";
                this.btnPrevious.Enabled = true;
                this.btnPrevious.CssClass = "movePreviousBw";
                this.btnLast.Enabled = true;
                this.btnLast.CssClass = "moveLastBw";
                this.btnNext.Enabled = true;
                this.btnNext.CssClass = "moveNextBw";
                this.btnNext.Enabled = true;
                this.btnNext.CssClass = "moveNextBw";

                this.lblFooter.Visible = false;

                this.ddlPageSize.Enabled = false;
                this.ddlPages.Items.Clear();
                this.ddlPages.Enabled = false;
                this.lblPageCount.Text = "0";
            }
            else
            {
                this.lblFooter.Visible = true;

                this.ddlPageSize.Enabled = true;
                // PageIndex is set from startcount and serves as the current-page marker for the
                // page list and button states below.
                this.gvForeignLevy.PageIndex = this.startcount - 1;

                // DropDown page
                if (this.ddlPages != null)
                {
                    this.ddlPages.Items.Clear();
                    // Rebuilds the page list from 1 to pcount and selects the current page, so
                    // ddlPages_SelectedIndexChanged can read SelectedIndex + 1 as the page number.
                    for (int i = 0; i < this.pcount; i++)
                    {
                        int ipage = i + 1;
                        ListItem ddlPageList = new ListItem(ipage.ToString(), ipage.ToString());
                        this.ddlPages.Items.Add(ddlPageList);
                        if (i == this.gvForeignLevy.PageIndex)
                        {
                            ddlPageList.Selected = true;
                        }
                    }
                }

                // Page Count
                if (this.lblPageCount != null)
                {
                    this.lblPageCount.Text = this.pcount.ToString();
                }

                this.btnFirst.Enabled = true;
                this.btnFirst.CssClass = "moveFirst";
                this.btnPrevious.Enabled = true;
                this.btnPrevious.CssClass = "movePrevious";
                this.btnLast.Enabled = true;
                this.btnLast.CssClass = "moveLast";
                this.btnNext.Enabled = true;
                this.btnNext.CssClass = "moveNext";

                // With a single page, every navigation button is disabled and the method returns.
                if (this.ddlPages.Items.Count == 1)
                {
                    this.btnFirst.Enabled = false;
                    this.btnFirst.CssClass = "moveFirstBw";
                    this.btnPrevious.Enabled = false;
                    this.btnPrevious.CssClass = "movePreviousBw";
                    this.btnLast.Enabled = false;
                    this.btnLast.CssClass = "moveLastBw";
                    this.btnNext.Enabled = false;
                    this.btnNext.CssClass = "moveNextBw";
                    return;
                }

                // The first page disables first and previous, and the last page disables next and
                // last. With pcount 3 and startcount 3, PageIndex 2 + 1 equals 3, so the last-page
                // branch applies.
                if (this.gvForeignLevy.PageIndex == 0)
                {
                    this.btnFirst.Enabled = false;
                    this.btnFirst.CssClass = "moveFirstBw";
                    this.btnPrevious.Enabled = false;
                    this.btnPrevious.CssClass = "movePreviousBw";
                    this.btnLast.Enabled = true;
                    this.btnLast.CssClass = "moveLast";
                    this.btnNext.Enabled = true;
                    this.btnNext.CssClass = "moveNext";
                }

                if (this.gvForeignLevy.PageIndex + 1 == this.pcount)
                {
                    this.btnLast.Enabled = false;
                    this.btnLast.CssClass = "moveLastBw";
                    this.btnNext.Enabled = false;
                    this.btnNext.CssClass = "moveNextBw";
                    this.btnFirst.Enabled = true;
                    this.btnFirst.CssClass = "moveFirst";
                    this.btnPrevious.Enabled = true;
                    this.btnPrevious.CssClass = "movePrevious";
                }
            }
        }
        #endregion

        #region [Edit] Block

        #region [Details View]
        /// <summary>
        /// Button Add New
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        /// EventArgs e
        /// </param>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // View index 1 holds the detail form.
            this.mvMain.ActiveViewIndex = 1;

            // Binding a null source empties the grid and, through DataBound, clears ddlPages;
            // btnCancel checks the AddNew marker so that it does not read that empty list.
            this.gvForeignLevy.DataSource = null;
            this.gvForeignLevy.DataBind();

            // The AddNew marker is held in the button's view state across postbacks and tells both
            // save handlers to insert rather than update.
            this.btnAddNew.CommandArgument = "AddNew";

            this.txtClass.Enabled = true;

            this.Clear();
            ScriptManager1.SetFocus(this.txtClass.ClientID);

            this.txtSearch.Text = string.Empty;
            this.divSearch.Visible = false;

            this.UserAccess();
        }

        /// <summary>
        /// This is to imgDelete_Click
        /// </summary>
        /// <param name="sender">
        ///  object sender
        /// </param>
        /// <param name="e">
        ///  ImageClickEventArgs e
        /// </param>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            // The clicked button's naming container is its grid row, whose index selects the
            // DataKeys entry that holds ID and CLASS.
            GridViewRow gRow = (GridViewRow)(sender as Button).NamingContainer;

            // Get the Primary Key
            this.id = ((DataKey)this.gvForeignLevy.DataKeys[gRow.RowIndex]).Values["ID"].ToInt();
            this.code = ((DataKey)this.gvForeignLevy.DataKeys[gRow.RowIndex]).Values["CLASS"].ToString();

            // Check other reference file for reference
            bool found = false;
            bool fReferenced = false;

            // Checking B4 Delete
            this.OpenDB();

            // Check Clasification of Foreign Level Tables in P_HTRX
            if (!this.adtEmpGlobal.CheckHasRecord(ref this.DbConn, true, ref fReferenced, "P_HTRX", "PAYCODE", "PERIOD", this.code, this.sPeriod))
            {
                // A failed reference check stops the delete, with the connection closed.
                WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                this.CloseDB();
                return;
            }

            // CheckHasRecord is asked about P_HTRX with the PAYCODE and PERIOD columns, the class
            // and the login period; a hit blocks the delete with a message.
            if (fReferenced)
            {
                this.lblErrorMessage.Text = this.code + " can not DELETE. Already used by P_HTRX.";
                WebUtil.MsgBox.MsgPrompt(this.Page, this.lblErrorMessage.Text);
                this.CloseDB();
                return;
            }

            // Check Clasification of Foreign Level Tables in Employee
            found = this.DbConn.ChkPrim(this.code, string.Empty, true, "EMPLOYEE", "FUND_LEVY");

            try
            {
                // delete if not found
                if (found)
                {
                    // The delete runs only when ChkPrim returned true for the class against
                    // EMPLOYEE and FUND_LEVY; a false result shows the already-used-by-Employee
                    // message instead.
                    Dictionary<string, object> keys = new Dictionary<string, object>();
                    // The record is removed by its ID, not by its class.
                    keys.Add("ID", this.id);

                    if (!this.adtSetup.DeleteForeignLevy(ref this.DbConn, true, keys))
                    {
                        WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }

                    this.AuditTrailDelete(this.code, this.id.ToString());

                    this.txtClass.Text = string.Empty;

                    WebUtil.MsgBox.DeletSuccess(this.Page);

                    this.lblSuccessMessage.Text = "DATA DELETED.";
                }
                else
                {
                    this.lblErrorMessage.Text = this.code + " can not DELETE. Already used by Employee.";
                    WebUtil.MsgBox.MsgPrompt(this.Page, this.lblErrorMessage.Text);
                }
            }
            catch (Exception ex)
            {
                // Any exception during the delete is reported and rolled back, and the handler
                // returns without refreshing the list.
                WebUtil.MsgBox.ErrCatch(this.Page, ex);
                this.DbConn.TransRollback();
                this.CloseDB();
                return;
            }

            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            // retain in current page
            this.startcount = this.ddlPages.SelectedIndex + 1;
            // startcount was just taken from ddlPages, so the list stays on the current page.
            // Search runs while this.code still holds the clicked class, so a row that was not
            // deleted is selected again; code is cleared afterward.
            this.Search();
            this.code = string.Empty;
            this.CloseDB();

            this.UserAccess();
        }

        /// <summary>
        /// Edit button
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        /// ImageClickEventArgs e
        /// </param>
        protected void imgSelect_Click(object sender, EventArgs e)
        {
            GridViewRow gRow = (GridViewRow)(sender as Button).NamingContainer;

            // Reads the CLASS and ID of the clicked row; hfID keeps the ID across postbacks for
            // the update in btnSaveAndViewList.
            this.code = this.gvForeignLevy.DataKeys[gRow.RowIndex].Values["CLASS"].ToString();
            this.id = this.gvForeignLevy.DataKeys[gRow.RowIndex].Values["ID"].ToInt();
            this.hfID.Value = id.ToString();
            this.OpenDB();
            // Loads the form from the page table cached in ViewState, falling back to the adapter.
            this.GetFwLevyByID(this.id);
            this.CloseDB();

            this.mvMain.ActiveViewIndex = 1;
            // hfCode lets the list reselect this class when the user returns to it.
            this.hfCode.Value = this.code.Trim();
            // Save and add another acts only when AddNew is set, so it is hidden while an existing
            // entry is being edited.
            this.btnSaveAndAddAnother.Visible = false;

            this.UserAccess();
        }

        /// <summary>
        /// This is imgSelectToDDL_Click
        /// </summary>
        /// <param name="sender">
        /// object sender
        /// </param>
        /// <param name="e">
        ///  ImageClickEventArgs e
        /// </param>
        protected void imgSelectToDDL_Click(object sender, EventArgs e)
        {
            GridViewRow gRow = (GridViewRow)(sender as Button).NamingContainer;
            // In picker mode, sends the trimmed class of the clicked row to the client function
            // SetValueFWL; JavaScriptStringEncode keeps any quotes in the class from breaking the
            // script.
            string universalCode = this.gvForeignLevy.DataKeys[gRow.RowIndex].Values["CLASS"].ToString().Trim();

            // Client side
            string strClientFWL = "SetValueFWL('" + HttpUtility.JavaScriptStringEncode(universalCode) + "', this);";

            // A second registration with the same type and key in one response is ignored.
            ScriptManager.RegisterStartupScript(this.Page, typeof(GridView), "keyFWLClientBlock", strClientFWL, true);

            this.mvMain.ActiveViewIndex = 0;
        }

        /// <summary>
        /// GridviewRowDataBound
        /// </summary>
        /// <param name="sender">
        ///  object sender
        /// </param>
        /// <param name="e">
        ///  GridViewPageEventArgs e
        /// </param>
        protected void gvForeignLevy_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Adds hover highlighting to each row raised through RowDataBound, header and footer
            // included.
            e.Row.Attributes["onmouseover"] = "this.style.cursor='cursor';this.style.backgroundColor='#FFFF99'";
            e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
        }

        #endregion

        #region [Insert/Update] Block

        #region [Insert/Update] Block
        /// <summary>
        /// Particular details of foreign levy
        /// </summary>
        /// <returns>
        /// return FwLevyDictionary
        /// </returns>
        protected Dictionary<string, object> FwLevyDictionary()
        {
            Dictionary<string, object> dc = new Dictionary<string, object>()
            {
                { "CLASS", this.txtClass.Text.Trim().ToUpper() },
                { "DESCRIPTION", this.txtDescription.Text.Trim().ToUpper() },
                { "DAILY_RATE", Convert.ToDouble(this.txtDailyRate.Text.Trim()) },
                { "MAX_PER_MTH", Convert.ToDouble(this.txtMaxPerMonth.Text.Trim()) },
                { "CATEGORY", "FWL" },
                { "YEAR", this.year },
                { "PERIOD_PART", this.txtPeriodPart.Text.Trim() }
            };

            return dc;
        }
        #endregion

        #region [Buttons] Block

        /// <summary>
        /// Cancel Button
        /// </summary>
        /// <param name="sender">
        /// object sender
        /// </param>
        /// <param name="e">
        ///  EventArgs e
        /// </param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // When editing, the page shown in ddlPages is kept; after Add New the grid was emptied
            // and ddlPages cleared, so the default startcount of 1 is used.
            if (this.btnAddNew.CommandArgument == string.Empty)
            {
                this.startcount = this.ddlPages.SelectedIndex + 1;
            }

            this.mvMain.ActiveViewIndex = 0;

            this.OpenDB();

            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            this.Search();

            this.CloseDB();
            // The AddNew marker is cleared only after Search has run.
            this.btnAddNew.CommandArgument = string.Empty;

            this.UserAccess();
        }

        /// <summary>
        /// Button SaveAndViewList
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        /// EventArgs e
        /// </param>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            // Inserts when the AddNew marker is set and otherwise updates the record whose ID is
            // in hfID, then returns to the list.
            this.OpenDB();

            if (this.btnAddNew.CommandArgument == "AddNew")
            {
                try
                {
                    Dictionary<string, object> data = this.FwLevyDictionary();
                    // The insert's audit rows are generated before the insert itself; a failed
                    // insert rolls back and returns, leaving the form open.
                    this.AuditTrailInsert();
                    if (!this.adtSetup.InsertForeignLevy(ref this.DbConn, true, data))
                    {
                        WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }

                    this.lblSuccessMessage.Text = "SAVE SUCCESSFUL.";
                    WebUtil.MsgBox.SaveSuccess(this.Page);

                    // Clearing the marker ends add mode, so the next save is an update.
                    this.btnAddNew.CommandArgument = string.Empty;
                }
                catch (Exception ex)
                {
                    WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                }
            }
            else
            {
                try
                {
                    // update
                    if (this.hfID.Value == string.Empty)
                    {
                        this.id = (int)this.gvForeignLevy.DataKeys[0].Values[0];
                    }
                    else
                    {
                        this.id = this.hfID.Value.ToInt();
                    }

                    Dictionary<string, object> keys = new Dictionary<string, object>();
                    // The key value is passed as a string here, whereas DeleteForeignLevy is given
                    // the int.
                    keys.Add("ID", this.id.ToString());

                    Dictionary<string, object> data = this.FwLevyDictionary();

                    // The update's audit rows are generated before UpdateForeignLevy is called.
                    this.AuditTrailUpdate(this.id);

                    if (!this.adtSetup.UpdateForeignLevy(ref this.DbConn, true, data, keys))
                    {
                        WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }

                    WebUtil.MsgBox.UpdateSuccess(this.Page);
                    this.lblSuccessMessage.Text = "UPDATE SUCCESSFUL.";

                    this.Clear();
                    WebUtil.MsgBox.UpdateSuccess(this.Page);
                }
                catch (Exception ex)
                {
                    WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                    this.DbConn.TransRollback();
                    this.CloseDB();
                    return;
                }
            }

            // The cached count is dropped, and Search below stores a fresh one that includes any
            // inserted row.
            ViewState["rowcount"] = null;
            this.mvMain.ActiveViewIndex = 0;

            if (this.sQueryString == "1")
            {
                this.ddlPageSize.Visible = false;
                this.psize = 10;
            }
            else
            {
                this.psize = Convert.ToInt16(this.ddlPageSize.SelectedValue);
            }

            // startcount is at its default of 1, so the list opens on page 1, and after an edit
            // the class held in hfCode is reselected.
            this.Search();
            this.CloseDB();

            this.UserAccess();
        }

        /// <summary>
        /// btnSaveAndAddAnother_Click
        /// </summary>
        /// <param name="sender">
        /// Object sender
        /// </param>
        /// <param name="e">
        /// EventArgs e
        /// </param>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            // This is the insert-only counterpart: it changes no data unless AddNew is set, and it
            // leaves the marker set so the next save inserts again.
            this.OpenDB();

            if (this.btnAddNew.CommandArgument == "AddNew")
            {
                try
                {
                    Dictionary<string, object> data = this.FwLevyDictionary();
                    this.AuditTrailInsert();
                    if (!this.adtSetup.InsertForeignLevy(ref this.DbConn, true, data))
                    {
                        WebUtil.MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                        this.DbConn.TransRollback();
                        this.CloseDB();
                        return;
                    }

                    this.lblSuccessMessage.Text = "SAVE SUCCESSFUL.";
                    // The form is reset to its defaults and focus returns to the class box for the
                    // next entry; the grid is not rebound here.
                    this.Clear();
                    WebUtil.MsgBox.SaveSuccess(this.Page);
                }
                catch (Exception ex)
                {
                    WebUtil.MsgBox.ErrPrompt(this.Page, ex.Message);
                }
            }

            this.CloseDB();
            ScriptManager1.SetFocus(this.txtClass.ClientID);

            // The cached count is dropped so that no stale total remains in ViewState for the next
            // list refresh.
            ViewState["rowcount"] = null;

            this.UserAccess();
        }
        #endregion
        #endregion
        #endregion

        #endregion
    }
}
