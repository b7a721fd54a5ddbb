/*
 * Maintains GL custom mappings, each linking a code from a code category to a map code, through a
 * grid and a modal add/edit form. Page_Load calls LoadSetting on every request to fetch the access
 * token and GL id from services; the GL id picks CODE_CATEGORY and whether the CALDAREN layout is
 * used. The first load then fills the search and sort lists, the grid and the modal's code list.
 * One modal button both inserts and updates: an empty txtID means insert. Handlers report through
 * handleReturnProcess, which shows the message and rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.GLCustomMappingService;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLCustomMappingSetup : EPayrollBasePage
    {
        /// <summary>
        /// Passed by ref to Insert, Update and Delete; a non-empty value after a call is treated as
        /// a service error and shown to the user instead of the success text.
        /// </summary>
        public string errMsg = "";
        /// <summary>
        /// Paired by index with columnText: column holds the field names used as list values and
        /// columnText the captions, so both arrays must keep the same length and order.
        /// </summary>
        private string[] column = { "CODE", "DESC", "MAPCODE" };
        private string[] columnText = { "CODE", "DESCCRIPTION", "MAPCODE" };
        private string GLID { get; set; }

        /// <summary>
        /// One service client per page instance; a new page object serves each request, so it is
        /// recreated on every postback.
        /// </summary>
        GLCustomMappingBALClient glCustomMappingBAL = new GLCustomMappingBALClient();
        private AccessToken accessToken { get; set; }
        /// <summary>
        /// Becomes "COM" only for the two GL ids checked in LoadSetting and otherwise stays null;
        /// it selects the codes loaded into ddlCode and is saved as the Category on insert and
        /// update.
        /// </summary>
        private string CODE_CATEGORY { get; set; }

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack check so that postback handlers also have the token, GL
            // id and category, which live only in this request's page object.
            LoadSetting();
            if (!IsPostBack)
            {

                BindColumnDropDownList();
                BindGlCustomMappingData();
                BindAddModalDropDownList();
                ClearControls();
            }
        }

        /// <summary>
        /// Bulk delete of the rows whose checkboxes, all named chkIDelete, were ticked.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string strAction = "";
            int deletedRecordCount = 0;
            string deletedErrorRecord = "";
            // Same-named form fields post as one comma-joined value, so "3,7" splits into IDs 3
            // and 7; with nothing ticked the value is null and the loop is skipped.
            if (Request.Params["chkIDelete"] != null)
            {
                String[] params_ = Request.Params["chkIDelete"].ToString().Trim().Split(',');
                foreach (string s in params_)
                {
                    GLCustomMapping glCustomMapping = new GLCustomMapping
                    {
                        ID = int.Parse(s)
                    };

                    // Each ID is looked up first, and only IDs that still return a row are deleted
                    // and counted.
                    DataSet dataSetBank = glCustomMappingBAL.LoadByID(glCustomMapping, accessToken);
                    if (dataSetBank.Tables.Count > 0)
                    {
                        if (dataSetBank.Tables[0].Rows.Count > 0)
                        {


                            glCustomMappingBAL.Delete(glCustomMapping, accessToken, ref errMsg);
                            strAction = "Delete Complete";
                            deletedRecordCount++;
                        }

                    }
                }
            }
            if (errMsg != "")
            {
                handleReturnProcess("", errMsg);
            }
            handleReturnProcess("Delete", strAction);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reloads the per-request settings; on a fresh page object both checks pass, so the token
        /// and GL id are fetched on every request.
        /// </summary>
        private void LoadSetting()
        {
            if (accessToken == null)
            {
                accessToken = GetAccessToken();
            }
            if (string.IsNullOrEmpty(GLID))
            {
                Lorrerex.eSolution.ePayroll.GLService.GLBALClient GLbal = new eSolution.ePayroll.GLService.GLBALClient();
                GLID = GLbal.GetCODE(accessToken);
            }


            if (GLID == "CYVEFEN" || GLID == "CALDAREN")
            {
                CODE_CATEGORY = "COM";
            }

            // CALDAREN also switches the grid and modal to its own columns and fields.
            if (GLID == "CALDAREN")
                loadCALDARENSetting();
        }
        /// <summary>
        /// For CALDAREN the ledger code is picked from ddlMAPCODE and a TAX value comes from
        /// txtMAPCODE2, in place of the free-text MAPCODE box.
        /// </summary>
        private void loadCALDARENSetting()
        {
            // Only BoundField columns are checked; the one bound to MAPCODE is relabelled.
            foreach (DataControlField col in gvGLCustomMapping.Columns)
            {
                BoundField gc = col as BoundField;
                if (gc != null)
                    if (gc.DataField == "MAPCODE")
                        gc.HeaderText = "GL Code";
            }
            // Adds a column bound to MAPCODE2 at the end of the grid.
            gvGLCustomMapping.Columns.Add(new BoundField { DataField = "MAPCODE2", HeaderText = "TAX" });

            lblMAPCODE.Text = "GL CODE";
            ddlMAPCODE.Visible = true;
            txtMAPCODE.Visible = false;

            lblMAPCODE2.Text = "TAX";
            lblMAPCODE2.Visible = true;
            txtMAPCODE2.Visible = true;


        }
        /// <summary>
        /// Builds the query from the current sort field, search field and trimmed search text, and
        /// binds the first returned table to the grid.
        /// </summary>
        private void BindGlCustomMappingData()
        {
            GLCustomMapping glCustomMapping = new GLCustomMapping
            {
                SortBy = ddlSortBy.SelectedValue,
                SearchBy = ddlSearchBy.SelectedValue,
                SearchByValue = txtSearch.Text.Trim(),
            };
            DataTable glCustomMappingList = glCustomMappingBAL.LoadAllCondition(glCustomMapping, accessToken).Tables[0];
            gvGLCustomMapping.DataSource = glCustomMappingList;
            gvGLCustomMapping.DataBind();
        }

        private void BindAddModalDropDownList()
        {

            // The list is filled only while empty, so a repeat call adds no duplicates; each item
            // shows DESC and carries CODE as its value.
            if(ddlCode.Items.Count==0)
            { 
            CodeBALClient codeBal = new CodeBALClient();
            List<Code> codeList = new List<Code>();

            Category catCode= new Category();
            // Codes are loaded for CODE_CATEGORY, which is null unless LoadSetting set it.
            catCode.Code = CODE_CATEGORY;

            Code oCode = new Code
            {
                Category = catCode
            };
            string c = string.Empty;

            codeList = codeBal.LoadAllCodeByCategory(oCode, accessToken);
            
                foreach (Code i in codeList)
                {
                    ddlCode.Items.Add(new ListItem(i.DESC, i.CODE));
                }

            }

            // The CALDAREN GL code list is appended without an empty check, so this method depends
            // on being called only on the first load.
            if (GLID == "CALDAREN")
            {
                bindCALDARENCustomDDL();
            }
        }
        /// <summary>
        /// Fills the search and sort lists from the column arrays, each only while it is still
        /// empty.
        /// </summary>
        private void BindColumnDropDownList()
        {
            // bind own column for gl custom mapping
            if(ddlSearchBy.Items.Count == 0)
            { 
            for (int i = 0; i < column.Count(); i++)
            {
                ddlSearchBy.Items.Add(new ListItem(columnText[i].ToString().Trim(), column[i].ToString().Trim()));
            }
            }
            if(ddlSortBy.Items.Count==0)
            { 
            for (int i = 0; i < column.Count(); i++)
            {
                ddlSortBy.Items.Add(new ListItem(columnText[i].ToString().Trim(), column[i].ToString().Trim()));
            }
            }
        }

        /// <summary>
        /// Loads the CALDAREN GL code choices through GLAdapter and the page's DbConn.
        /// </summary>
        private void bindCALDARENCustomDDL()
        {
            
            GLAdapter adp = new GLAdapter();
            // On failure the connection's error text is shown and the database is closed; on
            // success the rows sit in the "Result" table.
            if (!adp.GLCode_GetAll(ref DbConn, "GLCODE", "", ""))
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                foreach (DataRow dr in DbConn.dbDataSet.Tables["Result"].Rows)
                {
                    // The GLCODE value is used as both the shown text and the stored value.
                    ddlMAPCODE.Items.Add(new ListItem(dr["GLCODE"].ToString().Trim(), dr["GLCODE"].ToString().Trim()));
                }
            }
        }
        /// <summary>
        /// Saves the modal: an update when txtID holds a record ID, otherwise an insert.
        /// </summary>
        protected void btnAddGLCustomMapping_Click(object sender, EventArgs e)
        {
            string strAction = "";
            GLCustomMapping glCustomMapping = new GLCustomMapping
            {
                Code = ddlCode.SelectedValue,
                Mapcode = txtMAPCODE.Text.Trim(),
                Category = CODE_CATEGORY,
                CreatedBy = ((EPayrollToken)Session["EPayrollToken"]).SUserId,
                ChangedBy = ((EPayrollToken)Session["EPayrollToken"]).SUserId,
            };
            // CALDAREN replaces the text-box map code with the drop-down choice, and only this
            // setup sends Mapcode2.
            if (GLID == "CALDAREN")
            {
                // The drop-down choice overwrites the text-box map code set above.
                glCustomMapping.Mapcode = ddlMAPCODE.SelectedValue;
                glCustomMapping.Mapcode2 = txtMAPCODE2.Text;
            }
            // edit
            if (txtID.Text != "")
            {
                glCustomMapping.ID = int.Parse(txtID.Text);
                // Load looks up records matching the submitted mapping; the update is refused if
                // the first match belongs to another record, e.g. editing ID 5 when the match has
                // ID 8.
                DataSet dataSetGlCustomMapping = glCustomMappingBAL.Load(glCustomMapping, accessToken);
                if (dataSetGlCustomMapping.Tables.Count > 0)
                {
                    if (dataSetGlCustomMapping.Tables[0].Rows.Count > 0 && dataSetGlCustomMapping.Tables[0].AsEnumerable().First()["ID"].ToString().Trim() != txtID.Text.Trim())
                    {
                        handleReturnProcess("UPDATE", "Invalid Record/Duplicated code");
                        return;
                    }
                }
                // Only a result with no tables counts as not found; a table with zero rows lets
                // the update go ahead.
                if (dataSetGlCustomMapping.Tables.Count == 0)
                {
                    handleReturnProcess("UPDATE", "Record not found, fail to update");
                    return;
                }
                glCustomMappingBAL.Update(glCustomMapping, accessToken, ref errMsg);
                strAction = "Update Successfully";
            }
            // add
            else
            {
                // On insert, any matching row at all blocks the new record as a duplicate.
                DataSet dataSetSortName = glCustomMappingBAL.Load(glCustomMapping, accessToken);
                if (dataSetSortName.Tables[0].Rows.Count > 0)
                {
                    handleReturnProcess("ADD", "Duplicated Company Code");
                    return;
                }
                glCustomMappingBAL.Insert(glCustomMapping, accessToken, ref errMsg);
                strAction = "Add Successfully";
            }
            // An error keeps the modal open with its values, because only the "COMPLETE" type
            // resets it.
            if (errMsg != "")
            {
                handleReturnProcess("", errMsg);
            }
            else
                handleReturnProcess("COMPLETE", strAction);
        }



        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindGlCustomMappingData();

        }
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            BindGlCustomMappingData();
        }

        /// <summary>
        /// Uses RowEditing only to open the modal: the grid's own edit mode is cancelled and the
        /// record is reloaded by its data key.
        /// </summary>
        protected void gvGLCustomMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            int d = int.Parse(gvGLCustomMapping.DataKeys[e.NewEditIndex].Value.ToString().Trim());
            e.Cancel = true;
            GLCustomMapping glCustomMapping = new GLCustomMapping
            {
                ID = d
            };

            DataSet dataSetGlCustomMapping = glCustomMappingBAL.LoadByID(glCustomMapping, accessToken);
            if (dataSetGlCustomMapping.Tables.Count > 0)
            {
                if (dataSetGlCustomMapping.Tables[0].Rows.Count > 0)
                {
                    // The stored CODE must already be an item in ddlCode for this selection to
                    // succeed.
                    ddlCode.SelectedValue = dataSetGlCustomMapping.Tables[0].Rows[0]["CODE"].ToString().Trim();
                    txtMAPCODE.Text = dataSetGlCustomMapping.Tables[0].Rows[0]["MAPCODE"].ToString().Trim();
                    if (GLID == "CALDAREN")
                    {
                        ddlMAPCODE.SelectedValue = dataSetGlCustomMapping.Tables[0].Rows[0]["MAPCODE"].ToString().Trim();
                        txtMAPCODE2.Text = dataSetGlCustomMapping.Tables[0].Rows[0]["MAPCODE2"].ToString().Trim();
                    }
                    // Putting the ID into txtID is what makes the next save run as an update.
                    txtID.Text = dataSetGlCustomMapping.Tables[0].Rows[0]["ID"].ToString().Trim();
                    btnAddGLCustomMapping.Text = "Update";
                    // The code is locked while editing; resetProcess unlocks it through
                    // ClearControls.
                    ddlCode.Enabled = false;
                    mpeGLCustomMapping.Show();
                    return;
                }
            }
            // Reached only when the lookup returns no table or no row.
            handleReturnProcess("ERROR", "Record Not Found, Please refresh and try again");

        }

        /// <summary>
        /// Adds client-side row highlighting on mouse hover.
        /// </summary>
        protected void gvGLCustomMapping_RowCreated(object sender, GridViewRowEventArgs e)
        {
            e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#FFFF99'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=''");
        }

        protected void imgDelete_Click(object sender, EventArgs e)
        {
            Button btnDelete = sender as Button;

            // The button sits in a grid cell, so its grandparent is the row whose index selects
            // the data key.
            GridViewRow gvr = btnDelete.Parent.Parent as GridViewRow;
            int CountryID = int.Parse(gvGLCustomMapping.DataKeys[gvr.RowIndex].Value.ToString());
            GLCustomMapping glCustomMapping = new GLCustomMapping
            {


                Code = ddlCode.SelectedValue,
                Mapcode = txtMAPCODE.Text.Trim(),
                Category = CODE_CATEGORY,
                CreatedBy = ((EPayrollToken)Session["EPayrollToken"]).SUserId,
                ChangedBy = ((EPayrollToken)Session["EPayrollToken"]).SUserId,
            };

            DataSet dataSetGlCustomMapping = glCustomMappingBAL.Load(glCustomMapping, accessToken);

            glCustomMapping.ID = int.Parse(txtID.Text);
            DataSet data = glCustomMappingBAL.Load(glCustomMapping, accessToken);
            if (data.Tables.Count > 0)
            {
            }
        }

        protected void btnCancelGLCustomMapping_Click(object sender, EventArgs e)
        {
            resetProcess();
        }

        /// <summary>
        /// Resets the modal fields and unlocks the code list; clearing txtID makes the next save an
        /// insert.
        /// </summary>
        protected void ClearControls()
        {
            ddlCode.SelectedIndex = 0;
            txtMAPCODE.Text = "";
            txtID.Text = "";
            ddlCode.Enabled = true;
        }

        /// <summary>
        /// Every call shows the message and rebinds the grid; only "COMPLETE" also closes and
        /// resets the modal, and the other type strings change nothing else.
        /// </summary>
        protected void handleReturnProcess(string type, string msg)
        {
            MsgBox.MsgPrompt(this.Page, msg);
            if (type == "COMPLETE")
            {
                resetProcess();
            }

            BindGlCustomMappingData();
        }

        /// <summary>
        /// Returns the modal to add mode: hidden, button labelled "Add" and fields cleared.
        /// </summary>
        protected void resetProcess()
        {
            mpeGLCustomMapping.Hide();
            btnAddGLCustomMapping.Text = "Add";
            ClearControls();
        }
        #endregion
    }
}
