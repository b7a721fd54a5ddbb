/*
 * Lists department mappings in a grid and lets the user set each department's cost center,
 * division and section. The grid is bound on the first request. An edit goes through RowEditing, a
 * rebind, RowDataBound filling the row's dropdowns and BindEditRow selecting the stored values.
 * RowUpdating checks and saves that one row, while the master page's Save button sends every
 * checked row in one call. The search box becomes a filter fragment in SearchParam, which
 * GridViewBind passes to the service together with the access token fetched on each request.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.WebUtil;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class DepartmentMapping : Core.EPayrollBasePage
    {
        #region "Constants & Variables"

        /// <summary>
        /// Set anew in Page_Load on every request and passed to every CodeBALClient call; the field
        /// itself keeps nothing across postbacks.
        /// </summary>
        private BO.AccessToken accesstoken;
        #endregion

        #region "Page Events"

        protected void Page_Load(object sender, EventArgs e)
        {
            // The master must contain a control with this ID; if FindControl returns null, the
            // next line throws a NullReferenceException.
            HtmlAnchor baiduchuiLink = (HtmlAnchor)Master.FindControl("DepartmentMapping");
            baiduchuiLink.Attributes.Add("class", "nav-link active");

            // Must be set before GridViewBind runs, because the binding call sends this token to
            // the service.
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                gvCodeTable.SelectedIndex = -1;
                GridViewBind();
            }

            // Pressing Enter (key code 13) in the search box clicks the search button on the
            // client and returns false, so the keystroke does nothing else; other keys pass
            // through unchanged.
            txtSearch.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + btnSearch.ClientID + "').click();return false;}} else {return true}; ");

            JqueryConfirmDialog(85);

            Master.PageClick = "D";
        }

        /// <summary>
        /// The handlers are attached during Init so they are in place when the master raises its
        /// button events later in the same postback.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            Master.MasterSaveButton_Click += new EventHandler(Master_Save_Click);
            Master.MasterCancelButton_Click += new EventHandler(Master_Cancel_Click);
        }

        /// <summary>
        /// Builds one OccuMap per grid row whose cbSelectAll_item box is checked, with mapType
        /// DEP_MAP, Code taken from the department dropdown and Code2 to Code4 from cost center,
        /// division and section, then saves the list in a single call; for example, five rows with
        /// rows 1 and 3 checked give a list of two.
        /// </summary>
        protected void Master_Save_Click(object sender, EventArgs e)
        {
            CodeBALClient objBAL = new CodeBALClient();

            List<BO.OccuMap> objBO = new List<BO.OccuMap>();
            
            try
            {
                BO.OccuMap OccuMap = new BO.OccuMap();
                OccuMap.mapType = "DEP_MAP";

                for (int i = 0; i < gvCodeTable.Rows.Count; i++)
                {

                    // A new object for each row keeps every list entry a separate instance rather
                    // than one object overwritten in place.
                    OccuMap = new BO.OccuMap();

                    CheckBox chk = (CheckBox)gvCodeTable.Rows[i].FindControl("cbSelectAll_item");

                    DropDownList ddlDepartment = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlDepartment");
                    DropDownList ddlCostCenter = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlCostCenter");
                    DropDownList ddlDivision = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlDivision");
                    DropDownList ddlSection = (DropDownList)gvCodeTable.Rows[i].FindControl("ddlSection");

                    OccuMap.Code = ddlDepartment.SelectedValue;
                    OccuMap.mapType = "DEP_MAP";

                    if (chk.Checked)
                    {
                        OccuMap.Code = ddlDepartment.SelectedValue;
                        OccuMap.Code2 = ddlCostCenter.SelectedValue;
                        OccuMap.Code3 = ddlDivision.SelectedValue;
                        OccuMap.Code4 = ddlSection.SelectedValue;

                        objBO.Add(OccuMap);

                    }
                }

                // The third argument is the object built for the last grid row, checked or not, or
                // the initial object when the grid has no rows.
                objBAL.SaveMapping(objBO, accesstoken, OccuMap);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Runs only if the save did not throw, so the grid then shows the stored values.
            GridViewBind();

            JqueryMsgBox(Page, true, Core.EPayrollBasePage.MsgBoxMessageType.Save, "Code Setup", false);
        }

        /// <summary>
        /// Rebinding from the service discards any unsaved dropdown changes; an error is shown in a
        /// message box instead of being rethrown.
        /// </summary>
        protected void Master_Cancel_Click(object sender, EventArgs e)
        {
            try
            {
                GridViewBind();
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this.Page, ex.Message);
            }
        }

        /// <summary>
        /// Clearing the text makes SearchParam return an empty filter, so the grid lists every row
        /// and leaves edit mode.
        /// </summary>
        protected void btnShowAll_Click(object sender, EventArgs e)
        {
            gvCodeTable.EditIndex = -1;
            txtSearch.Text = "";
            GridViewBind();
            gvCodeTable.SelectedIndex = -1;
        }

        //method defined to handle search button.
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            gvCodeTable.EditIndex = -1;
            // With an empty search box the grid is not rebound and keeps its previous rows; Show
            // All is the way to drop the filter.
            if (txtSearch.Text == String.Empty)
            {
            }
            else
                GridViewBind();
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Fills the cost center, division and section dropdowns only for data rows in edit state;
        /// RowState is a set of flags, so the bitwise test also matches a row that is both
        /// alternate and in edit.
        /// </summary>
        protected void gvCodeTable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if ((e.Row.RowState & DataControlRowState.Edit) > 0)
                {
                    DropDownList ddlCostCenter = e.Row.FindControl("ddlCostCenter") as DropDownList;
                    DropDownList ddlDivision = e.Row.FindControl("ddlDivision") as DropDownList;
                    DropDownList ddlSection = e.Row.FindControl("ddlSection") as DropDownList;

                    //Load Dropdown list Costcenter, Section & Division
                    JobDropdown(ddlCostCenter, ddlDivision, ddlSection);
                }
            }
        }

        #region "Jd Bangunan"

        /// <summary>
        /// Asks the service once for the CST, DIV and SEC categories and binds each returned table
        /// to the dropdown whose code matches the table name. It first adds a computed DESC_CODE
        /// column, so code A01 with description Finance shows as "A01 [Finance]". Tables with no
        /// rows or with other names are skipped. A blank item is always inserted at the top of each
        /// list.
        /// </summary>
        private void JobDropdown(DropDownList cc, DropDownList div, DropDownList sec)
        {
            DataSet Ds = new DataSet();

            CodeBALClient CodeClient = new CodeBALClient();
            List<BO.Category> objList = new List<BO.Category>();
            BO.Category Category = new BO.Category();
            Category.Code = "CST";
            objList.Add(Category);

            Category = new BO.Category();
            Category.Code = "DIV";
            objList.Add(Category);

            Category = new BO.Category();
            Category.Code = "SEC";
            objList.Add(Category);

            Ds = CodeClient.LoadDepartmentMappingDropdown(accesstoken, objList);

            DataTable dt = new DataTable();

            if (Ds != null && Ds.Tables.Count > 0)
            {
                for (int count = 0; count < Ds.Tables.Count; count++)
                {
                    dt = Ds.Tables[count];

                    if (dt.Rows.Count > 0)
                    {
                        DataColumn codedesc = dt.Columns.Add("DESC_CODE");
                        codedesc.Expression = dt.Columns["CODE"].ColumnName + "+' ['+" + dt.Columns["DESC"].ColumnName + "+']'";

                        // A bound DataTable is read through its DefaultView, so the items appear
                        // in ascending code order.
                        dt.DefaultView.Sort = dt.Columns["CODE"].ColumnName + " ASC";

                        if (dt.TableName == "CST")
                        {
                            cc.DataSource = dt;
                            cc.DataBind();
                        }

                        if (dt.TableName == "DIV")
                        {
                            div.DataSource = dt;
                            div.DataBind();
                        }

                        if (dt.TableName == "SEC")
                        {
                            sec.DataSource = dt;
                            sec.DataBind();
                        }
                    }
                }
            }
            else
            {
                // Shown when the dataset is null or has no tables; the blank items below are still
                // added.
                MsgBox.MsgPrompt(this.Page, "Category not found.");
            }

            // The blank entry with value "" is what BindEditRow falls back to and what RowUpdating
            // rejects as blank.
            cc.Items.Insert(0, new ListItem("", ""));
            div.Items.Insert(0, new ListItem("", ""));
            sec.Items.Insert(0, new ListItem("", ""));
        }

        #endregion

        /// <summary>
        /// Sends the SearchParam filter and the token to LoadDepartmentMapping, uses the first
        /// returned table, updates the master's total-count label and binds the grid; it assumes at
        /// least one table comes back.
        /// </summary>
        private void GridViewBind()
        {
            CodeBALClient BalClient = new CodeBALClient();
            BO.Search Search = new BO.Search();
            Search.SearchParam = SearchParam();
            DataSet objDataSet = BalClient.LoadDepartmentMapping(Search, accesstoken);
            DataTable dt = objDataSet.Tables[0];
            Label lblCount = (Label)Master.FindControl("lblTotalCount");
            lblCount.Text = "Total Record(s) Count: " + dt.Rows.Count.ToString();
            gvCodeTable.DataSource = dt;
            gvCodeTable.DataBind();
        }

        #region "Row Editing"
        /// <summary>
        /// Rebinding with EditIndex set renders the row in edit form and fills its dropdowns
        /// through RowDataBound; only after that can BindEditRow select the stored values, so this
        /// order must be kept.
        /// </summary>
        protected void gvCodeTable_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvCodeTable.EditIndex = e.NewEditIndex;
            GridViewBind();
            BindEditRow(e.NewEditIndex);
            gvCodeTable.SelectedIndex = e.NewEditIndex;
        }

        /// <summary>
        /// Saves one edited row. Code comes from the row's label and the three codes from its
        /// dropdowns. Each blank dropdown adds a line to the error text; for example, only a blank
        /// division gives "- Division cannot be blank.&lt;br&gt;". Any error shows a message and
        /// returns, leaving the row in edit mode.
        /// </summary>
        protected void gvCodeTable_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            try
            {
                BO.OccuMap OccuMap = new BO.OccuMap();
                // Reads the row's ID from the grid's data keys; this becomes the Id of the single
                // object sent to the service.
                int Id = Convert.ToInt32(gvCodeTable.DataKeys[e.RowIndex].Values["ID"]);

                DropDownList ddlCostCenter = (DropDownList)gvCodeTable.Rows[e.RowIndex].FindControl("ddlCostCenter");
                DropDownList ddlDivision = (DropDownList)gvCodeTable.Rows[e.RowIndex].FindControl("ddlDivision");
                DropDownList ddlSection = (DropDownList)gvCodeTable.Rows[e.RowIndex].FindControl("ddlSection");
                Label lblCode = (Label)gvCodeTable.Rows[e.RowIndex].FindControl("lblCode");

                OccuMap.Code = lblCode.Text.Trim();
                OccuMap.Code2 = ddlCostCenter.SelectedValue;
                OccuMap.Code3 = ddlDivision.SelectedValue;
                OccuMap.Code4 = ddlSection.SelectedValue;

                string message = string.Empty;
                if (OccuMap.Code2 == string.Empty)
                    message = "- Costcenter cannot be blank.<br>";
                if (OccuMap.Code3 == string.Empty)
                    message += "- Division cannot be blank.<br>";
                if (OccuMap.Code4 == string.Empty)
                    message += "- Section cannot be blank. <br>";

                if (message != string.Empty)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, message, false, null);
                    return;
                }


                OccuMap.Id = Id;
                OccuMap.mapType = "DEP_MAP";

                CodeBALClient BalClient = new CodeBALClient();
                BalClient.SaveMappingBySingaleObject(OccuMap, accesstoken);
            }

            catch (Exception ex)
            {
                throw ex;
            }
            // The success message appears only when the page validators pass; after a save the
            // grid always leaves edit mode and is rebound.
            if (Page.IsValid)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Save);
            }

            gvCodeTable.EditIndex = -1;
            GridViewBind();
        }

        /// <summary>
        /// Leaves edit mode and clears the selection without saving anything.
        /// </summary>
        protected void gvCodeTable_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvCodeTable.EditIndex = -1;
            GridViewBind();
            gvCodeTable.SelectedIndex = -1;
        }

        /// <summary>
        /// Selects in each dropdown the trimmed value held in the row's matching hidden field. If
        /// that value is not among the items, the blank "" entry added by JobDropdown is selected
        /// instead, so SelectedValue is only ever set to a value present in the list.
        /// </summary>
        protected void BindEditRow(int RowIndex)
        {
            DropDownList ddlCostCenter = (DropDownList)gvCodeTable.Rows[RowIndex].FindControl("ddlCostCenter");
            DropDownList ddlDivision = (DropDownList)gvCodeTable.Rows[RowIndex].FindControl("ddlDivision");
            DropDownList ddlSection = (DropDownList)gvCodeTable.Rows[RowIndex].FindControl("ddlSection");

            HiddenField hfCostCenter = (HiddenField)gvCodeTable.Rows[RowIndex].FindControl("hfCostCenter");
            HiddenField hfDivision = (HiddenField)gvCodeTable.Rows[RowIndex].FindControl("hfDivision");
            HiddenField hfSection = (HiddenField)gvCodeTable.Rows[RowIndex].FindControl("hfSection");

            ddlCostCenter.SelectedValue = ddlCostCenter.Items.FindByValue(hfCostCenter.Value.Trim()) != null ? hfCostCenter.Value.Trim() : "";
            ddlDivision.SelectedValue = ddlDivision.Items.FindByValue(hfDivision.Value.Trim()) != null ? hfDivision.Value.Trim() : "";
            ddlSection.SelectedValue = ddlSection.Items.FindByValue(hfSection.Value.Trim()) != null ? hfSection.Value.Trim() : "";
        }
        #endregion

        #region "Search"

        /// <summary>
        /// Builds a condition fragment from the search box. Choice "C" matches CODE and "D" matches
        /// [DESC] with a contains-style LIKE, with single quotes doubled. For example, "D" with
        /// O'Brien gives " AND [DESC] LIKE '%O''Brien%'". An empty box or any other choice gives
        /// "", and because the branches exclude each other, at most one condition is set.
        /// </summary>
        protected string SearchParam()
        {
            string strCode = string.Empty;
            string strName = string.Empty;
            string strStatus = string.Empty;
            string strQuery = string.Empty;


            if (rdoSearchBy.SelectedValue == "C")
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                    strCode = string.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''"));
                else
                    strCode = "";

            }

            else if (rdoSearchBy.SelectedValue == "D")
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                    strName = string.Format("'%{0}%'", txtSearch.Text.Trim().Replace("'", "''"));
                else
                    strName = "";

            }
            if (strCode != string.Empty)
                strQuery = " AND CODE LIKE " + strCode;
            if (strName != string.Empty)
                strQuery = " AND [DESC] LIKE " + strName;

            if (strCode == string.Empty && strName == string.Empty)
                strQuery = "";


            return strQuery;


        }
        #endregion

        #endregion

        /// <summary>
        /// Rebinds with the current filter and clears the selection; an empty box at this point
        /// gives an empty filter, so all rows are listed.
        /// </summary>
        protected void txtSearch_TextChanged(object sender, EventArgs e)
        {
            gvCodeTable.SelectedIndex = -1;
            GridViewBind();
        }
    }
}
