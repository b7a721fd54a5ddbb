/*
 * Maintains the mappings from cost centre codes to department and category codes for the GL
 * module, shown in an editable grid (gvCstDepCatMapping) backed by the GLCstDepCatMapping service.
 * Saved rows are loaded once and cached in ViewState as TempTable, which the prefix search filters
 * in memory. Add and delete first copy the grid's current control values into a fresh table so
 * unsaved edits survive the rebind. New rows get negative IDs, and Save inserts any row whose ID
 * is not positive and updates the rest. Two paged pickers, for department ("DEP") and category
 * ("CAT") codes, write the chosen code back into the grid row that opened them, keeping their
 * paging state in ViewState between postbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DataUtil;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.GLCstDepCatMappingService;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLCstDepCatCodeMapping : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// Cached copy of the mappings last loaded from the service, kept in ViewState under
        /// "GLCstDepCat". Reading it while it is null calls BindCstDepCatCodeMappingData, which
        /// reloads the data and sets the property again. So a read can also rebind the grid and
        /// reset its cost centre dropdowns as a side effect.
        /// </summary>
        private DataTable TempTable
        {
            get
            {
                if(ViewState["GLCstDepCat"] == null)
                {
                    BindCstDepCatCodeMappingData();
                }
                return (DataTable)ViewState["GLCstDepCat"];
            }
            set
            {
                ViewState["GLCstDepCat"] = value;
            }
        }
        /// <summary>
        /// Counter for the temporary IDs of unsaved rows. Because it is static, one counter is
        /// shared by every instance of this page in the process, so the negative IDs keep falling
        /// across requests and users rather than restarting.
        /// </summary>
        private static int seqId;
        private Adapter.GLAdapter glAdapter;

        /// <summary>
        /// Paging state for the department picker. Instance fields are re-created on every request,
        /// so startcount_depcode is 1 again on each postback unless a handler restores it from
        /// ViewState. Only pcount and startcount are restored that way, and only in
        /// Paginate_depcode.
        /// </summary>
        private int rowcount_depcode = 0;
        private int psize_depcode = 0;
        private int pstart_depcode = 0;
        private int pend_depcode = 0;
        private int pcount_depcode = 0;
        private int startcount_depcode = 1;

        /// <summary>
        /// Paging state for the category picker, which follows the same per-request rules as the
        /// department fields above: startcount is 1 on each postback unless Paginate_catcode
        /// restores it.
        /// </summary>
        int rowcount_catcode = 0;
        int psize_catcode = 0;
        int pstart_catcode = 0;
        int pend_catcode = 0;
        int pcount_catcode = 0;
        int startcount_catcode = 1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The grid is loaded from the service only on the first request. On postbacks it is
            // rebuilt from its own view state, so edits typed into it are kept.
            if (!IsPostBack)
            {
                BindCstDepCatCodeMappingData();
            }
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                // The current grid rows, including unsaved edits, are copied into a new table
                // before the blank row is added. Binding only the blank row would throw away what
                // the user has typed.
                DataTable dtCstDepCatMapping = CreateEmptyGLCstDepCatMappingTable();
                ReRenderGridViewData(ref dtCstDepCatMapping);
                DataRow drCstDepCatMapping = dtCstDepCatMapping.NewRow();
                // The blank row gets the next negative ID. Because that ID is not positive, Save
                // inserts the row and Delete drops it without calling the service.
                drCstDepCatMapping["ID"] = GetSequenceId();
                dtCstDepCatMapping.Rows.Add(drCstDepCatMapping);
                gvCstDepCatMapping.DataSource = dtCstDepCatMapping;
                gvCstDepCatMapping.DataBind();
                // DataBind re-creates the row controls, so each cost centre dropdown is set again
                // from the COSTCENTRE_CODE of its table row.
                BindDDLCostCentreCodes(dtCstDepCatMapping);
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user in a message box with its stack trace instead
                // of being rethrown.
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message + "\r\n" + ex.StackTrace, false);
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                bool success = false;
                bool allDeleted = true;
                // The IDs of the ticked rows arrive as one comma-separated form field named
                // chkIDelete. When no box is ticked, the field is absent and the user gets a
                // warning.
                if (this.Request.Params["chkIDelete"] != null)
                {
                    String chkIDelete = (String)this.Request.Params["chkIDelete"];

                    String[] arrCheckBoxValue = chkIDelete.Split(',');
                    int id = -1;
                    for (int i = 0; i < arrCheckBoxValue.Length; i++)
                    {
                        // int.Parse throws on text that is not a number, and the outer catch then
                        // reports it. Deletes made before that point in the loop stay done.
                        id = int.Parse(arrCheckBoxValue[i]);
                        if (id > 0)
                        {
                            GLCstDepCatMappingBALClient glCstDepCatMappingBal = new GLCstDepCatMappingBALClient();
                            success = glCstDepCatMappingBal.Delete(new BO.GLCstDepCatMapping() { ID = id }, GetAccessToken());
                        }
                        else
                        {
                            // A row whose ID is zero or negative has never been saved, so there is
                            // nothing to delete on the service and it counts as deleted.
                            success = true;
                        }
                        if (!success)
                        {
                            allDeleted = false;
                        }
                    }

                    // The cached table is cleared so the next search reloads it from the service.
                    TempTable = null;

                    // allDeleted is true only when every ID in the list was deleted.
                    if (allDeleted)
                    {
                        DataTable dtCstDepCatMapping = CreateEmptyGLCstDepCatMappingTable();
                        // The deleted IDs are passed as string exclusions. Each grid row whose
                        // lblId text equals one of them is left out, and every other row keeps its
                        // edited values.
                        ReRenderGridViewData(ref dtCstDepCatMapping, new List<string>(arrCheckBoxValue));
                        gvCstDepCatMapping.DataSource = dtCstDepCatMapping;
                        gvCstDepCatMapping.DataBind();
                        BindDDLCostCentreCodes(dtCstDepCatMapping);
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Failed to delete the records. Please consult system support team or administrator.", false);
                    }
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Select one of the record to delete.", false);
                }
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message + "\r\n" + ex.StackTrace, false);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try 
	        { 
                // Nothing is saved when the grid has no rows, and in that case no message is
                // shown.
                if(gvCstDepCatMapping != null && gvCstDepCatMapping.Rows.Count > 0)
                {
                    String alert = "";
                    // Each row's insert or update can add text to alert through the ref parameter.
                    // Any text at all is treated as a warning, and only a message-free run counts
                    // as success.
                    bool success = SaveCstDepCatMapping(gvCstDepCatMapping, ref alert);

                    if(alert != "")
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, alert, false);
                    }
                    else
                    {
                        if (success)
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
                            // After a successful save the grid is reloaded from the service. This
                            // replaces the negative IDs of new rows with their stored IDs and
                            // refreshes TempTable.
                            BindCstDepCatCodeMappingData();
                        }
                        else
                        {
                            MsgBoxPayroll(this.Page, MessageIcon.Error, alert, false);
                        }
                    }
                }
	        }
	        catch (Exception ex)
	        {
                MsgBoxPayroll(this.Page, MessageIcon.Error, ex.Message + "\r\n " + ex.StackTrace, false);
	        }
        }

        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string strSearch = txtSearch.Text.Trim();
                // An empty search reloads everything from the service rather than filtering the
                // cached table.
                if (strSearch == string.Empty)
                {
                    BindCstDepCatCodeMappingData();
                }
                else
                {
                    // Single quotes are doubled because the value is placed inside a quoted
                    // DataView RowFilter literal. For example, O'Neil becomes O''Neil, and with
                    // the trailing % the filter keeps codes that start with that text.
                    string filterValue = strSearch.Replace("'", "''");
                    // Reading TempTable may reload it from the service if the cache was cleared,
                    // for example after a delete.
                    DataView dv = new DataView(TempTable);
                    if (ddlSearchBy.SelectedValue == "DEPARTMENT_CODE")
                    {
                        dv.RowFilter = string.Format("[DEPARTMENT_CODE] LIKE '{0}%' ", filterValue);
                        gvCstDepCatMapping.DataSource = dv;
                        gvCstDepCatMapping.DataBind();
                    }
                    else if (ddlSearchBy.SelectedValue == "CATEGORY_CODE")
                    {
                        dv.RowFilter = string.Format("[CATEGORY_CODE] LIKE '{0}%' ", filterValue);
                        gvCstDepCatMapping.DataSource = dv;
                        gvCstDepCatMapping.DataBind();
                    }
                    else if (ddlSearchBy.SelectedValue == "COSTCENTRE_CODE")
                    {
                        dv.RowFilter = string.Format("[COSTCENTRE_CODE] LIKE '{0}%' ", filterValue);
                        gvCstDepCatMapping.DataSource = dv;
                        gvCstDepCatMapping.DataBind();
                    }

                    // The dropdowns are set from the filtered rows so that each one lines up with
                    // the row now shown at the same index.
                    BindDDLCostCentreCodes(dv.ToTable());
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #region GLCostDepCatMapping Controls

        ///<summary>
        /// Create an empty DataTable
        /// </summary>
        /// <returns>DataTable</returns>
        protected DataTable CreateEmptyGLCstDepCatMappingTable()
        {
            // The columns are untyped, so ID is held as text. This matches the way
            // ReRenderGridViewData copies values out of the grid's labels and text boxes.
            DataTable dt = new DataTable("GL_CST_DEP_CAT_MAPPING");
            dt.Columns.AddRange(new DataColumn[]{
                    new DataColumn("ID"),
                    new DataColumn("COSTCENTRE_CODE"),
                    new DataColumn("DEPARTMENT_CODE"),
                    new DataColumn("CATEGORY_CODE"),
                    }
            );
            return dt;
        }
        /// <summary>
        /// Copies each grid row's current control values (the ID label, the cost centre dropdown
        /// and the two code text boxes) into dtCstDepCatMapping, in grid order. Rows whose ID text
        /// appears in excludeIds are skipped. A row made with NewRow stays detached until Rows.Add,
        /// so the skipped rows never enter the table.
        /// </summary>
        private void ReRenderGridViewData(ref DataTable dtCstDepCatMapping, List<String> excludeIds = null)
        {
            if (gvCstDepCatMapping != null && gvCstDepCatMapping.Rows.Count > 0)
            {
                foreach (GridViewRow gvRow in gvCstDepCatMapping.Rows)
                {
                    DataRow drCstDepCatMapping = dtCstDepCatMapping.NewRow();

                    //existing gv data handling
                    Label lblId = (Label)gvRow.FindControl("lblId");

                    if (excludeIds != null && excludeIds.Contains(lblId.Text))
                    {
                        continue;
                    }

                    DropDownList ddlCostCentreCode = (DropDownList)gvRow.FindControl("ddlCostCentreCode");
                    TextBox txtDepartmentCode = (TextBox)gvRow.FindControl("txtDepartmentCode");
                    TextBox txtCategoryCode = (TextBox)gvRow.FindControl("txtCategoryCode");
                    
                    drCstDepCatMapping["ID"] = lblId.Text;
                    drCstDepCatMapping["COSTCENTRE_CODE"] = ddlCostCentreCode.SelectedValue;
                    drCstDepCatMapping["DEPARTMENT_CODE"] = txtDepartmentCode.Text;
                    drCstDepCatMapping["CATEGORY_CODE"] = txtCategoryCode.Text;

                    dtCstDepCatMapping.Rows.Add(drCstDepCatMapping);
                }
            }
        }
        /// <summary>
        /// Gets the new sequence id for the gridview dummy record.
        /// </summary>
        /// <returns></returns>
        protected static int GetSequenceId()
        {
            // Decrements before returning, so on a fresh counter the first call gives -1, then -2,
            // and so on. The value is always below zero, which is how unsaved rows are told apart.
            seqId--;
            return seqId;
        }
        /// <summary>
        /// Saves the cost department category mapping.
        /// </summary>
        /// <param name="gvCstDepCatMapping">The gv cst dep cat mapping.</param>
        /// <param name="msg">The MSG.</param>
        /// <returns></returns>
        private bool SaveCstDepCatMapping(GridView gvCstDepCatMapping, ref String msg)
        {
            if (gvCstDepCatMapping != null)
            {
                GLCstDepCatMappingBALClient bal = new GLCstDepCatMappingBALClient();
                foreach (GridViewRow gvRow in gvCstDepCatMapping.Rows)
                {
                    Label lblId = (Label)gvRow.FindControl("lblId");
                    DropDownList ddlCostCentreCode = (DropDownList)gvRow.FindControl("ddlCostCentreCode");
                    TextBox txtCategoryCode = (TextBox)gvRow.FindControl("txtCategoryCode");
                    TextBox txtDepartmentCode = (TextBox)gvRow.FindControl("txtDepartmentCode");

                    // The ID comes from the row's label text. A row with a positive ID is updated,
                    // and any other ID, including the negative ones of new rows, is inserted.
                    // Codes are trimmed, but the cost centre value is taken as selected.
                    BO.GLCstDepCatMapping CDCM = new BO.GLCstDepCatMapping() { ID = int.Parse(lblId.Text), CostCentreCode = ddlCostCentreCode.SelectedValue, DepartmentCode = txtDepartmentCode.Text.Trim(), CategoryCode = txtCategoryCode.Text.Trim() };
                    if (CDCM.ID > 0)
                        bal.Update(CDCM, GetAccessToken(), ref msg);
                    else
                        bal.Insert(CDCM, GetAccessToken(), ref msg);
                }

                // Messages from every row pile up in msg, so a single failing row makes the whole
                // save report false, even though the other rows have already been sent.
                if (msg.Trim() == "")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Binds the cost department category mapping data.
        /// </summary>
        private void BindCstDepCatCodeMappingData()
        {
            GLCstDepCatMappingBALClient bal = new GLCstDepCatMappingBALClient();
            // An empty GLCstDepCatMapping is passed as the filter, and only the first table of the
            // returned DataSet is used.
            DataTable dtAccMap = bal.Load(new BO.GLCstDepCatMapping(), GetAccessToken()).Tables[0];
            gvCstDepCatMapping.DataSource = dtAccMap;
            gvCstDepCatMapping.DataBind();
            // The cache is refreshed here, so every full reload also resets what the search
            // filters against.
            TempTable = dtAccMap;
            BindDDLCostCentreCodes(dtAccMap);
        }
        /// <summary>
        /// Sets each grid row's cost centre dropdown to the trimmed COSTCENTRE_CODE of the table
        /// row at the same index. This depends on the grid having just been bound from this table,
        /// or from rows in the same order. Nothing is done when the grid has no rows.
        /// </summary>
        private void BindDDLCostCentreCodes(DataTable dtCstDepCatMapping)
        {
            if (gvCstDepCatMapping != null && gvCstDepCatMapping.Rows.Count > 0)
            {
                for (int gvIndex = 0; gvIndex < dtCstDepCatMapping.Rows.Count; gvIndex++)
                {
                    DropDownList ddlCostCentreCode = (DropDownList)gvCstDepCatMapping.Rows[gvIndex].FindControl("ddlCostCentreCode");
                    ddlCostCentreCode.SelectedValue = dtCstDepCatMapping.Rows[gvIndex]["COSTCENTRE_CODE"].ToString().Trim();
                }
            }
        }
        
        #endregion GLCostDepCatMapping Controls

        #region Cost Centre Controls
        ///<summary>
        /// Loads the cost centre codes with an empty first row.
        /// </summary>
        /// <returns>DataTable</returns>
        protected DataTable LoadCostCentreCode()
        {
            CodeBALClient codeBal = new CodeBALClient();
            List<Code> _col = new List<Code>();
            Code param = new Code();
            // Cost centre codes are requested by category "CST" for the session's country and
            // customised company, both upper-cased, with SORTBY set to "DESC".
            param.Category.Code = "CST";
            param.COUNTRY = EPayrollSession.Country.ToStringTrim().ToUpper();
            param.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();
            param.SORTBY = "DESC";
            _col = codeBal.LoadAllCodeByCategory(param, GetAccessToken());

            if (_col != null && _col.Count > 0)
            {
                foreach (Code obj_col in _col)
                {
                    // The description is rewritten to show the code first. For example, code A1
                    // with description Admin becomes "[A1] - Admin".
                    obj_col.DESC = "[" + obj_col.CODE + "] - " + obj_col.DESC;
                }
            }

            DataTable dt = _col.ToTable<Code>();

            if (dt == null)
            {
                dt = new DataTable();
            }

            // A blank row is put at index 0 so that a list bound to this table offers an empty
            // first choice, matching rows with no cost centre.
            DataRow emptyRow = dt.NewRow();
            emptyRow["CODE"] = string.Empty;
            emptyRow["DESC"] = string.Empty;
            dt.Rows.InsertAt(emptyRow, 0);

            return dt;

        }

        #endregion

        #region Department Controls
        protected void imgDep_Click(object sender, EventArgs ex)
        {
            System.Web.UI.WebControls.Button b = sender as System.Web.UI.WebControls.Button;
            // The button sits in a cell of a mapping grid row, so its grandparent is that
            // GridViewRow.
            System.Web.UI.WebControls.GridViewRow row = (System.Web.UI.WebControls.GridViewRow)(b.Parent.Parent as System.Web.UI.WebControls.GridViewRow);
            // The target control and row index are stored in ViewState because the code is chosen
            // on a later postback, when gvDepCode_SelectedIndexChanged uses them to find the text
            // box to fill.
            this.ViewState["gvDepCode_TargetControlID"] = "txtDepartmentCode";
            this.ViewState["gvCstDepCatMapping_RowIndex"] = row.RowIndex;
            // Search and sort are reset, and startcount_depcode is still 1 on this request, so the
            // picker always opens on page 1 of an unfiltered list.
            ClearControls_depcode();
            OpenDB();
            gvDepCode_DataBind();
            CloseDB();
            mpeDepCode.Show();
        }
        protected void ddlSortyBy_depcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            // startcount_depcode is not restored from ViewState here, so a change of sort order
            // goes back to page 1.
            gvDepCode_DataBind();
            CloseDB();
            mpeDepCode.Show();
        }
        protected void txtSearch_depcode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Both branches do the same thing: gvDepCode_DataBind reads the text box itself,
                // and an empty box means no search filter. Paging goes back to page 1.
                if (txtSearch_depcode.Text == string.Empty)
                {
                    OpenDB();
                    gvDepCode_DataBind();
                    CloseDB();
                }
                else
                {
                    OpenDB();
                    gvDepCode_DataBind();
                    CloseDB();
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                mpeDepCode.Show();
                txtSearch_depcode.Focus();
            }
        }
        protected void gvDepCode_DataBound(object sender, EventArgs e)
        {
            // gvDepCode holds only the rows of one page, so PageIndex is used here only to mark
            // the current page in the page list and in the button states. This handler runs during
            // DataBind inside gvDepCode_DataBind, after GetPage_depcode has set pcount_depcode on
            // the same request.
            gvDepCode.PageIndex = startcount_depcode - 1;
            if (ddlPages_depcode != null)
            {
                ddlPages_depcode.Items.Clear();
                for (int p = 0; p < pcount_depcode; p++)
                {
                    int id = p + 1;
                    System.Web.UI.WebControls.ListItem l = new System.Web.UI.WebControls.ListItem(id.ToString(), id.ToString());
                    ddlPages_depcode.Items.Add(l);

                    if (p == gvDepCode.PageIndex)
                        l.Selected = true;
                }
            }
            if (lblPageCount_depcode != null)
                lblPageCount_depcode.Text = pcount_depcode.ToString();

            btnFirst_depcode.Enabled = true;
            btnFirst_depcode.CssClass = "moveFirst";
            btnPrevious_depcode.Enabled = true;
            btnPrevious_depcode.CssClass = "movePrevious";
            btnLast_depcode.Enabled = true;
            btnLast_depcode.CssClass = "moveLast";
            btnNext_depcode.Enabled = true;
            btnNext_depcode.CssClass = "moveNext";

            // One page disables all four buttons. Otherwise the first page disables First and
            // Previous, and the last page disables Last and Next. For example, with 3 pages and
            // PageIndex 2, only First and Previous stay enabled.
            if (ddlPages_depcode.Items.Count == 1)
            {
                btnFirst_depcode.Enabled = false;
                btnFirst_depcode.CssClass = "moveFirstBw";
                btnPrevious_depcode.Enabled = false;
                btnPrevious_depcode.CssClass = "movePreviousBw";
                btnLast_depcode.Enabled = false;
                btnLast_depcode.CssClass = "moveLastBw";
                btnNext_depcode.Enabled = false;
                btnNext_depcode.CssClass = "moveNextBw";
            }
            else
            {
                if (gvDepCode.PageIndex == 0)
                {
                    btnFirst_depcode.Enabled = false;
                    btnFirst_depcode.CssClass = "moveFirstBw";
                    btnPrevious_depcode.Enabled = false;
                    btnPrevious_depcode.CssClass = "movePreviousBw";
                    btnLast_depcode.Enabled = true;
                    btnLast_depcode.CssClass = "moveLast";
                    btnNext_depcode.Enabled = true;
                    btnNext_depcode.CssClass = "moveNext";
                }
                if ((gvDepCode.PageIndex + 1) == pcount_depcode)
                {
                    btnLast_depcode.Enabled = false;
                    btnLast_depcode.CssClass = "moveLastBw";
                    btnNext_depcode.Enabled = false;
                    btnNext_depcode.CssClass = "moveNextBw";
                    btnFirst_depcode.Enabled = true;
                    btnFirst_depcode.CssClass = "moveFirst";
                    btnPrevious_depcode.Enabled = true;
                    btnPrevious_depcode.CssClass = "movePrevious";
                }
            }
        }
        protected void gvDepCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The code comes from the selected row's CODE data key and goes into the
            // txtDepartmentCode box of the mapping grid row saved in ViewState when the picker was
            // opened.
            String gvTextValue = gvDepCode.DataKeys[gvDepCode.SelectedIndex]["CODE"].ToString();
            TextBox myTextBox = gvCstDepCatMapping.Rows[this.ViewState["gvCstDepCatMapping_RowIndex"].ToInt()].FindControl("txtDepartmentCode") as TextBox;

            if (this.ViewState["gvDepCode_TargetControlID"].ToString() == "txtDepartmentCode")
                myTextBox.Text = gvTextValue;
        }
        protected void ddlPageSize_depcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvDepCode.EditIndex >= 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }

            // The rows shown per page are set by GetPage_depcode from ddlPageSize_depcode, and
            // startcount is 1 on this request, so the list goes back to page 1 at the new size.
            gvDepCode.PageSize = (int)Convert.ToInt16(ddlPageSize_depcode.SelectedValue);
            OpenDB();
            gvDepCode_DataBind();
            CloseDB();
            mpeDepCode.Show();
        }
        protected void Paginate_depcode(object sender, CommandEventArgs e)
        {
            mpeDepCode.Show();
            if (gvDepCode.EditIndex >= 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }
            psize_depcode = Convert.ToInt16(ddlPageSize_depcode.SelectedValue);

            // The page count and current page are restored from ViewState because the fields were
            // re-created at their defaults for this request.
            if (this.ViewState["pcount_depcode"] != null)
                pcount_depcode = (int)this.ViewState["pcount_depcode"];
            if (this.ViewState["startcount_depcode"] != null)
                startcount_depcode = (int)this.ViewState["startcount_depcode"];

            // current is zero-based. For example, with 4 pages and startcount 2, "next" moves to
            // 3, while at 4 "next" leaves the page unchanged and "prev" at 1 does the same.
            int current = startcount_depcode - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount_depcode = 1;
                    break;
                case "prev":
                    if (current > 0)
                    {
                        startcount_depcode--;
                    }
                    break;
                case "next":
                    if (current < (pcount_depcode - 1))
                    {
                        startcount_depcode++;
                    }

                    break;
                case "last":
                    // When no rows were found, pcount is 0, so the page stays at 1.
                    startcount_depcode = Math.Max(pcount_depcode, 1);
                    break;
            }

            OpenDB();
            gvDepCode_DataBind();
            CloseDB();
        }
        protected void ddlPages_depcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvDepCode.EditIndex >= 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }
            psize_depcode = Convert.ToInt16(ddlPageSize_depcode.SelectedValue);
            // The page list holds the values 1 to pcount in order, so the selected index plus one
            // is the page number.
            startcount_depcode = ddlPages_depcode.SelectedIndex + 1;
            OpenDB();
            gvDepCode_DataBind();
            CloseDB();
            mpeDepCode.Show();

        }

        private void ClearControls_depcode()
        {
            txtSearch_depcode.Text = "";
            ddlSortyBy_depcode.SelectedIndex = 0;
            ddlSearchBy_depcode.SelectedIndex = 0;
        }
        private void gvDepCode_DataBind()
        {
            CodeBALClient codeBal = new CodeBALClient();
            List<Code> _col = new List<Code>();
            List<Code> percol = new List<Code>();
            DataTable dt = new DataTable();
            Code param = new Code();

            // GetSearchParam returns an empty string when the box is empty, and in that case no
            // search fields are set on the request.
            string strSearch = GetSearchParam(txtSearch_depcode.Text);
            if (strSearch != string.Empty)
            {
                param.IsSearch = true;
                // Any search-by value other than "CODE" searches on the description.
                param.SearchBy = ddlSearchBy_depcode.SelectedValue == "CODE" ? "C" : "D";
                if (param.SearchBy == "C")
                    param.CODE = strSearch;
                if (param.SearchBy == "D")
                    param.DESC = strSearch;
            }

            param.Category.Code = "DEP";
            param.COUNTRY = EPayrollSession.Country.ToStringTrim().ToUpper();
            param.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();
            param.SORTBY = ddlSortyBy_depcode.SelectedValue;

            _col = codeBal.LoadAllCodeByCategory(param, GetAccessToken());
            DataTable dtGLCode = _col.ToTable<Code>();

            // The row count is stored before GetPage_depcode runs, because that method reads it
            // back from ViewState to work out the page count.
            this.ViewState["rowcount_depcode"] = dtGLCode.Rows.Count;
            GetPage_depcode();
            // The whole matching list is fetched on every call, and only the slice for the current
            // page is bound.
            gvDepCode.DataSource = RenderDepCodePerPage(dtGLCode, pstart_depcode, pend_depcode);
            gvDepCode.DataBind();
        }
        private DataTable RenderDepCodePerPage(DataTable dt, int pstart_depcode, int pend_depcode)
        {
            DataTable dt_renderCode = new DataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                // The slice is cut from a copy, so dtGLCode is left whole. Null or empty input
                // returns a new table with no columns.
                dt_renderCode = dt.Copy();
                int idx = 0;
                List<DataRow> arrRemove = new List<DataRow>();
                foreach (DataRow dr in dt_renderCode.Rows)
                {
                    if ((idx + 1) < pstart_depcode || (idx + 1) > pend_depcode)
                        arrRemove.Add(dr);
                    idx++;
                }
                // Rows are removed after the loop because taking them out of Rows while
                // enumerating it would break the enumeration. Positions are 1-based: with pstart
                // 21 and pend 30, rows 21 to 30 are kept.
                foreach (DataRow dr in arrRemove)
                {
                    dt_renderCode.Rows.Remove(dr);
                }
            }
            return dt_renderCode;
        }
        private void GetPage_depcode()
        {
            psize_depcode = Convert.ToInt16(ddlPageSize_depcode.SelectedValue);
            if (this.ViewState["rowcount_depcode"] != null)
                rowcount_depcode = (int)this.ViewState["rowcount_depcode"];
            // Integer division followed by a bump for any remainder gives the ceiling. For
            // example, 23 rows at a page size of 10 gives 23 / 10 = 2, remainder 3, so 3 pages.
            // The page size must not be zero for this division.
            pcount_depcode = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount_depcode / psize_depcode)));
            if ((rowcount_depcode % psize_depcode) != 0)
                pcount_depcode++;
            this.ViewState["pcount_depcode"] = pcount_depcode;
            // For example, page 3 at a size of 10 gives pstart 21 and pend 30. A short last page
            // simply has fewer rows in that range.
            pstart_depcode = (startcount_depcode - 1) * psize_depcode + 1;
            pend_depcode = pstart_depcode - 1 + psize_depcode;
            this.ViewState["startcount_depcode"] = startcount_depcode;
            lblFoundRecord_depcode.Text = rowcount_depcode.ToString() + " Record found.";
        }

        #endregion
        #region Category Controls
        protected void imgCat_Click(object sender, EventArgs ex)
        {
            System.Web.UI.WebControls.Button b = sender as System.Web.UI.WebControls.Button;
            // Works like imgDep_Click, but for the category picker. It records txtCategoryCode and
            // the row index so that gvCatCode_SelectedIndexChanged can fill the right box.
            System.Web.UI.WebControls.GridViewRow row = (System.Web.UI.WebControls.GridViewRow)(b.Parent.Parent as System.Web.UI.WebControls.GridViewRow);
            this.ViewState["gvCatCode_TargetControlID"] = "txtCategoryCode";
            this.ViewState["gvCstDepCatMapping_RowIndex"] = row.RowIndex;
            ClearControls_catcode();
            OpenDB();
            gvCatCode_DataBind();
            CloseDB();
            mpeCatCode.Show();
        }
        protected void ddlSortyBy_catcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            gvCatCode_DataBind();
            CloseDB();
            mpeCatCode.Show();
        }
        protected void txtSearch_catcode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The two branches are the same. gvCatCode_DataBind applies the search text itself
                // and shows page 1.
                if (txtSearch_catcode.Text == string.Empty)
                {
                    OpenDB();
                    gvCatCode_DataBind();
                    CloseDB();
                }
                else
                {
                    OpenDB();
                    gvCatCode_DataBind();
                    CloseDB();
                }
            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                mpeCatCode.Show();
                txtSearch_catcode.Focus();
            }
        }
        protected void gvCatCode_DataBound(object sender, EventArgs e)
        {
            // The same page-list and button-state logic as the department picker, using
            // pcount_catcode that GetPage_catcode set earlier in this request. With no rows, the
            // page list is empty, so First and Previous are disabled while Next and Last stay
            // enabled.
            gvCatCode.PageIndex = startcount_catcode - 1;
            if (ddlPages_catcode != null)
            {
                ddlPages_catcode.Items.Clear();
                for (int p = 0; p < pcount_catcode; p++)
                {
                    int id = p + 1;
                    System.Web.UI.WebControls.ListItem l = new System.Web.UI.WebControls.ListItem(id.ToString(), id.ToString());
                    ddlPages_catcode.Items.Add(l);

                    if (p == gvCatCode.PageIndex)
                        l.Selected = true;
                }
            }
            if (lblPageCount_catcode != null)
                lblPageCount_catcode.Text = pcount_catcode.ToString();

            btnFirst_catcode.Enabled = true;
            btnFirst_catcode.CssClass = "moveFirst";
            btnPrevious_catcode.Enabled = true;
            btnPrevious_catcode.CssClass = "movePrevious";
            btnLast_catcode.Enabled = true;
            btnLast_catcode.CssClass = "moveLast";
            btnNext_catcode.Enabled = true;
            btnNext_catcode.CssClass = "moveNext";

            if (ddlPages_catcode.Items.Count == 1)
            {
                btnFirst_catcode.Enabled = false;
                btnFirst_catcode.CssClass = "moveFirstBw";
                btnPrevious_catcode.Enabled = false;
                btnPrevious_catcode.CssClass = "movePreviousBw";
                btnLast_catcode.Enabled = false;
                btnLast_catcode.CssClass = "moveLastBw";
                btnNext_catcode.Enabled = false;
                btnNext_catcode.CssClass = "moveNextBw";
            }
            else
            {
                if (gvCatCode.PageIndex == 0)
                {
                    btnFirst_catcode.Enabled = false;
                    btnFirst_catcode.CssClass = "moveFirstBw";
                    btnPrevious_catcode.Enabled = false;
                    btnPrevious_catcode.CssClass = "movePreviousBw";
                    btnLast_catcode.Enabled = true;
                    btnLast_catcode.CssClass = "moveLast";
                    btnNext_catcode.Enabled = true;
                    btnNext_catcode.CssClass = "moveNext";
                }
                if ((gvCatCode.PageIndex + 1) == pcount_catcode)
                {
                    btnLast_catcode.Enabled = false;
                    btnLast_catcode.CssClass = "moveLastBw";
                    btnNext_catcode.Enabled = false;
                    btnNext_catcode.CssClass = "moveNextBw";
                    btnFirst_catcode.Enabled = true;
                    btnFirst_catcode.CssClass = "moveFirst";
                    btnPrevious_catcode.Enabled = true;
                    btnPrevious_catcode.CssClass = "movePrevious";
                }
            }
        }
        protected void gvCatCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The CODE data key of the chosen row is written into the txtCategoryCode box of the
            // mapping grid row saved when the picker was opened.
            String gvTextValue = gvCatCode.DataKeys[gvCatCode.SelectedIndex]["CODE"].ToString();
            TextBox myTextBox = gvCstDepCatMapping.Rows[this.ViewState["gvCstDepCatMapping_RowIndex"].ToInt()].FindControl("txtCategoryCode") as TextBox;

            if (this.ViewState["gvCatCode_TargetControlID"].ToString() == "txtCategoryCode")
                myTextBox.Text = gvTextValue;
        }
        protected void ddlPageSize_catcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvCatCode.EditIndex >= 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }

            // The new size takes effect through GetPage_catcode, and the list goes back to page 1.
            gvCatCode.PageSize = (int)Convert.ToInt16(ddlPageSize_catcode.SelectedValue);
            OpenDB();
            gvCatCode_DataBind();
            CloseDB();
            mpeCatCode.Show();
        }
        protected void Paginate_catcode(object sender, CommandEventArgs e)
        {
            mpeCatCode.Show();
            if (gvCatCode.EditIndex >= 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }
            psize_catcode = Convert.ToInt16(ddlPageSize_catcode.SelectedValue);

            // Restores the page count and current page that GetPage_catcode saved in ViewState on
            // the previous request.
            if (this.ViewState["pcount_catcode"] != null)
                pcount_catcode = (int)this.ViewState["pcount_catcode"];
            if (this.ViewState["startcount_catcode"] != null)
                startcount_catcode = (int)this.ViewState["startcount_catcode"];

            int current = startcount_catcode - 1;
            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount_catcode = 1;
                    break;
                case "prev":
                    if (current > 0)
                    {
                        startcount_catcode--;
                    }
                    break;
                case "next":
                    if (current < (pcount_catcode - 1))
                    {
                        startcount_catcode++;
                    }

                    break;
                case "last":
                    // With no rows, pcount is 0, so "last" stays on page 1.
                    startcount_catcode = Math.Max(pcount_catcode, 1);
                    break;
            }

            OpenDB();
            gvCatCode_DataBind();
            CloseDB();
        }
        protected void ddlPages_catcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvCatCode.EditIndex >= 0)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }
            psize_catcode = Convert.ToInt16(ddlPageSize_catcode.SelectedValue);
            // The page list runs from 1 in order, so the selected index plus one is the page
            // number.
            startcount_catcode = ddlPages_catcode.SelectedIndex + 1;
            OpenDB();
            gvCatCode_DataBind();
            CloseDB();
            mpeCatCode.Show();

        }

        private void ClearControls_catcode()
        {
            txtSearch_catcode.Text = "";
            ddlSortyBy_catcode.SelectedIndex = 0;
            ddlSearchBy_catcode.SelectedIndex = 0;
        }
        private void gvCatCode_DataBind()
        {
            CodeBALClient codeBal = new CodeBALClient();
            List<Code> _col = new List<Code>();
            List<Code> percol = new List<Code>();
            DataTable dt = new DataTable();
            Code param = new Code();

            // The search text is wrapped by GetSearchParam, and an empty box means no search
            // fields are set.
            string strSearch = GetSearchParam(txtSearch_catcode.Text);
            if (strSearch != string.Empty)
            {
                param.IsSearch = true;
                param.SearchBy = ddlSearchBy_catcode.SelectedValue == "CODE" ? "C" : "D";
                if (param.SearchBy == "C")
                    param.CODE = strSearch;
                if (param.SearchBy == "D")
                    param.DESC = strSearch;
            }

            param.Category.Code = "CAT";
            param.COUNTRY = EPayrollSession.Country.ToStringTrim().ToUpper();
            param.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();
            param.SORTBY = ddlSortyBy_catcode.SelectedValue;

            _col = codeBal.LoadAllCodeByCategory(param, GetAccessToken());
            DataTable dtGLCode = _col.ToTable<Code>();

            // The count must be in ViewState before GetPage_catcode reads it.
            this.ViewState["rowcount_catcode"] = dtGLCode.Rows.Count;
            GetPage_catcode();
            gvCatCode.DataSource = RenderCatCodePerPage(dtGLCode, pstart_catcode, pend_catcode);
            gvCatCode.DataBind();
        }
        private DataTable RenderCatCodePerPage(DataTable dt, int pstart_catcode, int pend_catcode)
        {
            DataTable dt_renderCode = new DataTable();
            if (dt != null && dt.Rows.Count > 0)
            {
                // The slice is cut from a copy. Rows outside the 1-based range pstart_catcode to
                // pend_catcode are collected first and then removed.
                dt_renderCode = dt.Copy();
                int idx = 0;
                List<DataRow> arrRemove = new List<DataRow>();
                foreach (DataRow dr in dt_renderCode.Rows)
                {
                    if ((idx + 1) < pstart_catcode || (idx + 1) > pend_catcode)
                        arrRemove.Add(dr);
                    idx++;
                }
                foreach (DataRow dr in arrRemove)
                {
                    dt_renderCode.Rows.Remove(dr);
                }
            }
            return dt_renderCode;
        }
        private void GetPage_catcode()
        {
            psize_catcode = Convert.ToInt16(ddlPageSize_catcode.SelectedValue);
            if (this.ViewState["rowcount_catcode"] != null)
                rowcount_catcode = (int)this.ViewState["rowcount_catcode"];
            // Ceiling of rows over page size. For example, 20 rows at 10 per page gives exactly 2
            // pages with no bump.
            pcount_catcode = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount_catcode / psize_catcode)));
            if ((rowcount_catcode % psize_catcode) != 0)
                pcount_catcode++;
            this.ViewState["pcount_catcode"] = pcount_catcode;
            // The start and end positions here are used by RenderCatCodePerPage, and startcount is
            // saved to ViewState for the next Paginate_catcode.
            pstart_catcode = (startcount_catcode - 1) * psize_catcode + 1;
            pend_catcode = pstart_catcode - 1 + psize_catcode;
            this.ViewState["startcount_catcode"] = startcount_catcode;
            lblFoundRecord_catcode.Text = rowcount_catcode.ToString() + " Record found.";
        }
        #endregion
        protected string GetSearchParam(string searchText)
        {
            string param = string.Empty;

            if (!string.IsNullOrEmpty(searchText))
            {
                // Wraps the trimmed text in percent signs. For example, " abc " becomes "%abc%".
                // Text made only of spaces becomes "%%", which is not empty, so the pickers still
                // treat it as a search. Null or empty text gives an empty string, which means no
                // search.
                param = string.Format("%{0}%", searchText.Trim());
            }

            return param;
        }
    }
}
