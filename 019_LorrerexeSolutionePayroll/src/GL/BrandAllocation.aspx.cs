/*
 * Edits, for one category and period, a grid of brand codes and their percentages, and saves the
 * whole grid through GLAdapter. Page_Load fills the brand, category and period dropdowns and loads
 * the grid. Changing the category or period, cancelling, or saving reloads the grid from the
 * database. Between postbacks the bound DataTable is kept in ViewState["dt"]. Rows added on the
 * page are flagged NEWADDED "Y", shown orange and given the "Temprow" delete argument, so they are
 * dropped from that table rather than from the database. Nothing reaches the database until
 * btnSaveData_Click sends every grid row in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.CodeService;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using System.Drawing;
using Lorrerex.eSolution.ePayroll.Utility;
using Lorrerex.eSolution.ePayroll.PeriodService;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class BrandAllocation : EPayrollBasePage
    {
        CodeBALClient codeBAL;
        AccessToken accesstoken;
        EmployeeBALClient empBAL;
        PeriodBALClient periodBAL;
        /// <summary>
        /// ID of the row being edited, parsed from hfID in the update branch of
        /// btnAddBrandCode_Click.
        /// </summary>
        int ID;
        GLAdapter glAdapter;
        /// <summary>
        /// These are instance fields, so they start empty on every request; only ViewState and
        /// control state carry values across postbacks.
        /// </summary>
        string brandcode = string.Empty;
        string branddesc = string.Empty;
        string categorycode = string.Empty;
        string sbrandcode = string.Empty;
        string oldbrandcode = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Starts from the login period; on first load a period held in Session overrides it,
            // but only if the period list contains that value.
            CategoryBrandAllocation p = new CategoryBrandAllocation();
            p.PERIOD = LoginSession.Period;
            // The token is fetched on every request, before any dropdown binding, because the code
            // and period service calls take it.
            accesstoken = GetAccessToken();
            if (!IsPostBack)
            {
                DropdownDataBind();
                // The period list is loaded with the login period, before the Session value is
                // applied.
                BindDropdownPeriod(p);

                if (Session["period"] != null)
                {
                    p.PERIOD = Session["period"].ToString();
                }

                if (ddlPeriod.Items.FindByValue(p.PERIOD) != null)
                {
                    ddlPeriod.SelectedValue = p.PERIOD;

                }

                // The category list gets no blank entry (DropdownListDataBind skips it for "CAT"),
                // so the first category is used when nothing is selected.
                if (ddlCategory.SelectedValue == "") ddlCategory.SelectedIndex = 0;
                p.CATEGORY_CODE = ddlCategory.SelectedValue;
                GetCategoryBrandAlloctionByPeriod(p);
            }

            // Selection is cleared on every request; handlers that run later in the same request,
            // such as btnAddBrandCode_Click, re-select and colour the row they touch.
            gvBrand.SelectedIndex = -1;
            gvBrand.SelectedRowStyle.BackColor = Color.Transparent;

            // Initialize jQuery UI Dialog
            JQueryDialog("divAddNew", btnAddNewRecord.ID, "Add New Category", 580, false, true,
                EPayrollBasePage.JQueryUIEffectShow.fade, EPayrollBasePage.JQueryUIEffectHide.fade, false);
        }

        /// <summary>
        /// Fills the brand dropdown from code category "F20" and the category dropdown from "CAT",
        /// active codes only; the same Code object is reused, so only its category changes between
        /// the two calls.
        /// </summary>
        protected void DropdownDataBind()
        {
            Code code = new Code();
            code.IsActive = 1;

            code.Category.Code = "F20";
            DropdownListDataBind(code, ddlBrandCode);

            code.Category.Code = "CAT";
            DropdownListDataBind(code, ddlCategory);

        }

        private void DropdownListDataBind(Code code, DropDownList ddl)
        {
            codeBAL = new CodeBALClient();

            // The service returns codes of the requested category; column 0 is taken as the code
            // and column 1 as the description below.
            DataSet ds = codeBAL.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken);

            DataTable dt = ds.Tables[0];

            if (dt.Rows.Count > 0)
            {
                // Adds a computed display column: with description "Alpha" in column 1 and code
                // "A1" in column 0, the text becomes "Alpha [A1]".
                DataColumn col = dt.Columns.Add("DESC_CODE");
                col.Expression = dt.Columns[1].ColumnName + "+' ['+" + dt.Columns[0].ColumnName + "+']'";
                // Sorting the DefaultView orders the bound items by description.
                dt.DefaultView.Sort = dt.Columns[1].ColumnName + " ASC";
                ddl.DataSource = dt;
                ddl.DataBind();
            }

            // Every list except the category list gets a blank first item, even when the service
            // returned no rows; btnAddBrandCode_Click and the cancel handler reset the brand
            // dropdown to this item.
            if (code.Category.Code != "CAT") ddl.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Reloads the grid for the current category and the newly chosen period, replacing any
        /// unsaved rows.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            CategoryBrandAllocation categorybrandAllocation = new CategoryBrandAllocation();
            categorybrandAllocation.CATEGORY_CODE = ddlCategory.SelectedValue;
            categorybrandAllocation.PERIOD = ddlPeriod.SelectedValue;
            GetCategoryBrandAlloctionByPeriod(categorybrandAllocation);
        }

        /// <summary>
        /// Loads the allocation rows for a category and period into gvBrand and stores the table in
        /// ViewState["dt"], where the add, edit and delete handlers read it back on later
        /// postbacks.
        /// </summary>
        protected void GetCategoryBrandAlloctionByPeriod(CategoryBrandAllocation CategoryBrandAllocation)
        {

            glAdapter = new GLAdapter();
            DataTable dt = new DataTable();

            OpenDB();
            dt = glAdapter.LoadCategoryBrandAllocationByCategoryAndBrand(CategoryBrandAllocation, DbConn);

            if (dt != null && dt.Rows.Count > 0)
            {
                // NEWADDED is added empty, so loaded rows count as saved while later handlers can
                // still test the column on every row.
                dt.Columns.Add("NEWADDED", Type.GetType("System.String"));
                gvBrand.DataSource = dt;
                gvBrand.DataBind();

                // With a single row, its delete button is disabled; with more rows, only the first
                // row's button is reset to enabled and the other buttons are not touched here.
                if (gvBrand.Rows.Count == 1)
                {
                    Button button = (Button)gvBrand.Rows[0].FindControl("imgDelete");
                    button.Enabled = false;
                    button.CssClass = "deleteImgDisabled";
                }
                else
                {
                    Button button = (Button)gvBrand.Rows[0].FindControl("imgDelete");
                    button.Enabled = true;
                    button.CssClass = "deleteImg";
                }

                ViewState["dt"] = dt;

                dt.Dispose();
            }
            else
            {
                if (sbrandcode != brandcode)
                {
                    //Create and bind data row
                    int ID = 0;
                    // Builds a one-row table with percent 0 and the new flag set, so the row is
                    // coloured and removable like rows the user adds.
                    dt = new DataTable();
                    dt.Columns.Add("ID", Type.GetType("System.Int32"));
                    dt.Columns.Add("CATEGORY_CODE", Type.GetType("System.String"));
                    dt.Columns.Add("PERIOD", Type.GetType("System.String"));
                    dt.Columns.Add("BRAND_CODE", Type.GetType("System.String"));
                    dt.Columns.Add("DESC", Type.GetType("System.String"));
                    dt.Columns.Add("PERCENT", Type.GetType("System.Double"));
                    dt.Columns.Add("NEWADDED", Type.GetType("System.String"));

                    DataRow dtrow = dt.NewRow();
                    dtrow["ID"] = ID++;
                    dtrow["CATEGORY_CODE"] = categorycode;
                    dtrow["PERIOD"] = CategoryBrandAllocation.PERIOD;
                    dtrow["BRAND_CODE"] = brandcode;
                    dtrow["DESC"] = branddesc;
                    dtrow["PERCENT"] = "0.00";
                    dtrow["NEWADDED"] = "Y";
                    dt.Rows.Add(dtrow);


                    gvBrand.DataSource = dt;
                    gvBrand.DataBind();

                    // Grid rows line up with table rows by index because the grid is bound
                    // straight to dt.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (dt.Rows[i]["NEWADDED"] != null && dt.Rows[i]["NEWADDED"].ToString() == "Y")
                        {
                            gvBrand.Rows[i].BackColor = Color.Orange;
                            ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CssClass = "removeImg";
                            ((Button)gvBrand.Rows[i].FindControl("imgDelete")).ToolTip = "Remove";
                            ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CommandArgument = "Temprow";
                        }

                    }
                }
                else
                {
                    // Binding null empties the grid; dt is still stored below, so
                    // btnAddBrandCode_Click either reuses that table or, if it is null, builds its
                    // own schema.
                    gvBrand.DataSource = null;
                    gvBrand.DataBind();
                }

                ViewState["dt"] = dt;
            }
        }
        /// <summary>
        /// Fills the period dropdown from the period service by year, using the given period as the
        /// lookup value, and selects that period when rows come back.
        /// </summary>
        protected void BindDropdownPeriod(CategoryBrandAllocation CategoryBrandAllocation)
        {
            periodBAL = new PeriodBALClient();
            try
            {
                DataTable dtable = new DataTable();

                Period periodbo = new Period();
                periodbo.Value = CategoryBrandAllocation.PERIOD;
                dtable = periodBAL.LoadbyYear(periodbo, accesstoken).Tables[0];

                if (dtable.Rows.Count > 0)
                {
                    ddlPeriod.DataSource = dtable;
                    ddlPeriod.DataBind();
                    ddlPeriod.SelectedValue = CategoryBrandAllocation.PERIOD;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Adds a brand row to the unsaved table or, in update mode, changes the brand of the row
        /// chosen through the dialog.
        /// </summary>
        protected void btnAddBrandCode_Click(object sender, EventArgs e)
        {
            // hfAddNew "T" clears the "Update" argument that gvBrand_RowDataBound sets whenever a
            // data row is bound, putting the button back in add mode.
            if (hfAddNew.Value == "T")
            {
                btnAddBrandCode.CommandArgument = "";
            }

            DataTable dt = new DataTable();
            if (ViewState["dt"] != null)
            {
                dt = (DataTable)ViewState["dt"];
                if (dt.Columns["NEWADDED"] == null)
                {
                    dt.Columns.Add("NEWADDED", Type.GetType("System.String"));
                }
            }
            else
            {
                // Without a stored table, a minimal schema is built; it has no PERIOD or DESC
                // column.
                dt = new DataTable();
                dt.Columns.Add("ID", Type.GetType("System.Int64"));
                dt.Columns.Add("CATEGORY_CODE", Type.GetType("System.String"));
                dt.Columns.Add("BRAND_CODE", Type.GetType("System.String"));
                dt.Columns.Add("PERCENT", Type.GetType("System.Double"));
                dt.Columns.Add("NEWADDED", Type.GetType("System.String"));
            }


            string[] multiCstList = null;
            string CodeType = string.Empty;
            string BrandCode = string.Empty;

            CodeType = ddlCategory.SelectedValue;
            BrandCode = ddlBrandCode.SelectedValue;

            // Holds the new brand code under the key that IsDuplicatedData_MultiLevel reads.
            Dictionary<string, string> newValues = new Dictionary<string, string>()
            {
                { "Brand_Code", BrandCode.Trim() }
            };

            if (btnAddBrandCode.CommandArgument == "Update")
            {
                // hfID is trimmed of commas before parsing; the resulting ID is matched against
                // the grid DataKeys to find the row being edited.
                ID = Convert.ToInt32(hfID.Value.Trim(','));
                // The first pass rejects the edit if any other row already shows the chosen brand
                // code; the edited row itself is skipped, so keeping its own code is allowed.
                for (int i = 0; i < (gvBrand.Rows.Count); i++)
                {
                    int rowID = Convert.ToInt32(gvBrand.DataKeys[i].Values["ID"]);

                    if (ID == rowID)
                    {
                    }
                    else
                    {

                        Label lblBrandCode = (Label)gvBrand.Rows[i].FindControl("lblBrandCode");
                        Label lblBrandDesc = (Label)gvBrand.Rows[i].FindControl("lblBrandDesc");

                        string outputMsg = string.Empty;
                        if (multiCstList != null)
                        {
                            bool blnExist = IsDuplicatedData_MultiLevel(gvBrand.Rows[i], newValues, multiCstList, BrandCode.Trim(), ref outputMsg);
                            if (blnExist)
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, outputMsg, false, null);
                                return;
                            }
                        }

                        else
                        {
                            if (lblBrandCode.Text.Trim() == BrandCode.Trim())
                            {
                                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplicate cost centre.", false, null);
                                return;
                            }
                        }
                    }
                }

                // The second pass updates the matching row's labels and the same row in the
                // ViewState table, so the change survives the next rebind and is read by save.
                for (int i = 0; i < (gvBrand.Rows.Count); i++)
                {
                    Label lblBrandCode = (Label)gvBrand.Rows[i].FindControl("lblBrandCode");
                    Label lblBrandDesc = (Label)gvBrand.Rows[i].FindControl("lblBrandDesc");
                    int rowID = Convert.ToInt32(gvBrand.DataKeys[i].Values["ID"]);

                    if (ID == rowID)
                    {
                        lblBrandCode.Text = ddlBrandCode.SelectedValue;
                        lblBrandDesc.Text = ddlBrandCode.SelectedItem.Text;
                        // The selection colour lasts for this response only, because Page_Load
                        // clears the selection on the next request.
                        gvBrand.SelectedIndex = i;
                        gvBrand.SelectedRowStyle.BackColor = Color.Orange;

                        //update table must also be updated.
                        DataView dv = dt.DefaultView;
                        // The filter is an expression string: ID 5 gives "ID = 5", and an unsaved
                        // row's negative ID gives "ID = -2".
                        dv.RowFilter = "ID = " + ID.ToString();

                        if (dv != null && dv.Count > 0)
                        {
                            dv[0]["Brand_Code"] = ddlBrandCode.SelectedValue;
                            dv[0]["Desc"] = ddlBrandCode.SelectedItem.Text;

                            ViewState["dt"] = dt;
                        }

                        break;
                    }
                }

            }
            else
            {
                // Add path: any grid row whose trimmed brand label equals the chosen code blocks
                // the add and clears hfAddNew.
                for (int i = 0; i < (gvBrand.Rows.Count); i++)
                {
                    Label lblBrandCode = (Label)gvBrand.Rows[i].FindControl("lblBrandCode");

                    if (multiCstList != null)
                    {
                        string outputMsg = string.Empty;
                        bool blnExist = IsDuplicatedData_MultiLevel(gvBrand.Rows[i], newValues, multiCstList, BrandCode.Trim(), ref outputMsg);
                        if (blnExist)
                        {
                            hfAddNew.Value = "";
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, outputMsg, false, null);
                            return;
                        }
                    }
                    else
                    {
                        if (lblBrandCode.Text.Trim() == BrandCode.Trim())
                        {
                            hfAddNew.Value = "";
                            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Duplicate brand code.", false, null);
                            return;
                        }
                    }
                }

                // New rows take a zero or negative ID from the current row count: with 3 rows
                // shown the new row gets -3, and with an empty grid it gets 0. CATEGORY_CODE and
                // DESC are left unset.
                DataRow dr = dt.NewRow();
                dr["BRAND_CODE"] = BrandCode;
                dr["PERCENT"] = "0.00";
                dr["NEWADDED"] = "Y";
                dr["ID"] = -gvBrand.Rows.Count;
                dt.Rows.Add(dr);

                gvBrand.DataSource = dt;
                gvBrand.DataBind();

                // After rebinding, every row still flagged new is restyled as removable and
                // selected; the last such row stays selected.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["NEWADDED"] != null && dt.Rows[i]["NEWADDED"].ToString() == "Y")
                    {
                        gvBrand.Rows[i].BackColor = Color.Orange;
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CommandArgument = "Temprow";
                        gvBrand.SelectedIndex = i;
                        gvBrand.SelectedRowStyle.BackColor = Color.Orange;
                    }

                }

                ViewState["dt"] = dt;
            }
            // Leaves add mode, returns the brand dropdown to its blank item and enables saving.
            hfAddNew.Value = "";
            ddlBrandCode.SelectedValue = "";
            btnSave.Disabled = false;
        }

        /// <summary>
        /// Reports whether a grid row duplicates the new brand code under one or two code
        /// categories from multiCstList, and writes the warning text into outputMsg.
        /// </summary>
        private bool IsDuplicatedData_MultiLevel(GridViewRow gvr, Dictionary<string, string> newValues, string[] multiCstList, string BrandCode, ref string outputMsg)
        {
            bool isDuplicated = false;

            Label lblBrandCode = (Label)gvr.FindControl("lblBrandCode");
            Label lblBrandDesc = (Label)gvr.FindControl("lblBrandDesc");

            string newCstCode = newValues["Brand_Code"].ToString();

            if (multiCstList != null)
            {
                string sourceCat = string.Empty;
                string sourceDesc = string.Empty;
                string sourceValue = string.Empty;
                string gridSourceCat = string.Empty;

                // With one category, only "F20" fills the comparison values; for any other
                // category both values stay empty and compare equal, so the result rests on the
                // label matching BrandCode alone. Example: list {"F20"}, label "B01" and new code
                // "B01" give a duplicate.
                if (multiCstList.Length == 1)
                {
                    sourceCat = multiCstList[0].Trim();

                    sourceDesc = string.Empty;
                    sourceValue = string.Empty;
                    gridSourceCat = string.Empty;
                    switch (sourceCat)
                    {
                        case "F20": //Brand Code
                            sourceDesc = "BRAND_CODE";
                            sourceValue = newCstCode.Trim();
                            gridSourceCat = lblBrandCode.Text.Trim();
                            break;
                    }

                    if (lblBrandCode.Text.Trim() == BrandCode.Trim() && gridSourceCat == sourceValue)
                    {
                        isDuplicated = true;
                        outputMsg = "Duplicate record found where Brand Code (" + BrandCode.Trim() + ") and " + sourceDesc + " (" + sourceValue + ") " + " already exists.";
                    }
                }
                else
                {
                    // With two or more entries, only the first two are used, and all three
                    // comparisons must hold.
                    sourceCat = multiCstList[0].Trim();
                    string secondSourceCat = multiCstList[1].Trim();

                    sourceDesc = string.Empty;
                    sourceValue = string.Empty;
                    gridSourceCat = string.Empty;
                    string secondSourceDesc = string.Empty;
                    string secondSourceValue = string.Empty;
                    string secondGridSourceCat = string.Empty;

                    switch (sourceCat)
                    {
                        case "F20": //Brand Code
                            sourceDesc = "Brand_Code";
                            sourceValue = newCstCode.Trim();
                            gridSourceCat = lblBrandCode.Text.Trim();
                            break;
                    }

                    switch (secondSourceCat)
                    {
                        case "F20": //Brand Code
                            secondSourceDesc = "Brand_Code";
                            secondSourceValue = newCstCode.Trim();
                            secondGridSourceCat = lblBrandCode.Text.Trim();
                            break;
                    }



                    if (lblBrandCode.Text.Trim() == BrandCode.Trim() && gridSourceCat == sourceValue && secondGridSourceCat == secondSourceValue)
                    {
                        isDuplicated = true;
                        outputMsg = "Duplicate record found where Brand Code (" + BrandCode.Trim() + ") and " + sourceDesc + " (" + sourceValue + ") and " + secondSourceDesc + " (" + secondSourceValue + ") " + " already exists.";
                    }
                }
            }
            return isDuplicated;
        }
        /// <summary>
        /// Removes every span from begin to the nearest following end, inclusive, matching lazily:
        /// "Alpha [A1]" with '[' and ']' becomes "Alpha ".
        /// </summary>
        private string RemoveBetween(string value, char begin, char end)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(
              string.Format(@"\{0}.*?\{1}", begin, end));
            return regex.Replace(value, string.Empty);
        }

        protected void btnAddBrandCodeCancel_Click(object sender, EventArgs e)
        {
            ddlBrandCode.SelectedValue = "";
        }

        /// <summary>
        /// Rebinds the dropdown for the code type in hfCodeType and selects the value in
        /// hfNewSelectedValue; only "F20" maps to a dropdown here. The hidden fields are cleared
        /// only when that value is found in the rebound list.
        /// </summary>
        protected void LoadDropdown()
        {
            Code code = new Code();
            code.IsActive = 1;

            DropDownList ddl = null;

            code.Category.Code = hfCodeType.Value;
            string codeType = hfCodeType.Value;

            if (codeType == "F20") ddl = ddlBrandCode;
            
            DropdownListDataBind(code, ddl);

            if (ddl.Items.FindByValue(hfNewSelectedValue.Value) != null)
            {
                ddl.SelectedValue = hfNewSelectedValue.Value;
                hfCodeAdd.Value = "";
                hfNewSelectedValue.Value = "";
            }
        }

        protected void btnLoadDropdown_Click(object sender, EventArgs e)
        {
            LoadDropdown();
        }

        /// <summary>
        /// Returns the add button to add mode when the dialog is closed.
        /// </summary>
        protected void btnAddNewClose_Click(object sender, EventArgs e)
        {
            btnAddBrandCode.Text = "Add";
            btnAddBrandCode.CommandArgument = "";
        }

        /// <summary>
        /// Discards unsaved changes by reloading the grid from the database and clearing the
        /// selection.
        /// </summary>
        protected void btnAddNewCancel_Click(object sender, EventArgs e)
        {
            CategoryBrandAllocation CategoryBrandAllocation = new CategoryBrandAllocation();
            CategoryBrandAllocation.CATEGORY_CODE = ddlCategory.SelectedValue;
            CategoryBrandAllocation.PERIOD = ddlPeriod.SelectedValue;
            GetCategoryBrandAlloctionByPeriod(CategoryBrandAllocation);

            gvBrand.SelectedIndex = -1;
        }

        /// <summary>
        /// For each data row, writes its ID, brand code and percent into the hidden fields and into
        /// the select button's onclick call, so the dialog opens with that row's values. The hidden
        /// fields are overwritten on each row and end up holding the last bound row.
        /// </summary>
        protected void gvBrand_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Button imgSelect = (Button)e.Row.FindControl("imgSelect");

                hfID.Value = gvBrand.DataKeys[e.Row.RowIndex].Values["ID"].ToString();


                hfBrandCode.Value = gvBrand.DataKeys[e.Row.RowIndex].Values["BRAND_CODE"].ToString().Trim();
                hfPercent.Value = gvBrand.DataKeys[e.Row.RowIndex].Values["PERCENT"].ToString().Trim();

                string strScript = "CallJavascriptMethodToShowDialog('" + hfBrandCode.Value + "','" + hfPercent.Value + "','" + hfID.Value + "')";

                imgSelect.Attributes.Add("onclick", strScript);

                // Binding any data row puts the add button into update mode with the text "OK".
                btnAddBrandCode.CommandArgument = "Update";
                btnAddBrandCode.Text = "OK";
            }
        }

        /// <summary>
        /// Removes an unsaved ("Temprow") row from the ViewState table by its grid index and
        /// rebinds; loaded rows are not removed here.
        /// </summary>
        protected void gvBrand_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataTable dt = new DataTable();
            int index = e.RowIndex;
            brandcode = ddlBrandCode.SelectedValue;
            string period = ddlPeriod.SelectedValue;

            if (((Button)gvBrand.Rows[index].FindControl("imgDelete")).CommandArgument == "Temprow")
            {
                if (ViewState["dt"] != null) dt = (DataTable)ViewState["dt"];

                // The grid index equals the table row index because the grid was bound directly
                // from this table.
                dt.Rows.RemoveAt(index);

                gvBrand.DataSource = dt;
                gvBrand.DataBind();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["NEWADDED"] != null && dt.Rows[i]["NEWADDED"].ToString() == "Y")
                    {
                        gvBrand.Rows[i].BackColor = Color.Orange;
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }
                }
            }
            ViewState["dt"] = dt;
        }

        /// <summary>
        /// Acts only when the clicked row's delete button carries the "delete" argument. It removes
        /// the row from the ViewState table by index, rebinds, restyles new rows and tells the user
        /// to save. The database is not touched here.
        /// </summary>
        protected void imgDelete_Click(object sender, EventArgs e)
        {

            Button btndelete = sender as Button;
            // The NamingContainer of a button inside a GridView row is that GridViewRow, which
            // gives the row index.
            GridViewRow gvr = (GridViewRow)btndelete.NamingContainer;
            DataTable dt = new DataTable();

            if (ViewState["dt"] != null) dt = (DataTable)ViewState["dt"];

            Dictionary<string, object> pk = new Dictionary<string, object>();

            if (((Button)gvBrand.Rows[gvr.RowIndex].FindControl("imgDelete")).CommandArgument == "delete")
            {

                dt.Rows.RemoveAt(gvr.RowIndex);

                gvBrand.DataSource = dt;
                gvBrand.DataBind();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["NEWADDED"] != null && dt.Rows[i]["NEWADDED"].ToString() == "Y")
                    {
                        gvBrand.Rows[i].BackColor = Color.Orange;
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CssClass = "removeImg";
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).ToolTip = "Remove";
                        ((Button)gvBrand.Rows[i].FindControl("imgDelete")).CommandArgument = "Temprow";
                    }

                }
                ViewState["dt"] = dt;
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Record Removed! Please set the percent and save the changes.", false, null);
            }
        }

        /// <summary>
        /// Reloads the grid for the newly chosen category and the current period.
        /// </summary>
        protected void ddlCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            CategoryBrandAllocation CategoryBrandAllocation = new CategoryBrandAllocation();
            CategoryBrandAllocation.CATEGORY_CODE = ddlCategory.SelectedValue;
            CategoryBrandAllocation.PERIOD = ddlPeriod.SelectedValue;
            GetCategoryBrandAlloctionByPeriod(CategoryBrandAllocation);
            ddlCategory.SelectedValue = ddlCategory.SelectedValue;
        }

        /// <summary>
        /// Builds one allocation object per grid row from the category and period dropdowns, the
        /// row's brand label and its percent text box, then sends the full list in one adapter
        /// call. Afterwards the ViewState table is cleared and the grid is reloaded from the
        /// database, so the unsaved flags disappear.
        /// </summary>
        protected void btnSaveData_Click(object sender, EventArgs e)
        {
            bool result;
            CategoryBrandAllocation bo;
            List<CategoryBrandAllocation> daList = new List<CategoryBrandAllocation>();
            glAdapter = new GLAdapter();

            try
            {
                for (int i = 0; i < gvBrand.Rows.Count; i++)
                {
                    bo = new CategoryBrandAllocation();
                    Dictionary<string, object> pk = new Dictionary<string, object>();

                    Label lblBrandCode = ((Label)gvBrand.Rows[i].FindControl("lblBrandCode"));
                    TextBox txtPercent = ((TextBox)gvBrand.Rows[i].FindControl("txtPercent"));

                    bo.CATEGORY_CODE = ddlCategory.SelectedValue;
                    bo.BRAND_CODE = lblBrandCode.Text.Trim();
                    bo.PERIOD = ddlPeriod.SelectedValue;
                    // Decimal.Parse uses the current culture and throws FormatException on empty
                    // or non-numeric text; the exception is rethrown below before anything is
                    // saved.
                    bo.PERCENT = Decimal.Parse(txtPercent.Text);

                    daList.Add(bo);
                }


                glAdapter = new GLAdapter();
                OpenDB();
                result = glAdapter.InsertBrandAllocationByCategory(daList, DbConn);

                // Clearing the table first means the reload below stores a fresh copy from the
                // database.
                ViewState["dt"] = null;
                oldbrandcode = brandcode;
                CategoryBrandAllocation CategoryBrandAllocation = new CategoryBrandAllocation();
                CategoryBrandAllocation.CATEGORY_CODE = ddlCategory.SelectedValue;
                CategoryBrandAllocation.PERIOD = ddlPeriod.SelectedValue;
                GetCategoryBrandAlloctionByPeriod(CategoryBrandAllocation);
                gvBrand.SelectedIndex = -1;
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, EPayrollBasePage.MsgBoxMessageType.Save);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            // These lines run only when saving did not throw.
            btnSave.Disabled = false;
            btnAddNewCancel.Enabled = true;
        }
    }
}
