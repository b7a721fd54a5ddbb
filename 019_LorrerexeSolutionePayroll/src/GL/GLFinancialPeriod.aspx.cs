/*
 * Maintains GL financial periods, each made of a calendar year, a calendar month and a FIN_PERIOD
 * code, through a grid and a popup form. Each handler opens the shared DbConn, calls GLAdapter and
 * closes the connection again. After each change, RenderGLFinancialPeriod reloads the grid and
 * keeps its table in ViewState. The save button's text doubles as the form's mode: RowEditing sets
 * it to "Update", and a successful update or a cancel sets it back to "Save".
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Adapter;
using AjaxControlToolkit;
using System.Data.SqlClient;
using System.Web;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLFinancialPeriod : EPayrollBasePage
    {
        /// <summary>
        /// Created fresh by each handler before use, so no adapter state carries between requests.
        /// </summary>
        private GLAdapter glAdapter;

        /// <summary>
        /// User id written as CREATED_BY or CHANGED_BY; the EPayrollToken's id is preferred, and
        /// the LoginToken's employee number is used when that id is empty.
        /// </summary>
        string epayrollUserID = string.Empty;
        string userID = string.Empty;        

        protected void Page_Load(object sender, EventArgs e)
        {
            if (((EPayrollToken)Session["EPayrollToken"]) != null)
                epayrollUserID = ((EPayrollToken)Session["EPayrollToken"]).SUserId;

            if (((LoginToken)Session["LoginToken"]) != null)
                userID = ((LoginToken)Session["LoginToken"]).EmpNo;

            if (string.IsNullOrEmpty(epayrollUserID))
                epayrollUserID = userID;

            if (!Page.IsPostBack)
            {
                // The grid is loaded from the database only on the first request.
                OpenDB();
                RenderGLFinancialPeriod();                
                CloseDB();
            }
        }

        /// <summary>
        /// Inserts or updates one period from the popup form, depending on whether the button reads
        /// "Update". Values are trimmed before they go into the column dictionary.
        /// </summary>
        protected void btnAddGLFinancialPeriod_Click(object sender, EventArgs e)
        {
            glAdapter = new GLAdapter();
            Dictionary<string, object> columns = new Dictionary<string, object>();
            columns.Add("CALENDAR_YEAR", txtGLCalendarYear.Text.Trim());
            columns.Add("CALENDAR_MONTH", ddlGLCalendarMonth.SelectedValue.Trim());
            columns.Add("FIN_PERIOD", txtFinanicalPeriod.Text.Trim());
            OpenDB();
    
            // Any text other than "Update" means a new row, such as "Save" after a cancel.
            if (btnAddGLFinancialPeriod.Text != "Update")
            {
                columns.Add("CREATED_BY", epayrollUserID);
                columns.Add("CREATED_DATE", glAdapter.GetTodayDateTimeFormat());

                //check duplicate [FIN_PERIOD]
                if (!glAdapter.GLFinancialPeriod_CheckDuplicateFIN_PERIOD(ref DbConn, columns))
                {
                    // The check returns false when this FIN_PERIOD is already used. The error goes
                    // to both the prompt and the popup label, and the popup is reopened so the
                    // entry can be corrected.
                    string errMsg = "The specified GL Financial Period already exists for [FIN_PERIOD] [" + txtFinanicalPeriod.Text + "].";
                    MsgBox.ErrPrompt(this.Page, errMsg);
                    lblAddNewErrMsg.Text = errMsg + "       ";
                    txtFinanicalPeriod.Enabled = true;
                    mpeGLFinancialPeriod.Show();
                    CloseDB();
                    return;
                }

                //check duplicate [CALENDAR_YEAR] and [CALENDAR_MONTH]
                if (!glAdapter.GLFinancialPeriod_CheckDuplicateYearAndMonth(ref DbConn, columns))
                {
                    // Same handling when the year and month pair is already taken; the message
                    // shows the month's display text, not its value.
                    string errMsg = "The specified GL Financial Period already exists for [CALENDAR_YEAR] [" + txtGLCalendarYear.Text + "] And [CALENDAR_MONTH] [" + ddlGLCalendarMonth.SelectedItem.Text + "].";
                    MsgBox.ErrPrompt(this.Page, errMsg);
                    lblAddNewErrMsg.Text = errMsg + "       ";
                    txtFinanicalPeriod.Enabled = true;
                    mpeGLFinancialPeriod.Show();
                    CloseDB();
                    return;
                }

                bool bResult = false;

                // The insert runs only after both duplicate checks have passed.
                bResult = glAdapter.GLFinancialPeriod_SaveTable(ref DbConn, true, columns);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    MsgBox.SaveSuccess(this.Page);
                }
            }
            else
            {
                columns.Add("CHANGED_BY", epayrollUserID);
                columns.Add("CHANGED_DATE", glAdapter.GetTodayDateTimeFormat());

                // FIN_PERIOD is locked while editing, so it still names the edited row. The year
                // and month in the condition are the stored values loaded when editing began.
                Dictionary<string, object> condition = new Dictionary<string, object>();
                // Convert.ToString gives an empty string if editing never stored these ViewState
                // values.
                condition.Add("CALENDAR_YEAR", Convert.ToString(ViewState["EditCalendarYear"]));
                condition.Add("CALENDAR_MONTH", Convert.ToString(ViewState["EditCalendarMonth"]));
                condition.Add("FIN_PERIOD", txtFinanicalPeriod.Text.Trim());

                bool bResult = false;

                bResult = glAdapter.GLFinancialPeriod_UpdateTable(ref DbConn, true, columns, condition);
                if (!bResult)
                {
                    MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Insert mode returns only after a successful update; on failure the button keeps
                // reading "Update".
                btnAddGLFinancialPeriod.Text = "Save";
                MsgBox.UpdateSuccess(this.Page);
            }
            // Shared success path: unlock FIN_PERIOD, redraw the grid with the saved data and
            // empty the form.
            txtFinanicalPeriod.Enabled = true;
            RenderGLFinancialPeriod();            
            ClearControls();
            CloseDB();
        }

        /// <summary>
        /// Takes the comma-separated values posted by the checkboxes named chkIDelete; for example,
        /// "4,9" deletes ID 4 and then ID 9. For each ID it first looks up the row's FIN_PERIOD and
        /// adds it to the delete condition, or adds an empty string when the lookup fails or finds
        /// no row.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (Request.Params["chkIDelete"] != null)
            {
                String dele = Request.Params["chkIDelete"].ToString();
                String[] deletelist = dele.Split(new Char[] { ',' });
                int l_deletevalue = 0;

                for (int i = 0; i < deletelist.Length; i++)
                {
                    l_deletevalue = int.Parse(deletelist[i]);

                    Dictionary<string, object> condition = new Dictionary<string, object>();
                    condition.Add("ID", l_deletevalue);
                    
                    glAdapter = new GLAdapter();
                    if (glAdapter.GLFinancialPeriod_GetByID(ref DbConn, "GL_FinPeriod", condition))
                    {
                        DataTable resultTable = (DataTable)DbConn.dbDataSet.Tables["GL_FinPeriod"];
                        if (resultTable != null && resultTable.Rows.Count > 0)
                        {                            
                            condition.Add("FIN_PERIOD", resultTable.Rows[0]["FIN_PERIOD"]);
                        }
                        else
                        {
                            condition.Add("FIN_PERIOD", "");
                        }
                    }
                    else
                    {
                        condition.Add("FIN_PERIOD", "");
                    }

                    // A failed delete shows the error and closes the connection inside
                    // GLFinPeriod_Delete, then leaves the handler, so the remaining IDs are not
                    // processed.
                    if (!GLFinPeriod_Delete(ref DbConn, glAdapter, condition))
                        return;
                }
                MsgBox.DeletSuccess(this.Page);
                RenderGLFinancialPeriod();
            }
            else
            {
                // Reached when no checkbox was ticked, since the browser then posts no chkIDelete
                // value.
                MsgBox.MsgPrompt(this.Page, "Select one of the record to select.");
            }
            CloseDB();
        }

        /// <summary>
        /// Leaves edit mode without saving anything.
        /// </summary>
        protected void btnCancelGLFinancialPeriod_Click(object sender, EventArgs e)
        {
            ClearControls();

            btnAddGLFinancialPeriod.Text = "Save";
            txtFinanicalPeriod.Enabled = true;
        }

        /// <summary>
        /// Uses the grid's data key as FIN_PERIOD to load the row into the form and shows the
        /// popup. The stored year and month are kept in ViewState for the update's condition.
        /// </summary>
        protected void gvGLFinPeriod_RowEditing(object sender, GridViewEditEventArgs e)
        {
            string strID = gvGLFinPeriod.DataKeys[e.NewEditIndex].Value.ToString();
            Dictionary<string, object> columns = new Dictionary<string, object>();
            columns["FIN_PERIOD"] = strID;
            glAdapter = new GLAdapter();

            OpenDB();

            if (!glAdapter.GLFinancialPeriod_GetByFinancialPeriod(ref DbConn, "GLFinPeriod", columns))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();                
            }
            else
            {
                if (DbConn.dbDataSet.Tables["GLFinPeriod"] != null)
                {
                    if (DbConn.dbDataSet.Tables["GLFinPeriod"].Rows.Count != 0)
                    {
                        DataRow dr = DbConn.dbDataSet.Tables["GLFinPeriod"].Rows[0];
                        txtFinanicalPeriod.Text = dr["FIN_PERIOD"].ToString().Trim();
                        txtGLCalendarYear.Text = dr["CALENDAR_YEAR"].ToString().Trim();                        
                        ViewState["EditCalendarYear"] = dr["CALENDAR_YEAR"].ToString().Trim();
                        ViewState["EditCalendarMonth"] = dr["CALENDAR_MONTH"].ToString().Trim();
                        ddlGLCalendarMonth.SelectedValue = dr["CALENDAR_MONTH"].ToString().Trim();

                        btnAddGLFinancialPeriod.Text = "Update";
                        txtFinanicalPeriod.Enabled = false;

                        mpeGLFinancialPeriod.Show();
                    }
                }
                CloseDB();
                // Cancelling the grid event keeps the grid out of its own inline edit mode; this
                // happens only when the load succeeded.
                e.Cancel = true;
            }
        }

        protected void gvGLFinPeriod_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Hover highlighting is added to every row the grid creates, header and footer
            // included.
            e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#FFFF99'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=''");
        }

        /// <summary>
        /// Needs DbConn already open; callers open and close it around the call. The table is
        /// stored in ViewState through TempTable and then bound to the grid.
        /// </summary>
        private void RenderGLFinancialPeriod()
        {
            glAdapter = new GLAdapter();
            bool isHaveData = false;
            isHaveData = glAdapter.GetGLFinancialPeriod(ref DbConn, "GL_FinPeriod");
            if (!isHaveData)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
            }
            else
            {
                TempTable = (DataTable)DbConn.dbDataSet.Tables["GL_FinPeriod"];
                gvGLFinPeriod.DataSource = TempTable;
                gvGLFinPeriod.DataBind();
            }
        }

        /// <summary>
        /// ViewState copy of the grid's table. When ViewState holds none, the getter reloads it
        /// from the database, because RenderGLFinancialPeriod fills it through the setter.
        /// </summary>
        private DataTable TempTable
        {
            get
            {
                //Just in case the ViewState is null, that we re-load it.
                if (this.ViewState["GL_FinPeriod"] == null)
                {
                    OpenDB();
                    RenderGLFinancialPeriod();                    
                    CloseDB();
                }
                return (DataTable)this.ViewState["GL_FinPeriod"];
            }
            set
            {
                this.ViewState["GL_FinPeriod"] = value;
            }
        }    

        private void ClearControls()
        {
            // Sets the month back to the item with value "1" and empties the text fields and
            // messages; the button's mode is left to the caller.
            ddlGLCalendarMonth.SelectedValue = "1";
            txtGLCalendarYear.Text = "";
            txtFinanicalPeriod.Text = "";
            lblAddNewErrMsg.Text = "";
            lblAddNewMsg.Text = "";            
        }

        /// <summary>
        /// Deletes rows matching the ID and FIN_PERIOD condition. On failure it shows the adapter's
        /// error and closes the connection itself, so the caller only has to return.
        /// </summary>
        private bool GLFinPeriod_Delete(ref DbUtil.DbConnect DbConn, GLAdapter glAdapter, Dictionary<string, object> condition)
        {
            if (!glAdapter.GLFinancialPeriod_DeleteTable(ref DbConn, false, condition))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            return true;
        }
    }
}
