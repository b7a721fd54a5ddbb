/*
 * Backs a WebForms page that edits, per company, rows that map a department code to activity, cost
 * centre, order and profit centre codes, all loaded and stored through a GL mapping service
 * client. The grid's controls act as the working copy: adding and deleting rows rebuild a table
 * from those controls so unsaved edits survive a rebind. New rows get negative IDs, which Save and
 * Delete use to choose insert or update and to skip the service. The last table loaded is cached
 * in ViewState for prefix searching. A modal popup lists activity codes page by page, and picking
 * one writes it into the row whose button opened the popup; because the page object is rebuilt on
 * every postback, the popup's paging state lives on only through ViewState.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;


namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLDepActCodeMapping : EPayrollBasePage
    {

        #region --Private--

        /// <summary>
        /// Counter behind GetSequenceId, giving each added row a negative ID so it is told apart
        /// from stored rows (ID &gt; 0). Being static, it is shared by every page instance in the
        /// process and keeps falling across requests.
        /// </summary>
        private static int seqId;

        private Lorrerex.eSolution.ePayroll.Adapter.GLAdapter glAdapter;

        #endregion

        #region --Property--

        /// <summary>
        /// The getter has side effects: when nothing is cached, it calls the service, rebinds the
        /// grid and resets the department selections before returning the freshly stored table.
        /// </summary>
        private DataTable TempTable
        {
            get
            {
                if (ViewState["GLDepActCode"] == null)
                {
                    BindDepActCodeMappingData();
                }

                return (DataTable)ViewState["GLDepActCode"];

            }
            set { ViewState["GLDepActCode"] = value; }
        }

        #endregion

        #region -- Page Load --
        /// <summary>
        /// BindCompany must run first, because BindDepActCodeMappingData filters by
        /// ddlCompany.SelectedValue. On postbacks the grid is left as ViewState restores it.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindCompany();
                BindDepActCodeMappingData();
            }
        }
        #endregion

        #region -- Button Event --

        /// <summary>
        /// Builds a new table from what the grid currently shows, so edits not yet saved are kept,
        /// then appends a blank row. The result is bound to the grid but not written to TempTable,
        /// so a later search still filters the last data loaded from the service.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            try
            {

                DataTable dtTemp = CreateEmptyGLDepActCodeMappingTable();
                // Copies every grid row's current control values into dtTemp. Nothing is excluded
                // here.
                ReRenderGridViewData(ref dtTemp);

                DataRow newRow = dtTemp.NewRow();
                // The negative ID marks the row as unsaved: Save will insert it, and Delete will
                // drop it without calling the service.
                newRow["ID"] = GetSequenceId();

                dtTemp.Rows.Add(newRow);

                gvDepActCodeMapping.DataSource = dtTemp;
                gvDepActCodeMapping.DataBind();
                // Rebinding recreates the department dropdowns, so their selections are set again
                // from the table.
                BindDDLDepartmentCodes(dtTemp);

            }
            catch (Exception ex)
            {

                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message + "\r\n" + ex.StackTrace);

            }

        }

        /// <summary>
        /// Deletes the checked rows. IDs above zero go to the service; others are unsaved rows that
        /// are only dropped from the grid. The grid is rebuilt from its own controls minus the
        /// checked IDs, so edits to the remaining rows are kept.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                bool flag = false;
                bool allDeleted = true;

                if (Request.Params["chkIDelete"] != null)
                {
                    // The checked boxes post as one comma-joined value, e.g. "12,-3": row 12 is
                    // deleted through the service, while row -3 is only removed from the grid. A
                    // value that is not an integer makes Int32.Parse throw, and the catch below
                    // shows the error.
                    string lstIds = Request.Params["chkIDelete"].ToString();

                    string[] ids = lstIds.Split(new char[] { ',' });

                    int id = -1;

                    for (int count = 0; count < ids.Length; count++)
                    {
                        id = Int32.Parse(ids[count]);

                        // Zero and negative IDs belong to rows never stored, so no service call is
                        // made and they count as deleted.
                        if (id > 0)
                        {
                            var service = new GLDepActCodeMappingService.GLDepActCodeMappingBALClient();

                            var objGLDepActCodeMapping = new Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping()
                            {
                                ID = id
                            };

                            flag = service.Delete(objGLDepActCodeMapping, GetAccessToken());
                        }
                        else
                        {
                            flag = true;
                        }
                        if (!flag)
                        {
                            allDeleted = false;
                        }
                    }

                    // The cached table is cleared so the next search reloads it from the service.
                    TempTable = null;

                    // allDeleted is true only when every ID in the list was deleted.
                    if (allDeleted)
                    {
                        var dtDepActCodeMapping = CreateEmptyGLDepActCodeMappingTable();
                        // The IDs are excluded by exact string match against each row's lblId
                        // text.
                        ReRenderGridViewData(ref dtDepActCodeMapping, new List<string>(ids));
                        gvDepActCodeMapping.DataSource = dtDepActCodeMapping;
                        gvDepActCodeMapping.DataBind();
                        BindDDLDepartmentCodes(dtDepActCodeMapping);
                        MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    }
                    else
                    {
                        // On a failed delete the grid is not rebuilt, so every row, including
                        // those removed by the service, stays on screen until the next load.
                        MsgBoxPayroll(Page, MessageIcon.Error, "Failed to delete the records. Please consult system support team or administrator.");
                    }
                }
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "Select one of the record to delete.");
                }


            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message + "\r\n" + ex.StackTrace);
            }


        }

        /// <summary>
        /// Does nothing when the grid has no rows. A non-empty message from the service is shown as
        /// a warning; otherwise the saved data is reloaded.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (gvDepActCodeMapping != null && gvDepActCodeMapping.Rows.Count > 0)
                {
                    string msg = "";

                    // msg is passed by reference through every row's Insert or Update call, so it
                    // holds whatever text the service leaves in it after the last row.
                    bool flagSuccess = SaveDepActCodeMapping(gvDepActCodeMapping,ref msg);

                    if (msg != "")
                    {

                        MsgBoxPayroll(Page, MessageIcon.Warning, msg);

                    }
                    else
                    {
                        if (flagSuccess)
                        {
                            MsgBoxPayroll(Page, MessageIcon.Success, MsgBoxMessageType.Save);
                            // Reloading from the service replaces the grid, including the negative
                            // IDs of rows just inserted, with the stored data, and refreshes
                            // TempTable.
                            BindDepActCodeMappingData();
                        }
                        else
                        {
                            MsgBoxPayroll(Page, MessageIcon.Error, msg);
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message + "\r\n " + ex.StackTrace);
            }
        }

        #endregion


        #region --popup--
        /// <summary>
        /// Filters the cached table in memory rather than calling the service, unless the box is
        /// empty, in which case the data is reloaded and the grid is reset to all rows.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string searchText = txtSearch.Text.Trim();

                if (searchText == string.Empty)
                {
                    BindDepActCodeMappingData();
                }
                else
                {
                    // RowFilter expressions quote literals with single quotes, so each quote is
                    // doubled: the input AB'C becomes the filter [DEPARTMENT_CODE] LIKE 'AB''C%',
                    // a prefix match.
                    string filterText = searchText.Replace("'", "''");

                    // Reading TempTable can itself trigger a service load if the cache was
                    // cleared, for example after a delete.
                    DataView dv = new DataView(TempTable);

                    if (ddlSearchBy.SelectedValue == "DEPARTMENT_CODE")
                    {
                        dv.RowFilter = string.Format("[DEPARTMENT_CODE] LIKE '{0}%' ", filterText);
                        gvDepActCodeMapping.DataSource = dv;
                        gvDepActCodeMapping.DataBind();
                    }
                    else if (ddlSearchBy.SelectedValue == "ACTIVITY_CODE")
                    {
                        dv.RowFilter = string.Format("[ACTIVITY_CODE] LIKE '{0}%' ", filterText);                        
                        gvDepActCodeMapping.DataSource = dv;
                        gvDepActCodeMapping.DataBind();
                    }
                    else if (ddlSearchBy.SelectedValue == "COSTCENTRE_CODE")
                    {
                        dv.RowFilter = string.Format("[COSTCENTRE_CODE] LIKE '{0}%' ", filterText);                        
                        gvDepActCodeMapping.DataSource = dv;
                        gvDepActCodeMapping.DataBind();
                    }
                    else if (ddlSearchBy.SelectedValue == "ORDER_ID")
                    {
                        dv.RowFilter = string.Format("[ORDER_ID] LIKE '{0}%' ", filterText);                        
                        gvDepActCodeMapping.DataSource = dv;
                        gvDepActCodeMapping.DataBind();
                    }
                    else if (ddlSearchBy.SelectedValue == "PROFITCENTRE_CODE")
                    {
                        dv.RowFilter = string.Format("[PROFITCENTRE_CODE] LIKE '{0}%' ", filterText);                        
                        gvDepActCodeMapping.DataSource = dv;
                        gvDepActCodeMapping.DataBind();
                    }

                    // dv.ToTable() returns the filtered rows in view order, matching the rows just
                    // bound, so the department selections line up by index. If ddlSearchBy holds
                    // none of the five values, the grid is not rebound and the view is unfiltered.
                    BindDDLDepartmentCodes(dv.ToTable());

                }

            }
            catch (SqlException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion

        #region -- Private --

        /// <summary>
        /// Columns are created without a type, so they hold strings. The names must match those
        /// used by the search filters, BindDDLDepartmentCodes and ReRenderGridViewData.
        /// </summary>
        protected DataTable CreateEmptyGLDepActCodeMappingTable()
        {
            DataTable dt = new DataTable("GL_DEP_ACT_MAPPING");

            dt.Columns.AddRange(new DataColumn[] {
                new DataColumn("ID"),
                new DataColumn("DEPARTMENT_CODE"),
                new DataColumn("ACTIVITY_CODE"),
                new DataColumn("COSTCENTRE_CODE"),
                new DataColumn("ORDER_ID"),
                new DataColumn("PROFITCENTRE_CODE")
            });

            return dt;
        }

        /// <summary>
        /// Appends one row to the table for each grid row, taking values from the row's controls
        /// rather than from any stored data, so unsaved edits are carried over. Rows whose lblId
        /// text appears in excludeIds are skipped.
        /// </summary>
        private void ReRenderGridViewData(ref DataTable dtDepActCodeMapping, List<string> excludeIds = null)
        {
            if (gvDepActCodeMapping != null && gvDepActCodeMapping.Rows.Count > 0)
            {
                foreach (GridViewRow row in gvDepActCodeMapping.Rows)
                {
                    DataRow rowTemp = dtDepActCodeMapping.NewRow();


                    Label lblId = (Label)row.FindControl("lblId");


                    // rowTemp was only created, not added, so skipping here leaves the table
                    // unchanged.
                    if (excludeIds != null && excludeIds.Contains(lblId.Text))
                        continue;




                    DropDownList ddlDepartmentCode = (DropDownList)row.FindControl("ddlDepartmentCode");
                    TextBox txtActivityCode = (TextBox)row.FindControl("txtActivityCode");
                    TextBox txtCostCentreCode = (TextBox)row.FindControl("txtCostCentreCode");
                    TextBox txtOrderId = (TextBox)row.FindControl("txtOrderId");
                    TextBox txtProfitCentreCode = (TextBox)row.FindControl("txtProfitCentreCode");


                    rowTemp["ID"] = lblId.Text;
                    // The department comes from the dropdown's selected value; the other fields
                    // come from the raw text box contents, without trimming.
                    rowTemp["DEPARTMENT_CODE"] = ddlDepartmentCode.SelectedValue;
                    rowTemp["ACTIVITY_CODE"] = txtActivityCode.Text;
                    rowTemp["COSTCENTRE_CODE"] = txtCostCentreCode.Text;
                    rowTemp["ORDER_ID"] = txtOrderId.Text;
                    rowTemp["PROFITCENTRE_CODE"] = txtProfitCentreCode.Text;



                    dtDepActCodeMapping.Rows.Add(rowTemp);
                }
            }
        }

        /// <summary>
        /// Pre-decrement: the first call returns -1, the next -2, and so on.
        /// </summary>
        protected static int GetSequenceId()
        {
            return --seqId;
        }

        /// <summary>
        /// Save the department activity code mappings.
        /// </summary>
        /// <param name="gvDepActCodeMapping"></param>
        private bool SaveDepActCodeMapping(GridView gvDepActCodeMapping, ref string msg)
        {
            // Walks every grid row and calls Update for stored rows or Insert for new ones, with
            // the company taken from ddlCompany. Returns true when msg is empty after trimming. A
            // null grid returns true without calling the service.
            if (gvDepActCodeMapping != null)
            {
                var service = new GLDepActCodeMappingService.GLDepActCodeMappingBALClient();

                foreach (GridViewRow row in gvDepActCodeMapping.Rows)
                {

                    Label lblId = (Label)row.FindControl("lblId");                                       

                    DropDownList ddlDepartmentCode = (DropDownList)row.FindControl("ddlDepartmentCode");
                    TextBox txtActivityCode = (TextBox)row.FindControl("txtActivityCode");
                    TextBox txtCostCentreCode = (TextBox)row.FindControl("txtCostCentreCode");
                    TextBox txtOrderId = (TextBox)row.FindControl("txtOrderId");
                    TextBox txtProfitCentreCode = (TextBox)row.FindControl("txtProfitCentreCode");
                                        

                   // lblId.Text must be an integer; int.Parse throws otherwise, and btnSave_Click
                   // catches and shows the error.
                   Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping objData = new Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping()
                    {
                        ID = int.Parse(lblId.Text),
                        CompanyCode = ddlCompany.SelectedValue,
                        DepartmentCode = ddlDepartmentCode.SelectedValue,
                        ActivityCode = txtActivityCode.Text.Trim(),
                        CostCentreCode = txtCostCentreCode.Text.Trim(),
                        OrderId = txtOrderId.Text.Trim(),
                        ProfitCentreCode = txtProfitCentreCode.Text.Trim()

                    };

                    // The ID sign decides the operation: positive IDs come from stored rows, while
                    // zero and negative ones come from btnAddNew_Click.
                    if (objData.ID > 0)
                    {
                        service.Update(objData, GetAccessToken(),ref msg);
                    }
                    else
                    {
                        service.Insert(objData, GetAccessToken(),ref msg);
                    }

                }

                return msg.Trim() == "";
            }


            return true;
        }

        /// <summary>
        /// Loads the selected company's mappings, shows them, caches them in ViewState through
        /// TempTable and then sets each row's department dropdown. Several handlers and the
        /// TempTable getter call this to reset the grid.
        /// </summary>
        private void BindDepActCodeMappingData()
        {
            var service = new GLDepActCodeMappingService.GLDepActCodeMappingBALClient();

            var dtDepActCodeMapping = service.Load(new Lorrerex.eSolution.ePayroll.BO.GLDepActCodeMapping()
            {
                CompanyCode = ddlCompany.SelectedValue
            }, GetAccessToken()).Tables[0];

            gvDepActCodeMapping.DataSource = dtDepActCodeMapping;
            gvDepActCodeMapping.DataBind();

            // Setting the cache after binding means the grid and TempTable always hold the same
            // table instance within this request.
            TempTable = dtDepActCodeMapping;

            BindDDLDepartmentCodes(dtDepActCodeMapping);
        }

        /// <summary>
        /// The grid binding creates the dropdowns, but their selection is set here from the table's
        /// DEPARTMENT_CODE value, after trimming. Nothing happens when the grid is empty.
        /// </summary>
        private void BindDDLDepartmentCodes(DataTable dtDepActCodeMapping)
        {

            if (gvDepActCodeMapping != null && gvDepActCodeMapping.Rows.Count > 0)
            {

                for (int i = 0; i < dtDepActCodeMapping.Rows.Count; i++)
                {
                    DropDownList ddlDepartmentCode = (DropDownList)gvDepActCodeMapping.Rows[i].FindControl("ddlDepartmentCode");
                    // Table row i is written into grid row i, so the table must list rows in the
                    // same order the grid shows them.
                    ddlDepartmentCode.SelectedValue = dtDepActCodeMapping.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                }
            }
        }
        #endregion

        #region  -- 23Sept2021 -- 

        /// <summary>
        /// Opens the activity code popup for the grid row that holds the clicked button. The row
        /// index and target control are stored in ViewState because the pick arrives on a later
        /// postback, in gvActCode_SelectedIndexChanged.
        /// </summary>
        protected void imgDR_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // The button sits in a grid cell, so its parent's parent is the row.
            GridViewRow gvrow = btn.Parent.Parent as GridViewRow;

            this.ViewState["gvActCode_TargetControlID"] = "txtActivityCode";
            this.ViewState["gvDepActCodeMapping_RowIndex"] = gvrow.RowIndex;
            // Resetting the search and sort controls means the popup always opens on the
            // unfiltered list. startcount_actcode is 1 for this new request, so the first page is
            // shown.
            ClearControls_actcode();
            OpenDB();
            gvActCode_DataBind();
            CloseDB();
            mpeActCode.Show();
        }
        /// <summary>
        /// Builds a department list from the "DEP" code category for the session's country and
        /// customized company, with each label written as "[CODE] - DESC", e.g. "[D01] - Finance".
        /// An empty row is inserted at index 0 so the list starts with a blank choice.
        /// </summary>
        protected System.Data.DataTable LoadDepartmentCode()
        {
            var codeService = new CodeService.CodeBALClient();

            var listCode = new List<Code>();

            var objCode = new Code();

            objCode.Category.Code = "DEP";
            objCode.COUNTRY = EPayrollSession.Country.ToStringTrim().ToUpper();
            objCode.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();
            objCode.SORTBY = "DESC";

            listCode = codeService.LoadAllCodeByCategory(objCode, GetAccessToken());

            if (listCode != null && listCode.Count > 0)
            {
                foreach (var item in listCode)
                {
                    item.DESC = "[" + item.CODE + "]" + " - " + item.DESC;
                }
            }

            DataTable dt = listCode.ToTable();

            if (dt == null)
                dt = new DataTable();

            DataRow dr = dt.NewRow();

            dr["CODE"] = string.Empty;
            dr["DESC"] = string.Empty;

            dt.Rows.InsertAt(dr, 0);


            return dt;
        }

        /// <summary>
        /// Switching company reloads the grid, replacing any unsaved rows and edits.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDepActCodeMappingData();
        }
        /// <summary>
        /// Fills the company dropdown from the company service, dropping the ALL and NONE rows and
        /// showing each company as "code - name".
        /// </summary>
        protected void BindCompany()
        {
            var codeService = new CodeService.CodeBALClient();
            var companyService = new CompanyService.CompanyBALClient();

            DataTable dt = companyService.LoadCodeandName(GetAccessToken()).Tables[0];

            // Matching rows are gathered first and removed afterwards, so the table is not changed
            // while Select's result is being built.
            DataRow[] row = dt.Select("COMPANYCODE= 'ALL' OR COMPANYCODE= 'NONE'");

            if (row.Length != 0)
            {
                foreach (DataRow dr in row)
                {
                    dt.Rows.Remove(dr);
                }
            }

            foreach(DataRow dr in dt.Rows)
            {
                // Both parts are trimmed, so code "C01 " with name "Head Office" becomes "C01 -
                // Head Office".
                dr["CompanyName"] = dr["CompanyCode"].ToString().Trim() + " - " + dr["CompanyName"].ToString().Trim();
            }

            // Commits the removals and edits, so the bound table has no pending row states.
            dt.AcceptChanges();

            this.ddlCompany.DataSource = dt;
            this.ddlCompany.DataBind();
        }

        #endregion

        #region -- actcode popup --
        
        /// <summary>
        /// A new sort order reloads the popup list. startcount_actcode is back at its default of 1
        /// on this request, so the first page is shown; Show keeps the popup open after the
        /// postback.
        /// </summary>
        protected void ddlSortyBy_actcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            gvActCode_DataBind();
            CloseDB();

            mpeActCode.Show();
        }
        /// <summary>
        /// Both branches rebind in the same way; the search text itself is read inside
        /// gvActCode_DataBind through GetSearchParam, which turns empty text into no filter.
        /// </summary>
        protected void txtSearch_actcode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    if (txtSearch_actcode.Text == string.Empty)
                    {
                        OpenDB();
                        gvActCode_DataBind();
                        CloseDB();
                    }
                    else
                    {
                        OpenDB();
                        gvActCode_DataBind();
                        CloseDB();
                    }
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            finally
            {
                // In finally, so the popup stays open and the search box keeps focus even when
                // loading fails.
                mpeActCode.Show();
                txtSearch_actcode.Focus();
            }
        }
        /// <summary>
        /// Rebuilds the page list and navigation buttons after every popup bind, using
        /// pcount_actcode and startcount_actcode as set by GetPage_actcode during the same bind.
        /// </summary>
        protected void gvActCode_DataBound(object sender, EventArgs e)
        {
            // PageIndex holds the zero-based current page for the checks below; the rows
            // themselves were already cut to this page by RenderActCodePerPage.
            gvActCode.PageIndex = startcount_actcode - 1;

            if (ddlPages_actcode != null)
            {
                ddlPages_actcode.Items.Clear();

                for (int i = 0; i < pcount_actcode; i++)
                {
                    int j = i + 1;
                    ListItem li = new ListItem(j.ToString(), j.ToString());
                    ddlPages_actcode.Items.Add(li);

                    if (i == gvActCode.PageIndex)
                        li.Selected = true;
                }
            }

            if (lblPageCount_actcode != null) lblPageCount_actcode.Text = pcount_actcode.ToString();
            btnFirst_actcode.Enabled = true;
            btnFirst_actcode.CssClass = "moveFirst";

            btnPrevious_actcode.Enabled = true;
            btnPrevious_actcode.CssClass = "movePrevious";

            btnLast_actcode.Enabled = true;
            btnLast_actcode.CssClass = "moveLast";

            btnNext_actcode.Enabled = true;
            btnNext_actcode.CssClass = "moveNext";

            // With a single page, every navigation button is disabled and gets its grey "Bw"
            // style.
            if (ddlPages_actcode.Items.Count == 1)
            {
                btnFirst_actcode.Enabled = false;
                btnFirst_actcode.CssClass = "moveFirstBw";

                btnPrevious_actcode.Enabled = false;
                btnPrevious_actcode.CssClass = "movePreviousBw";

                btnLast_actcode.Enabled = false;
                btnLast_actcode.CssClass = "moveLastBw";

                btnNext_actcode.Enabled = false;
                btnNext_actcode.CssClass = "moveNextBw";
            }
            else
            {
                // On the first page only First and Previous are disabled. On the last page only
                // Next and Last are disabled, and both checks can apply in turn.
                if (gvActCode.PageIndex == 0)
                {
                    btnFirst_actcode.Enabled = false;
                    btnFirst_actcode.CssClass = "moveFirstBw";

                    btnPrevious_actcode.Enabled = false;
                    btnPrevious_actcode.CssClass = "movePreviousBw";

                    btnLast_actcode.Enabled = true;
                    btnLast_actcode.CssClass = "moveLast";

                    btnNext_actcode.Enabled = true;
                    btnNext_actcode.CssClass = "moveNext";
                }

                if ((gvActCode.PageIndex + 1) == pcount_actcode)
                {
                    btnLast_actcode.Enabled = false;
                    btnLast_actcode.CssClass = "moveLastBw";

                    btnNext_actcode.Enabled = false;
                    btnNext_actcode.CssClass = "moveNextBw";

                    btnFirst_actcode.Enabled = true;
                    btnFirst_actcode.CssClass = "moveFirst";

                    btnPrevious_actcode.Enabled = true;
                    btnPrevious_actcode.CssClass = "movePrevious";
                }
            }
        }
        /// <summary>
        /// Copies the CODE key of the picked popup row into the activity code box of the main-grid
        /// row saved by imgDR_Click. Unlike the other popup handlers, this one does not call
        /// mpeActCode.Show.
        /// </summary>
        protected void gvActCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            string targetControl_actcode = gvActCode.DataKeys[gvActCode.SelectedIndex]["CODE"].ToString();
            // The index comes from ViewState because this handler runs on a later request than the
            // click that opened the popup.
            var t = gvDepActCodeMapping.Rows[this.ViewState["gvDepActCodeMapping_RowIndex"].ToInt()].FindControl("txtActivityCode") as TextBox;

            if(this.ViewState["gvActCode_TargetControlID"].ToString() == "txtActivityCode")
            t.Text = targetControl_actcode;

        }
        /// <summary>
        /// Applies a new page size and rebinds. startcount_actcode is at its default of 1, so the
        /// list returns to the first page.
        /// </summary>
        protected void ddlPageSize_actcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A popup row in edit mode blocks the change until it is finished.
            if (gvActCode.EditIndex >= 0)
            {
                MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }

            gvActCode.PageSize = Convert.ToInt16(ddlPageSize_actcode.SelectedValue);
            OpenDB();
            gvActCode_DataBind();
            CloseDB();

            mpeActCode.Show();
        }
        /// <summary>
        /// Moves between popup pages. The page count and current page are restored from ViewState,
        /// because the fields are reset on each new page instance.
        /// </summary>
        protected void Paginate_actcode(object sender, CommandEventArgs e)
        {
            // Called before the edit check so the popup stays open even when the handler returns
            // early.
            mpeActCode.Show();

            if (gvActCode.EditIndex >= 0)
            {
                MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }

            psize_actcode = Convert.ToInt16(ddlPageSize_actcode.SelectedValue);
            if (this.ViewState["pcount_actcode"] != null) pcount_actcode = (int)this.ViewState["pcount_actcode"];
            if (this.ViewState["startcount_actcode"] != null) startcount_actcode = (int)this.ViewState["startcount_actcode"];
            // lastpage is the current page as a zero-based index; with three pages and
            // startcount_actcode 3 it is 2, so "next" checks 2 < 2 and stays put.
            int lastpage = startcount_actcode - 1;

            switch (e.CommandArgument.ToString().ToLower())
            {
                case "first":
                    startcount_actcode = 1;
                    break;
                case "prev":
                    if (lastpage > 0)
                    {
                        startcount_actcode--;
                    }
                    break;
                case "next":
                    if (lastpage < (pcount_actcode - 1))
                    {
                        startcount_actcode++;
                    }
                    break;
                case "last":
                    // Math.Max keeps the page number at least 1 when there are no records and
                    // pcount_actcode is 0.
                    startcount_actcode = Math.Max(pcount_actcode, 1);
                    break;
            }
            this.OpenDB();
            gvActCode_DataBind();
            this.CloseDB();
        }
        /// <summary>
        /// The page list holds "1".."n" in order, so SelectedIndex + 1 is the chosen page number.
        /// </summary>
        protected void ddlPages_actcode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvActCode.EditIndex >= 0)
            {
                MsgBox.MsgPrompt(this.Page, "Please finish current record.");
                return;
            }

            psize_actcode = Convert.ToInt16(ddlPageSize_actcode.SelectedValue);
            startcount_actcode = ddlPages_actcode.SelectedIndex + 1;
            OpenDB();
            gvActCode_DataBind();
            CloseDB();

            mpeActCode.Show();
        }
        #endregion

        #region -- methods actcode popup --
        private void ClearControls_actcode()
        {
            txtSearch_actcode.Text = "";
            ddlSortyBy_actcode.SelectedIndex = 0;
            ddlSearchBy_actcode.SelectedIndex = 0;
        }

        /// <summary>
        /// Queries the "ACC" code category for the session's country and customized company, with
        /// the chosen sort order and an optional search, then binds only the rows of the current
        /// page.
        /// </summary>
        private void gvActCode_DataBind()
        {
            CodeService.CodeBALClient glCodeBAL = new CodeService.CodeBALClient();

            List<Code> listCode = new List<Code>();
            List<Code> listCodeAll = new List<Code>();
            DataTable dtSearch = new DataTable();
            var glCodeCursor = new Code();

            // Non-empty text becomes a contains pattern; for example "sal" becomes "%sal%".
            string parameter = this.GetSearchParam(txtSearch_actcode.Text);
            if (parameter != string.Empty)
            {
                glCodeCursor.IsSearch = true;
                // Any search-by value other than "CODE" searches the description.
                glCodeCursor.SearchBy = ddlSearchBy_actcode.SelectedValue == "CODE" ? "C" : "D";
                if (glCodeCursor.SearchBy == "C")
                    glCodeCursor.CODE = parameter;

                if (glCodeCursor.SearchBy == "D")
                    glCodeCursor.DESC = parameter;
            }

             glCodeCursor.Category.Code = "ACC";
            glCodeCursor.COUNTRY = EPayrollSession.Country.ToStringTrim().ToUpper();
            glCodeCursor.CustomizedCompany = EPayrollSession.Customize_Company.ToUpper();
            glCodeCursor.SORTBY = ddlSortyBy_actcode.SelectedValue;

            listCode = glCodeBAL.LoadAllCodeByCategory(glCodeCursor, GetAccessToken());
            
            DataTable dtTemp = listCode.ToTable();
            // Stored before GetPage_actcode, which reads the row count back from ViewState.
            this.ViewState["rowcount_actcode"] = dtTemp.Rows.Count;
            GetPage_actcode();

            gvActCode.DataSource = RenderActCodePerPage(dtTemp, pstart_actcode, pend_actcode);
            gvActCode.DataBind();
        }

        /// <summary>
        /// Returns a copy holding only rows pstart_actcode to pend_actcode, using 1-based,
        /// inclusive positions. For example, 11 to 20 keeps rows at indices 10 to 19. A null or
        /// empty input gives an empty table with no columns.
        /// </summary>
        private DataTable RenderActCodePerPage(DataTable dt, int pstart_actcode, int pend_actcode)
        {
            DataTable newdt = new DataTable();

            if (dt != null && dt.Rows.Count > 0)
            {
                newdt = dt.Copy();

                int rowNo = 0;
                List<DataRow> deletedRows = new List<DataRow>();

                // Rows to drop are collected first and removed afterwards, because removing rows
                // from the collection inside the foreach would break the enumeration.
                foreach (DataRow dr in newdt.Rows)
                {
                    if ((rowNo + 1) < pstart_actcode || (rowNo + 1) > pend_actcode)
                        deletedRows.Add(dr);

                    rowNo++;
                }

                foreach (DataRow dr in deletedRows)
                {
                    newdt.Rows.Remove(dr);
                }
            }

            return newdt;
        }

        /// <summary>
        /// Paging fields are reset with each new page instance. Only the row count, page count and
        /// current page (startcount_actcode, 1-based) carry over, through ViewState.
        /// </summary>
        private int rowcount_actcode = 0;
        private int psize_actcode = 0;
        private int pstart_actcode = 0;
        private int pend_actcode = 0;
        private int pcount_actcode = 0;
        private int startcount_actcode = 1;

        /// <summary>
        /// Derives the page count and the 1-based row range of the current page, then saves the
        /// page count and current page to ViewState for the next postback. ddlPageSize_actcode must
        /// hold a positive number, since it is used as a divisor.
        /// </summary>
        private void GetPage_actcode()
        {
            psize_actcode = Convert.ToInt16(ddlPageSize_actcode.SelectedValue);
            if (this.ViewState["rowcount_actcode"] != null) rowcount_actcode = (int)this.ViewState["rowcount_actcode"];
            // Integer division followed by adding one for any remainder gives the ceiling: 23 rows
            // at 10 per page gives 2 plus 1, so 3 pages.
            pcount_actcode = Convert.ToInt16(Math.Floor(Convert.ToDouble(rowcount_actcode / psize_actcode)));
            if ((rowcount_actcode % psize_actcode) != 0) pcount_actcode++;
            this.ViewState["pcount_actcode"] = pcount_actcode;

            // For page 3 at 10 per page, the range is 21 to 30; RenderActCodePerPage then keeps
            // only the rows that exist, here 21 to 23.
            pstart_actcode = ((startcount_actcode - 1) * psize_actcode) + 1;
            pend_actcode = (pstart_actcode - 1) + psize_actcode;

            this.ViewState["startcount_actcode"] = startcount_actcode;

            lblFoundRecord_actcode.Text = rowcount_actcode.ToString() + " Record found.";
        }

        #endregion

        /// <summary>
        /// Wraps trimmed text in % wildcards for a contains match, while null or empty text gives
        /// an empty string, which means no search.
        /// </summary>
        protected string GetSearchParam(string searchText)
        {
            string param = string.Empty;

            if (!string.IsNullOrEmpty(searchText))
            {
                param = string.Format("%{0}%", searchText.Trim());
            }

            return param;
        }
    }
}
