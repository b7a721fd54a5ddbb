/*
 * Lets a user pick a mapping category and edit pairs of first and second values for it, with an
 * extra custom column shown only for one GL code. loadgvMapDetail is the hub: it reads saved
 * mappings, or the copy kept in Session["tempexporttb"], adds a blank row for each code from the
 * code setup that has no mapping yet, stores the merged table back in session and binds the grid.
 * Add changes only that session table. Update and Delete write through MappingBALClient, then
 * clear the session copy so the next load rereads the service. Page_Load applies the menu
 * highlight and button permissions on every request.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CategoryService;
using Lorrerex.eSolution.ePayroll.MappingService;
using Lorrerex.eSolution.ePayroll.GLService;
namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class CodeMapping : EPayrollBasePage
    {
        /// <summary>
        /// Scratch table that LoadMappingCategory and LoadMapping overwrite on each call.
        /// </summary>
        DataTable dTable;
        /// <summary>
        /// Code setup rows cached for the life of this page instance, so several calls in one
        /// request reach the service once; the cache is not carried across postbacks.
        /// </summary>
        DataTable dTable2;
        MappingBALClient mappingBAL;
        CategoryBALClient categoryBAL;
        CodeService.CodeBALClient codeBAL;

        Category mappingcat;
        Mapping mapping;
        /// <summary>
        /// GL code cached by getGLID for this page instance; it stays empty until the first call.
        /// </summary>
        string glid;

        /// <summary>
        /// Sets the visibility of the add, delete and update buttons from the user's access row
        /// whose NODE_ID is '350005'. "T" shows a button and any other value hides it. With no
        /// session token or no matching row, the buttons keep their current visibility. This runs
        /// in Page_Load, before click handlers, so a handler that sets Visible afterwards wins.
        /// </summary>
        private void UserAccess()
        {
            if (Session["EPayrollToken"] != null)
            {
                DataTable dtUserAccess = ((EPayrollToken)Session["EPayrollToken"]).DtUserAccess;
                DataView dv = new DataView(dtUserAccess);
                dv.RowFilter = "NODE_ID = '350005'";
                if (dv != null && dv.Count > 0)
                {
                    if (dv[0]["ALLOW_ADD"].ToString() == "T")
                    {
                        btnAddMapping.Visible = true;
                    }
                    else
                    {
                        btnAddMapping.Visible = false;
                    }
                    if (dv[0]["ALLOW_DELETE"].ToString() == "T")
                    {
                        btnDeleteMapping.Visible = true;
                    }
                    else
                    {
                        btnDeleteMapping.Visible = false;
                    }
                    if (dv[0]["ALLOW_EDIT"].ToString() == "T")
                    {
                        btnUpdateMapping.Visible = true;
                    }
                    else
                    {
                        btnUpdateMapping.Visible = false;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the code setup rows for the category selected in DropDownList1 and the login
        /// year, and loads them only while dTable2 is still null.
        /// </summary>
        protected DataTable LoadCodeSetup()
        {
            if (dTable2 == null)
            {
                AccessToken accessToken = GetAccessToken();

                codeBAL = new CodeService.CodeBALClient();
                categoryBAL = new CategoryBALClient();

                mappingcat = new Category();
                mappingcat.ID = Convert.ToInt32(DropDownList1.SelectedValue);

                // LoadSingle fills mappingcat in place through ref. The Description set next
                // replaces whatever it returned with the upper-cased dropdown text before the
                // category goes to LoadCodeSetup.
                categoryBAL.LoadSingle(ref mappingcat, accessToken);
                mappingcat.Description = DropDownList1.SelectedItem.Text.ToUpper();

                Period pr = new Period();
                pr.Profile_code = EPayrollSession.sCompanyProfileCode;
                pr.Year = ((Lorrerex.WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

                try
                {
                    dTable2 = codeBAL.LoadCodeSetup(mappingcat, pr, accessToken).Tables[0];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    codeBAL = null;
                }
            }

            return dTable2;
        }
        /// <summary>
        /// Loads every mapping category and returns the first table of the service result, which
        /// also stays in dTable.
        /// </summary>
        public DataTable LoadMappingCategory()
        {
            categoryBAL = new CategoryBALClient();
            dTable = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dTable = categoryBAL.Load(accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                categoryBAL = null;
            }
            return dTable;
        }
        /// <summary>
        /// Returns the saved mappings for mapcat; callers here set only its ID.
        /// </summary>
        private DataTable LoadMapping(Category mapcat)
        {
            mappingBAL = new MappingBALClient();
            dTable = new DataTable();
            try
            {
                AccessToken accessToken = GetAccessToken();

                dTable = mappingBAL.LoadbyCategory(mapcat, accessToken).Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                mappingBAL = null;
            }
            return dTable;
        }
        /// <summary>
        /// Binds the category dropdown sorted ascending by CodeDesc. The selected value later feeds
        /// Category.ID through Convert.ToInt32, so it must parse as an integer.
        /// </summary>
        private void loadgvMapCategory()
        {
            dTable = new DataTable();
            dTable = LoadMappingCategory();
            DataView dv = new DataView(dTable);
            dv.Sort = " CodeDesc ASC";
            this.DropDownList1.DataSource = dv;
            this.DropDownList1.DataBind();

        }
        /// <summary>
        /// Handler for the header checkbox: copies its state to the chkSelect box in every data
        /// row. The cast assumes the header checkbox sits four control levels below the GridView.
        /// </summary>
        protected void chkSelect_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkHeader = (CheckBox)sender;
            GridView theGrid = (GridView)chkHeader.Parent.Parent.Parent.Parent;
            for (int i = 0; i < theGrid.Rows.Count; i++)
            {
                CheckBox checkBox = ((CheckBox)theGrid.Rows[i].Cells[0].FindControl("chkSelect"));
                checkBox.Checked = chkHeader.Checked;
            }
        }

        private void loadgvMapDetail()
        {
            DataTable dtData = new DataTable();

            mappingcat = new Category();
            mappingcat.ID = Convert.ToInt32(DropDownList1.SelectedValue);

            // When the session copy is null, mappings come from the service. Otherwise the session
            // table is reused, so rows added with Add but not yet saved survive the postback.
            if (Session["tempexporttb"] == null)
            {
                dtData = LoadMapping(mappingcat);
            }
            else
            {
                dtData = (DataTable)Session["tempexporttb"];
            }

            this.divChild1.Visible = true;

            DataTable dtAllRow = LoadCodeSetup();  //tas table
            lstCode.DataSource = dtAllRow;         //tas table
            lstCode.DataBind();

            bool notHvRow = false;
            // Adds a row for every code-setup code that no mapping's firstvalue matches, comparing
            // upper-cased and trimmed text. Example: codes "A01" and "B02" with one saved mapping
            // " a01 " leave only B02 to add, as MID 0, the category ID, "B02" and an empty second
            // value. MID 0 later makes Update insert that row instead of updating it.
            for (int i = 0; i < dtAllRow.Rows.Count; i++)
            {
                notHvRow = true;
                for (int j = 0; j < dtData.Rows.Count; j++)
                {
                    if (dtData.Rows[j]["firstvalue"].ToString().ToUpper().Trim() == dtAllRow.Rows[i]["Code"].ToString().ToUpper().Trim())
                    {
                        notHvRow = false;
                    }
                }

                if (notHvRow)
                {
                    dtData.Rows.Add(new object[] { 0, mappingcat.ID, dtAllRow.Rows[i]["code"].ToString(), string.Empty });
                }
            }

            // The merged table is stored so Add and later postbacks work on the same rows,
            // including the blank ones added above.
            Session["tempexporttb"] = dtData;

            gvMapDetail.DataSource = dtData;
            gvMapDetail.DataBind();

            if (dtData.Rows.Count == 0)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "TS Value not found.", false, null);
            }

            // The custom column's visibility and values are set after DataBind, because
            // loadGvMapDetailCustomValue reads the text boxes of the bound grid rows.
            loadGvMapDetailVisiblity();

            //Load custom GL identifier values
            loadGvMapDetailCustomValue(dtAllRow, dtData);
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // Marks this page's anchor in the master page menu as active on every request.
            System.Web.UI.HtmlControls.HtmlAnchor node_350001_350005 = (System.Web.UI.HtmlControls.HtmlAnchor)Page.Master.FindControl("node_350001_350005");
            node_350001_350005.Attributes.Add("class", "nav-link active");

            // On a first visit, any session table left by an earlier visit is cleared before
            // binding; Global uses the same key. The dropdown must be bound before loadgvMapDetail
            // because that method reads its selected value.
            if (!Page.IsPostBack)
            {
                Session["tempexporttb"] = null;
                loadgvMapCategory();
                loadgvMapDetail();

            }
            UserAccess();
        }

        #region EventHandlers

        /// <summary>
        /// Deletes each checked grid row by its DataKey (MID), then clears the session copy and
        /// reloads, so the grid shows the service state. deleted stays false when nothing was
        /// checked or the grid is empty, which picks the "No Row Selected" prompt.
        /// </summary>
        protected void btnDeleteMapping_Click(object sender, EventArgs e)
        {
            bool deleted = false;
            if (gvMapDetail.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();

                mappingBAL = new MappingBALClient();

                for (int i = 0; i < gvMapDetail.Rows.Count; i++)
                {
                    if (((CheckBox)gvMapDetail.Rows[i].FindControl("chkSelect")).Checked)
                    {
                        mapping = new Mapping();
                        mapping.MID = Convert.ToInt32(gvMapDetail.DataKeys[i].Value);

                        mappingBAL.Delete(mapping, accessToken);
                        deleted = true;
                    }
                }
                Session["tempexporttb"] = null;
                loadgvMapDetail();
            }

            if (!deleted)
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "No Row Selected");
            }
            else
            {
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Row Deleted");
            }
        }

        /// <summary>
        /// Saves every grid row whose second value is not blank. A non-zero DataKey marks an
        /// existing mapping, which is updated. A zero key, from a blank row added by
        /// loadgvMapDetail or one added with Add, is inserted. Rows with a blank second value are
        /// skipped, so this does not delete them. Afterwards the session copy is dropped and the
        /// grid reloaded from the service.
        /// </summary>
        protected void btnUpdateMapping_Click(object sender, EventArgs e)
        {
            if (gvMapDetail.Rows.Count > 0)
            {
                AccessToken accessToken = GetAccessToken();

                mappingBAL = new MappingBALClient();

                for (int i = 0; i < gvMapDetail.Rows.Count; i++)
                {
                    if (((TextBox)gvMapDetail.Rows[i].FindControl("txtSecondValue")).Text.Trim() != "")
                    {

                        mapping = new Mapping();
                        mapping.Category.ID = Convert.ToInt32(DropDownList1.SelectedValue);
                        mapping.FirstValue = ((TextBox)gvMapDetail.Rows[i].FindControl("txtFirstValue")).Text.Trim();
                        mapping.SecondValue = ((TextBox)gvMapDetail.Rows[i].FindControl("txtSecondValue")).Text.Trim();

                        // CustomID and CustomField1 are filled only for the special GL code; for
                        // any other code they keep their defaults.
                        if (getGLID() == "JONES")
                        {
                            mapping.CustomID = getGLID();
                            mapping.CustomField1 = ((TextBox)gvMapDetail.Rows[i].FindControl("txtCustomField1")).Text.Trim();
                        }

                        if (Convert.ToInt32(gvMapDetail.DataKeys[i].Value) != 0)
                        {
                            mapping.MID = Convert.ToInt32(gvMapDetail.DataKeys[i].Value);

                            mappingBAL.Update(mapping, accessToken);
                        }
                        else
                        {

                            mappingBAL.Insert(ref mapping, accessToken);
                        }
                    }
                }
                // A visible footer with a non-blank second value is inserted as one more new
                // mapping, so text typed there but never added with Add is also saved.
                if (gvMapDetail.FooterRow.Visible && ((TextBox)gvMapDetail.FooterRow.FindControl("txtSecondValue")).Text.Trim() != "")
                {
                    mapping = new Mapping();
                    mapping.Category.ID = Convert.ToInt32(DropDownList1.SelectedValue);
                    mapping.FirstValue = ((TextBox)gvMapDetail.FooterRow.FindControl("txtFirstValue")).Text.Trim();
                    mapping.SecondValue = ((TextBox)gvMapDetail.FooterRow.FindControl("txtSecondValue")).Text.Trim();

                    if (getGLID() == "JONES")
                    {
                        mapping.CustomID = getGLID();
                        mapping.CustomField1 = ((TextBox)gvMapDetail.FooterRow.FindControl("txtCustomField1")).Text.Trim();
                    }

                    mappingBAL.Insert(ref mapping, accessToken);
                }

                Lorrerex.WebUtil.MsgBox.SaveSuccess(this.Page);

                Session["tempexporttb"] = null;
                loadgvMapDetail();
            }
        }

        /// <summary>
        /// Changing the category discards unsaved edits held in the session table and rebuilds the
        /// grid for the new category.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["tempexporttb"] = null;
            loadgvMapDetail();
        }

        /// <summary>
        /// Cancel drops the session table, so rows added with Add but not saved disappear on the
        /// reload.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Session["tempexporttb"] = null;
            loadgvMapDetail();
        }

        /// <summary>
        /// The first click, while the footer is hidden, only reveals the footer, Update and Cancel.
        /// Once the footer is visible, a click copies its text into a new session-table row with
        /// MID 0 and rebinds; only Update saves that row. Positions 0 to 3 match the blank rows
        /// built in loadgvMapDetail, and position 4 holds the custom field text.
        /// </summary>
        protected void btnAddMapping_Click(object sender, EventArgs e)
        {
            if (gvMapDetail.FooterRow.Visible)
            {
                DataTable dtData = (DataTable)Session["tempexporttb"];
                DataRow drTemp = dtData.NewRow();

                drTemp[0] = 0;
                drTemp[1] = DropDownList1.SelectedValue;
                drTemp[2] = ((TextBox)gvMapDetail.FooterRow.FindControl("txtFirstValue")).Text.Trim();
                drTemp[3] = ((TextBox)gvMapDetail.FooterRow.FindControl("txtSecondValue")).Text.Trim();

                if (getGLID() == "JONES")
                {
                    drTemp[4] = ((TextBox)gvMapDetail.FooterRow.FindControl("txtCustomField1")).Text.Trim();
                }

                dtData.Rows.Add(drTemp);

                Session["tempexporttb"] = dtData;
                loadgvMapDetail();
            }
            this.btnUpdateMapping.Visible = true;
            this.btnCancel.Visible = true;
            // The footer is made visible again after loadgvMapDetail rebinds, so the next entry
            // can be typed.
            this.gvMapDetail.FooterRow.Visible = true;

            this.btnAddMapping.Focus();
        }

        #endregion

        #region Custom Field
        /// <summary>
        /// Grid column 3 is hidden by default and shown, headed "GL Identifier", only for the
        /// special GL code. The index depends on the column order in the markup.
        /// </summary>
        private void loadGvMapDetailVisiblity()
        {
            gvMapDetail.Columns[3].Visible = false;  //custom 1

            //Custom GL identifier column
            if (getGLID() == "JONES")
            {
                gvMapDetail.Columns[3].Visible = true;
                gvMapDetail.Columns[3].HeaderText = "GL Identifier";
            }
        }

        /// <summary>
        /// For the special GL code, fills each grid row's custom text box from the data row whose
        /// firstvalue, upper-cased and trimmed, equals that row's first-value text. Input is capped
        /// at 50 characters. For any other GL code the method returns at once.
        /// </summary>
        private void loadGvMapDetailCustomValue(DataTable dtAllRow, DataTable dtData)
        {
            //Custom GL identifier column
            if (getGLID() != "JONES")
            {
                return;
            }

            for (int j = 0; j < gvMapDetail.Rows.Count; j++)
            {
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    if (dtData.Rows[i]["firstvalue"].ToString().ToUpper().Trim() == ((TextBox)gvMapDetail.Rows[j].FindControl("txtFirstValue")).Text.Trim())
                    {
                        TextBox txtCustomField1 = ((TextBox)gvMapDetail.Rows[j].FindControl("txtCustomfield1"));
                        txtCustomField1.MaxLength = 50;
                        txtCustomField1.Text = dtData.Rows[i]["Customfield1"].ToString().ToUpper().Trim();
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the GL code from GLBALClient the first time it is needed in a request and reuses
        /// it afterwards. An empty result leads to a fresh call each time.
        /// </summary>
        private string getGLID()
        {
            if (string.IsNullOrEmpty(glid))
            {
                AccessToken accessToken = GetAccessToken();
                GLBALClient GLBAL = new GLBALClient();
                glid = GLBAL.GetCODE(accessToken);
            }

            return glid;
        }
        #endregion
    }
}
