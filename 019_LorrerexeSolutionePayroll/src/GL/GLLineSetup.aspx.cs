/*
 * Lists GL lines in a grid and lets the user add, edit, delete and generate them, moving between a
 * list view (index 0) and an entry view (index 1) of mvMain. The GLID value is read on the first
 * request and kept in ViewState, and it chooses one of three data paths. "GARVOVAN" and
 * "WELREVIK"/"YORK" go through GLAdapter on a DbConn that is opened and closed around each call;
 * any other value goes through the GLBALClient service with the access token. The same branch
 * decides which report columns and entry fields are shown. Handlers that change data rebind the
 * grid, and UserAccess in PreRender then sets the edit and delete cells from the user's rights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.GLService;
using Lorrerex.WebUtil;
namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLLineSetup : EPayrollBasePage
    {
        /// <summary>
        /// Given a new instance before each adapter call, so no adapter state carries over from one
        /// call or request to the next.
        /// </summary>
        Lorrerex.eSolution.ePayroll.Adapter.GLAdapter glAdapter;
        private Lorrerex.PayrollCore.BusinessLogic.AUDIT auditmain;
        /// <summary>
        /// Set on every Page_Load and used by the service calls in the handlers; BindGridview,
        /// gvGLLine_Sorting and auditRecord each use their own local token instead.
        /// </summary>
        private BO.AccessToken accesstoken;
        private Lorrerex.eSolution.ePayroll.AuditService.AuditBALClient AuditBAL = new AuditService.AuditBALClient();
        private Lorrerex.eSolution.ePayroll.Adapter.EmployeeAdapter adtEmp = new Adapter.EmployeeAdapter();
        /// <summary>
        /// Filled by GetCODE only on the first request; empty on postbacks.
        /// </summary>
        private string GLCODE = string.Empty;
        /// <summary>
        /// Page fields start empty on every request, so GLID is saved in ViewState on first load
        /// and restored from it on each postback; all branching on GLID depends on that round trip.
        /// </summary>
        private string GLID = string.Empty;
        /// <summary>
        /// Holds the hfID value taken when a row is selected for editing.
        /// </summary>
        string sId = "";
        int startcount = 1;
        int rowcount = 0;
        int pagesize = 0;
        int pagecount = 0;

        #region "Page Load"
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing login or database token sends the user to the timeout page;
            // Response.Redirect(string) ends the response, so the rest of the load does not run.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
                Response.Redirect("/" + DataUtil.PathUtil.GetSolutionName() + "/timeout.html");

            // Writes the session country into the hidden input so the rendered page carries it.
            this.chkcountry.Value = EPayrollSession.Country;

            accesstoken = GetAccessToken();

            if (!IsPostBack)
            {
                // The first-request work below reads through DbConn, so the connection is opened
                // here and closed after the grid is bound.
                OpenDB();

                // get company code
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                glAdapter.GetCODE(ref DbConn, ref GLCODE);
                GLID = GLCODE;
                ViewState["GLID"] = GLID;

                // Must run after GLID is known, because the columns and entry fields it shows
                // depend on it.
                RenderCustomizedItems();

                BindGridview();

                // In the list view, SelectedIndex -1 clears any highlighted row.
                if (this.mvMain.ActiveViewIndex == 0)
                {
                    this.gvGLLine.SelectedIndex = -1;
                }
                CloseDB();
            }

            if (IsPostBack) GLID = Convert.ToString(ViewState["GLID"]);
            // Trim lets a code padded with trailing spaces still match, so the Generate button is
            // hidden for that code.
            if (GLID.Trim() == "CYVITRA") this.btnGenerate.Visible = false;

            this.btnSaveAndAddAnother.Visible = true;

            if (this.mvMain.ActiveViewIndex == 0)
                this.gvGLLine.SelectedIndex = -1;

            this.css3menu1.Visible = true;
            // A query string of param=1 hides the menu; the same value also keeps grid column 1
            // visible in HideSelectColumn and fixes the list height in PreRender.
            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"] == "1")
                {
                    this.css3menu1.Visible = false;
                }

            }

            ScriptManager1.SetFocus(txtDescription.ClientID);
            btnSaveAndAddAnother.Visible = true;
            LoadValidationDialog(370, false);
            HideSelectColumn();
            btnSaveAndAddAnother.Visible = true;
            // Runs on every load, so the tblNew header is the default; click handlers run after
            // Page_Load and can switch it to tblModify in the same request.
            ShowNewHeader(true);
        }

        /// <summary>
        /// PreRender runs after the click handlers, so UserAccess applies to whatever rows those
        /// handlers bound.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"].Trim() == "1")
                {
                    // With param=1 the list container gets a fixed 270px height.
                    divGLLineSetup.Style.Add("height", "270px !important;");
                }
            }
            UserAccess();
        }
        #endregion

        #region "Method"
        /// <summary>
        /// tblNew and tblModify are always shown as opposites: true shows tblNew and hides
        /// tblModify, and false does the reverse.
        /// </summary>
        protected void ShowNewHeader(bool b)
        {
            this.tblNew.Visible = b;
            this.tblModify.Visible = !b;
        }


        /// <summary>
        /// Loads GL lines from the source chosen by GLID and binds them. The missing report columns
        /// are added empty, so every source offers the same set of report columns to the grid.
        /// Column visibility is then set after binding, and the count label is refreshed.
        /// </summary>
        private void BindGridview()
        {
            BO.AllowanceSetup boEmp = new BO.AllowanceSetup();
            List<BO.AllowanceSetup> lstEmps = new List<BO.AllowanceSetup>();
            GLBALClient glclient = new GLBALClient();
            BO.AccessToken accesstoken = GetAccessToken();

            // GARVOVAN data has its own sorting column and lacks the group columns, so only
            // REPORT_GROUP and REPORT_ORDER are added.
            if (GLID == "GARVOVAN")
            {
                OpenDB();
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                if (!glAdapter.OpenTable_GARVOVAN(ref DbConn, "Result"))
                {
                    // On an adapter failure the error is shown and the method returns before
                    // DataBind, so the grid and the count label keep their earlier content.
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable dtResult = DbConn.dbDataSet.Tables["Result"];
                dtResult.Columns.Add("REPORT_GROUP", typeof(string));
                dtResult.Columns.Add("REPORT_ORDER", typeof(string));

                gvGLLine.DataSource = dtResult;
                CloseDB();
            }
            else if (GLID == "WELREVIK" | GLID == "YORK")
            {
                OpenDB();
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                if (!glAdapter.OpenTable_WELREVIK(ref DbConn, "Result"))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                DataTable dtResult = DbConn.dbDataSet.Tables["Result"];
                dtResult.Columns.Add("Report_Sorting", typeof(string));
                gvGLLine.DataSource = dtResult;
                CloseDB();
            }
            else
            {
                // The service path uses no DbConn and takes the first table of the returned
                // DataSet, then adds all three report columns.
                DataTable dtResult = glclient.GetGLLINE(accesstoken).Tables[0];
                dtResult.Columns.Add("Report_Sorting", typeof(string));
                dtResult.Columns.Add("REPORT_GROUP", typeof(string));
                dtResult.Columns.Add("REPORT_ORDER", typeof(string));
                gvGLLine.DataSource = dtResult;
            }
            gvGLLine.DataBind();

            // Columns are matched on exact header text. GARVOVAN keeps REPORT SORTING visible,
            // WELREVIK/YORK keep REPORT GROUP BY and GROUP SORTING, and every other code hides all
            // three.
            if (GLID == "GARVOVAN")
            {
                foreach (DataControlField DC in gvGLLine.Columns)
                {
                    if (DC.HeaderText == "REPORT GROUP BY" || DC.HeaderText == "GROUP SORTING")
                        DC.Visible = false;
                }
            }
            else if (GLID == "WELREVIK" || GLID == "YORK")
            {
                foreach (DataControlField DC in gvGLLine.Columns)
                {
                    if (DC.HeaderText == "REPORT SORTING")
                        DC.Visible = false;
                }
            }
            else
            {
                foreach (DataControlField DC in gvGLLine.Columns)
                {
                    if (DC.HeaderText == "REPORT SORTING" || DC.HeaderText == "REPORT GROUP BY" || DC.HeaderText == "GROUP SORTING")
                        DC.Visible = false;
                }
            }
            string front = "";
            if (Request.QueryString["param"] != null)
            {
                front = Request.QueryString["param"].Trim();
            }
            accesstoken = null;
            // Closes the service client that was opened for the service path.
            glclient.Close();
            // Counts the rows now in gvGLLine; for example, 12 bound lines show "Total Record(s)
            // Count: 12".
            lblTotalCount.Text = "Total Record(s) Count: " + gvGLLine.Rows.Count.ToString();
        }

        /// <summary>
        /// Applies the session's access rights to the Add button and to the edit and delete cells.
        /// It only acts when the session token exists, the service code is not CBM, RENNEFEN or
        /// COND, and a row with NODE_ID 20100 exists. In every other case the controls keep their
        /// current state.
        /// </summary>
        private void UserAccess()
        {
            DataTable dtuacs = null;
            if ((EPayrollToken)Session["EPayrollToken"] != null)
            {
                dtuacs = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtuacs);
                GLBALClient glClient = new GLBALClient();
                // Asks the service for the code again rather than using the ViewState GLID, and
                // this local variable hides the field.
                string GLID = glClient.GetCODE(accesstoken);
                if (GLID != "CBM" && GLID != "RENNEFEN" && GLID != "COND")
                {
                    dv.RowFilter = "NODE_ID = '20100'";

                    // Only the first matching row's flags are used.
                    if (dv != null && dv.Count > 0)
                    {
                        // Each flag is compared with "T" exactly; any other value, including empty
                        // or lower case, counts as no right.
                        if (dv[0]["ALLOW_ADD"].ToString() == "T")
                        {
                            btnAddNew.Visible = true;
                        }
                        else
                        {
                            btnAddNew.Visible = false;
                        }
                        if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                        {
                            // Cell 3 of each row is tied to ALLOW_DELETE; without the right it is
                            // disabled, greyed and given an "Access Denied" tooltip.
                            for (int i = 0; i < gvGLLine.Rows.Count; i++)
                            {
                                gvGLLine.Rows[i].Cells[3].Enabled = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < gvGLLine.Rows.Count; i++)
                            {
                                gvGLLine.Rows[i].Cells[3].Enabled = false;
                                gvGLLine.Rows[i].Cells[3].ToolTip = "Access Denied";
                                gvGLLine.Rows[i].Cells[3].BackColor = System.Drawing.Color.Gray;
                            }
                        }
                        if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                        {
                            // Cell 2 of each row is tied to ALLOW_EDIT, with the same disabled,
                            // grey and tooltip treatment when the right is missing.
                            for (int i = 0; i < gvGLLine.Rows.Count; i++)
                            {
                                gvGLLine.Rows[i].Cells[2].Enabled = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < gvGLLine.Rows.Count; i++)
                            {
                                gvGLLine.Rows[i].Cells[2].Enabled = false;
                                gvGLLine.Rows[i].Cells[2].ToolTip = "Access Denied";
                                gvGLLine.Rows[i].Cells[2].BackColor = System.Drawing.Color.Gray;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column 0 is hidden whenever the grid has columns. Column 1 stays visible only when param
        /// trims to "1": "?param=1" keeps it, while "?param=2" or no param hides it.
        /// </summary>
        private void HideSelectColumn()
        {
            if (gvGLLine.Columns.Count > 0)
            {
                gvGLLine.Columns[0].Visible = false;
            }
            if (Request.QueryString["param"] != null)
            {
                if (Request.QueryString["param"].Trim() != "1")
                {
                    if (gvGLLine.Columns.Count > 0)
                    {
                        gvGLLine.Columns[1].Visible = false;
                    }
                }
            }
            else
            {
                if (gvGLLine.Columns.Count > 0)
                {
                    gvGLLine.Columns[1].Visible = false;
                }
            }
        }


        private void btnEnableDisableNoData(bool enable)
        {
            btnCancel.Enabled = enable;
        }



        /// <summary>
        /// Sets the first-load column and entry-field layout for GLID. The first block hides all
        /// three report columns for every code except GARVOVAN, which keeps REPORT SORTING and gets
        /// the sorting entry field. The second block then shows the two group columns again for
        /// WELREVIK/YORK, so it must stay after the first block, or those columns would end up
        /// hidden.
        /// </summary>
        private void RenderCustomizedItems()
        {
            if (GLID != "GARVOVAN")
            {
                foreach (DataControlField DC in gvGLLine.Columns)
                {
                    if (DC.HeaderText == "REPORT SORTING" || DC.HeaderText == "REPORT GROUP BY" || DC.HeaderText == "GROUP SORTING")
                        DC.Visible = false;
                }
            }

            else
            {
                foreach (DataControlField DC in gvGLLine.Columns)
                {
                    if (DC.HeaderText == "REPORT GROUP BY" || DC.HeaderText == "GROUP SORTING")
                        DC.Visible = false;
                }
                lblReportSorting.Visible = true;
                txtSoring.Visible = true;
            }

            if (GLID == "WELREVIK" || GLID == "YORK")
            {
                foreach (DataControlField DC in gvGLLine.Columns)
                {
                    if (DC.HeaderText == "REPORT GROUP BY" || DC.HeaderText == "GROUP SORTING")
                        DC.Visible = true;
                }
                // Only WELREVIK and YORK get the report group drop-down and the group sorting text
                // box.
                lblReportGroupBy.Visible = true;
                ddlReportGroup.Visible = true;

                lblReportGroupSorting.Visible = true;
                txtGroupSorting.Visible = true;
            }
        }

        private void Clear()
        {
        }



        /// <summary>
        /// Loads one GL line by ID into the entry fields. The adapter paths fill their extra fields
        /// and set hfID only when a row comes back, so an empty result leaves the fields as they
        /// were. The service path always sets hfID and copies the description into
        /// txtOldDescription.
        /// </summary>
        protected void GetDescByID(int ID)
        {
            if (GLID == "GARVOVAN")
            {
                OpenDB();
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                if (!glAdapter.GetByID_GARVOVAN(ref DbConn, ID.ToString().Trim(), "GLLINE"))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (DbConn.dbDataSet.Tables["GLLINE"] != null)
                {
                    if (DbConn.dbDataSet.Tables["GLLINE"].Rows.Count != 0)
                    {
                        DataRow DR = DbConn.dbDataSet.Tables["GLLINE"].Rows[0];
                        // DESC and REPORT_SORTING must exist in the returned table; values are
                        // trimmed before display.
                        txtDescription.Text = DR["DESC"].ToString().Trim();
                        txtSoring.Text = DR["REPORT_SORTING"].ToString().Trim();
                        hfID.Value = ID.ToString().Trim();
                    }
                }
                CloseDB();
            }
            else if (GLID == "WELREVIK" | GLID == "YORK")
            {
                OpenDB();
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                if (!glAdapter.GetByID_GARVOVAN(ref DbConn, ID.ToString().Trim(), "GLLINE"))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (DbConn.dbDataSet.Tables["GLLINE"] != null)
                {
                    if (DbConn.dbDataSet.Tables["GLLINE"].Rows.Count != 0)
                    {
                        DataRow DR = DbConn.dbDataSet.Tables["GLLINE"].Rows[0];
                        txtDescription.Text = DR["DESC"].ToString().Trim();
                        txtGroupSorting.Text = DR["REPORT_ORDER"].ToString().Trim();
                        // The stored REPORT_GROUP has to match an item value in ddlReportGroup for
                        // the selection to take.
                        ddlReportGroup.SelectedValue = DR["REPORT_GROUP"].ToString().Trim();
                        hfID.Value = ID.ToString().Trim();
                    }
                }
                CloseDB();
            }
            else
            {
                GLBALClient glclient = new GLBALClient();
                txtDescription.Text = glclient.GetGLLINEDescByID(ID.ToString(), accesstoken);
                // Keeps the loaded description so an audit entry can record the value before the
                // edit.
                txtOldDescription.Text = txtDescription.Text;
                hfID.Value = ID.ToString();
            }
        }
        #endregion

        #region "Actions"

        /// <summary>
        /// Returns to the list with fresh data. Clearing CommandArgument means a later save is
        /// treated as an update unless Add New is pressed again.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            BindGridview();
            this.mvMain.ActiveViewIndex = 0;
            this.btnAddNew.CommandArgument = "";
            if (this.mvMain.ActiveViewIndex == 0)
            {
                this.gvGLLine.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Inserts when CommandArgument is "AddNew" (set by Add New or Save and Add Another);
        /// otherwise it updates the line whose ID is in hfID. The finally block always resets
        /// rowcount, shows the list and rebinds, whatever the path took.
        /// </summary>
        protected void btnSaveAndViewList_Click(object sender, EventArgs e)
        {
            int result = 0;
            GLBALClient glclient = new GLBALClient();
            glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
            try
            {
                if (this.btnAddNew.CommandArgument == "AddNew")
                {
                    if (GLID == "GARVOVAN")
                    {
                        OpenDB();
                        result = glAdapter.GLLineInsert(ref DbConn, txtDescription.Text, txtSoring.Text);
                        CloseDB();
                    }
                    else if (GLID == "WELREVIK" | GLID == "YORK")
                    {
                        OpenDB();
                        result = glAdapter.GLLineInsert(ref DbConn, txtDescription.Text, ddlReportGroup.SelectedValue, txtGroupSorting.Text);
                        CloseDB();
                    }
                    else
                        result = glclient.GLLineInsert(txtDescription.Text, accesstoken);
                    // Insert result codes: 1 shows a duplicate warning, 2 audits the change and
                    // shows success, and any other value shows no message.
                    if (result == 1)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate record.", false, null);
                    }
                    else if (result == 2)
                    {
                        auditRecord("UPDATE", txtOldDescription.Text, txtDescription.Text, "GLLine", "DESCRIPTION", "");
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                }
                else
                {
                    int id = 0;
                    if (hfID.Value == string.Empty)
                    {
                        // With no ID in hfID, the first grid row's first data key is cast to int,
                        // so the grid must hold rows whose first key is an int.
                        id = (int)gvGLLine.DataKeys[0].Values[0];
                    }
                    else
                    {
                        id = Convert.ToInt32(hfID.Value);
                    }
                    if (GLID == "GARVOVAN")
                    {
                        OpenDB();
                        // The update is described as a column-to-value map plus a WHERE map on ID;
                        // GARVOVAN writes Desc and Report_Sorting.
                        Dictionary<string, object> Table = new Dictionary<string, object>();
                        Table.Add("Desc", txtDescription.Text.Trim());
                        Table.Add("Report_Sorting", txtSoring.Text.Trim());

                        Dictionary<string, object> WC = new Dictionary<string, object>();
                        WC.Add("ID", id);
                        // The return on failure still runs the finally block, so the list view is
                        // shown and rebound after the error prompt.
                        if (!glAdapter.GLLine_UpdateTable(ref DbConn, true, Table, WC))
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        CloseDB();
                    }
                    else if (GLID == "WELREVIK" | GLID == "YORK")
                    {
                        OpenDB();
                        // WELREVIK/YORK write Desc, Report_Group and Report_Order for the same ID.
                        Dictionary<string, object> Table = new Dictionary<string, object>();
                        Table.Add("Desc", txtDescription.Text.Trim());
                        Table.Add("Report_Group", ddlReportGroup.SelectedValue.Trim());
                        Table.Add("Report_Order", txtGroupSorting.Text.Trim());


                        Dictionary<string, object> WC = new Dictionary<string, object>();
                        WC.Add("ID", id);
                        if (!glAdapter.GLLine_UpdateTable(ref DbConn, true, Table, WC))
                        {
                            MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        CloseDB();
                    }
                    else
                        glclient.GLLineUpdate(id.ToString(), txtDescription.Text, accesstoken);
                    // Success is shown here for every update path that did not return early,
                    // including the service update, whose result is not checked.
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Update);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.ViewState["rowcount"] = null;
                this.mvMain.ActiveViewIndex = 0;
                BindGridview();
            }
            if (this.mvMain.ActiveViewIndex == 0)
            {
                this.gvGLLine.SelectedIndex = -1;
            }


        }

        /// <summary>
        /// Inserts only when CommandArgument is "AddNew", then stays in the entry view ready for
        /// the next line. The fields are cleared and CommandArgument is set back to "AddNew", so
        /// the next save inserts again. The grid is not rebound here.
        /// </summary>
        protected void btnSaveAndAddAnother_Click(object sender, EventArgs e)
        {
            int result = 0;
            GLBALClient glclient = new GLBALClient();
            glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
            if (this.btnAddNew.CommandArgument == "AddNew")
            {
                try
                {
                    if (GLID == "GARVOVAN")
                    {
                        OpenDB();
                        result = glAdapter.GLLineInsert(ref DbConn, txtDescription.Text, txtSoring.Text);
                        CloseDB();
                    }
                    else if (GLID == "WELREVIK" | GLID == "YORK")
                    {
                        OpenDB();
                        result = glAdapter.GLLineInsert(ref DbConn, txtDescription.Text, ddlReportGroup.SelectedValue.Trim(), txtGroupSorting.Text.Trim());
                        CloseDB();
                    }
                    else
                        result = glclient.GLLineInsert(txtDescription.Text, accesstoken);
                    // Same result codes as the list save: 1 means duplicate and 2 means success
                    // with an INSERT audit.
                    if (result == 1)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Duplicate record.", false, null);
                    }
                    else if (result == 2)
                    {
                        auditRecord("INSERT", "", txtDescription.Text, "GLLine", "DESCRIPTION", "");
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    Clear();
                    ScriptManager1.SetFocus(txtDescription.ClientID);
                    this.ViewState["rowcount"] = null;
                }

            }
            if (this.mvMain.ActiveViewIndex == 0)
            {
                this.gvGLLine.SelectedIndex = -1;
            }
            ShowNewHeader(false);
            txtDescription.Text = string.Empty;
            txtSoring.Text = string.Empty;
            txtGroupSorting.Text = string.Empty;
            // Resets the drop-down to its first group value, which must exist among the items.
            ddlReportGroup.SelectedValue = "1.Payroll - P&L";
            this.btnAddNew.CommandArgument = "AddNew";
        }

        /// <summary>
        /// Switches to the entry view for a new line. The grid is bound to null so it holds no
        /// rows, and only the fields that the current GLID uses are reset.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            this.mvMain.ActiveViewIndex = 1;
            this.gvGLLine.DataSource = null;
            this.gvGLLine.DataBind();
            this.gvGLLine.Enabled = true;
            Clear();
            ShowNewHeader(false);
            txtDescription.Text = string.Empty;
            if (GLID == "GARVOVAN")
                txtSoring.Text = string.Empty;
            else if (GLID == "WELREVIK" || GLID == "YORK")
            {
                ddlReportGroup.SelectedValue = "1.Payroll - P&L";
                txtGroupSorting.Text = string.Empty;
            }
            this.btnAddNew.CommandArgument = "AddNew";
        }

        /// <summary>
        /// Deletes the line whose ID is in hfID through the service for every GLID. Result 0 means
        /// it could not be deleted, 1 means GL Setup already uses it, and any other value means
        /// success. The early returns still pass through the finally block, which rebinds the grid.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {
            int result = 0;

            GLBALClient glclient = new GLBALClient();
            try
            {
                result = glclient.GLLineDelete(this.hfID.Value, accesstoken);
                if (result == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "GL Line cannot delete.", false, null);
                    return;
                }
                else if (result == 1)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "GL Line cannot delete. Already used by GL Setup.", false, null);
                    return;
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    this.txtDescription.Text = string.Empty;
                }

            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                BindGridview();
            }
        }

        /// <summary>
        /// Reads ID, DESC and FORMULA_CODE from the clicked row's data keys and queues a call to
        /// the client SetValue function once the document is ready. Each value goes through
        /// JavaScriptStringEncode so quotes cannot break the script literal. FORMULA_CODE uses
        /// Convert.ToString, so a null key becomes an empty string.
        /// </summary>
        protected void imgSelectToDDL_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // The sender must be a Button inside a grid row, whose NamingContainer gives the row
            // index.
            GridViewRow gvRow = (GridViewRow)btn.NamingContainer;
            string ALLOW_CODE = gvGLLine.DataKeys[gvRow.RowIndex].Values["ID"].ToString().Trim();
            string DESC = gvGLLine.DataKeys[gvRow.RowIndex].Values["DESC"].ToString().Trim();
            string FORMULA_CODE = Convert.ToString(gvGLLine.DataKeys[gvRow.RowIndex].Values["FORMULA_CODE"]).Trim();
            ALLOW_CODE = HttpUtility.HtmlDecode(ALLOW_CODE);
            string jsfn = " $(document).ready(function() { SetValue('" + HttpUtility.JavaScriptStringEncode(ALLOW_CODE) + "','" + HttpUtility.JavaScriptStringEncode(DESC) + "','" + HttpUtility.JavaScriptStringEncode(FORMULA_CODE) + "'); });";
            // Registered under the fixed key "keyAllowClientBlock", so only one such block is
            // emitted per page for this type and key.
            ScriptManager.RegisterClientScriptBlock(Page, typeof(GridView), "keyAllowClientBlock", jsfn, true);
            this.mvMain.ActiveViewIndex = 0;
        }

        protected void imgSelect_Click(object sender, EventArgs e)
        {
            this.btnAddNew.CommandArgument = "";
            sId = hfID.Value;
            GetDescByID(sId.ToInt());
            btnSaveAndAddAnother.Visible = false;
            UserAccess();
            this.mvMain.ActiveViewIndex = 1;
            ShowNewHeader(false);
        }

        /// <summary>
        /// Sends the first grid row's values to SetValue; an empty grid returns at once. This
        /// handler reads the ALLOW_CODE key instead of ID.
        /// </summary>
        protected void btnHiddenSearch_OnClick(object sender, EventArgs e)
        {
            if (gvGLLine.Rows.Count == 0)
                return;
            string ALLOW_CODE = gvGLLine.DataKeys[0].Values["ALLOW_CODE"].ToString().Trim();
            string DESC = gvGLLine.DataKeys[0].Values["DESC"].ToString().Trim();
            string FORMULA_CODE = gvGLLine.DataKeys[0].Values["FORMULA_CODE"].ToString().Trim();
            ALLOW_CODE = HttpUtility.HtmlDecode(ALLOW_CODE);
            string jsfn = " $(document).ready(function() { SetValue('" + HttpUtility.JavaScriptStringEncode(ALLOW_CODE) + "','" + HttpUtility.JavaScriptStringEncode(DESC) + "','" + HttpUtility.JavaScriptStringEncode(FORMULA_CODE) + "'); });";
            ScriptManager.RegisterClientScriptBlock(Page, typeof(GridView), "keyAllowClientBlock", jsfn, true);
        }

        /// <summary>
        /// Generates GL lines for the login period through the service, writes a GENERATE audit
        /// entry, rebinds and reports success; no result from the generate call is checked.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            GLBALClient GLClient = new GLBALClient();
            BO.Period boP = new BO.Period();
            boP.Value = LoginSession.Period;
            GLClient.GLLineGenerate(boP, accesstoken);
            auditRecord("GENERATE", "", "", "GLLINE", "GLLINe", "Generate GL Line from ALLOWANCE DESCRIPTION");
            BindGridview();
            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
        }

        /// <summary>
        /// Reloads from the same source as BindGridview and sorts by the clicked expression, always
        /// ascending; e.SortDirection is not read. For example, "ID" gives the sort string "ID
        /// ASC". Column visibility and the count label are left as they were.
        /// </summary>
        protected void gvGLLine_Sorting(object sender, GridViewSortEventArgs e)
        {
            BO.AccessToken accesstoken = GetAccessToken();
            GLBALClient glclient = new GLBALClient();
            DataTable dt;
            if (GLID == "GARVOVAN")
            {
                OpenDB();
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                if (!glAdapter.OpenTable_GARVOVAN(ref DbConn, "Result"))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                dt = DbConn.dbDataSet.Tables["Result"];
                dt.Columns.Add("REPORT_GROUP", typeof(string));
                dt.Columns.Add("REPORT_ORDER", typeof(string));
                CloseDB();
            }
            else if (GLID == "WELREVIK" | GLID == "YORK")
            {
                OpenDB();
                glAdapter = new Lorrerex.eSolution.ePayroll.Adapter.GLAdapter();
                if (!glAdapter.OpenTable_WELREVIK(ref DbConn, "Result"))
                {
                    MsgBox.ErrPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                dt = DbConn.dbDataSet.Tables["Result"];
                dt.Columns.Add("Report_Sorting", typeof(string));
                CloseDB();
            }
            else
            {
                dt = glclient.GetGLLINE(accesstoken).Tables[0];
                dt.Columns.Add("Report_Sorting", typeof(string));
                dt.Columns.Add("REPORT_GROUP", typeof(string));
                dt.Columns.Add("REPORT_ORDER", typeof(string));
            }
            DataView dv = dt.DefaultView;
            // The sort expression is placed directly into the DataView sort string, so it must
            // name a column of the loaded table.
            dv.Sort = string.Format("{0} {1}", e.SortExpression, "ASC");
            gvGLLine.DataSource = dv;
            gvGLLine.DataBind();
        }
        #endregion

        /// <summary>
        /// Builds one audit entry with the login period, cycle, user ID and the current server
        /// time, and sends it through AuditBAL using a fresh access token.
        /// </summary>
        private void auditRecord(string operation, string oldValue, string newValue, string tableName, string field, string description)
        {
            BO.AccessToken accesstoken = GetAccessToken();

            BO.Audit bo = new BO.Audit();
            bo.Period.Value = LoginSession.Period;
            bo.Cycle.Code = LoginSession.Cycle;
            bo.Operation = operation;
            bo.OldValue = oldValue;
            bo.NewValue = newValue;
            bo.TableName = tableName;
            bo.FieldName = field;
            bo.User.UserID = EPayrollSession.sUserId;
            bo.TranStamp = DateTime.Now;
            bo.Otherdesciption = description;
            AuditBAL.InsertAuditMain(bo, accesstoken);
        }
    }
}
