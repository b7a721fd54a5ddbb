/*
 * Drives a page where the user picks a table in ddlTemplate and chooses which of its columns make
 * up a template header. Picking a table fills gvTHeader with every available column (for
 * TABLE_REF, extra codes are merged in) and gvSelectedTable with the columns already saved for it.
 * Add calls DeleteByTemplateID and then inserts the ticked gvTHeader rows, while Delete removes
 * the ticked gvSelectedTable rows by their ID key. Both grids send row clicks to client script
 * and, during PreRender, publish their checkbox client IDs as script arrays. Every service call
 * passes the token from GetAccessToken.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.THeaderService;

namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public class CategoryMapping
    {
        public string CodeDesc { get; set; }
        public string ID { get; set; }
    }

    public partial class TemplateTableSetup : Core.EPayrollBasePage
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            ((HtmlAnchor)Master.FindControl("node_350001_350008")).Attributes.Add("class", "pressed");

            // The table list is bound only on the first request, because rebinding on a postback
            // would reset the user's ddlTemplate selection.
            if (!IsPostBack)
            {
                LoadColumnByTable();
            }

            // Runs on every request, postbacks included.
            JqueryConfirmDialog(85);
        }

        #region Method

        /// <summary>
        /// Fills ddlTemplate from LoadTableName; the grids stay empty until a table is chosen.
        /// </summary>
        protected void LoadColumnByTable()
        {
           

            THeaderBALClient bal = new THeaderBALClient();
            AccessToken accesstoken = GetAccessToken();
            try
            {
                DataSet _ds = bal.LoadTableName(accesstoken);
                ddlTemplate.DataSource = _ds;
                ddlTemplate.DataBind();
                // The blank item at index 0 makes no table selected at first, so SelectedValue
                // starts as "".
                ddlTemplate.Items.Insert(0, new ListItem("", ""));
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Binds gvSelectedTable to the header columns already saved for the selected table, whose
        /// name is sent in TABLE_NAME.
        /// </summary>
        protected void LoadSelectedColumn()
        {            

            PHeaderService.PHeaderBALClient bal = new PHeaderService.PHeaderBALClient();
            AccessToken accesstoken = GetAccessToken();
            TEMPLATE_TABLE obj = new TEMPLATE_TABLE();
            obj.TABLE_NAME = ddlTemplate.SelectedValue;
            try
            {
                DataSet _ds = bal.LoadTemplateHeader(obj, accesstoken);
                gvSelectedTable.DataSource = _ds;
                gvSelectedTable.DataBind();         
               
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Binds gvTHeader to the columns that can be chosen for the selected table.
        /// </summary>
        protected void LoadColumnAll()
        {
            SQLService.SQLBALClient _sql = new SQLService.SQLBALClient();
            CodeService.CodeBALClient _Code = new CodeService.CodeBALClient();
            DataTable table = new DataTable();
            try
            {
                AccessToken accesstoken = GetAccessToken();
                table = _sql.LoadColumn(ddlTemplate.SelectedValue, accesstoken).Tables[0];
                // Adds a computed column named codeshow that mirrors the first column through an
                // expression. For example, a first column named CODE gives the expression [CODE],
                // so each row's codeshow equals its CODE.
                table.Columns.Add("codeshow").Expression = "[" + table.Columns[0].ColumnName + "]";

                // Because of ToUpper, "table_ref" or any other casing also takes this branch.
                if (ddlTemplate.SelectedValue.ToUpper() == "TABLE_REF")
                {
                    Period _period = new Period();
                    _period.Profile_code = EPayrollSession.sCompanyProfileCode;
                    // The year comes from the LoginToken in session, so this needs a logged-in
                    // session.
                    _period.Year = ((WebUtil.LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year;

                    DataTable table_ALL = _Code.LoadDynamicImportCode(_period, accesstoken).Tables[0];
                    // Renaming the first two columns to match table lets Merge line rows up under
                    // the same column names instead of adding new ones. Both tables need at least
                    // two columns.
                    table_ALL.Columns[0].ColumnName = table.Columns[0].ColumnName;
                    table_ALL.Columns[1].ColumnName = table.Columns[1].ColumnName;
                    table_ALL.Merge(table);
                    table = table_ALL;
                }

                gvTHeader.DataSource = table;
                gvTHeader.DataBind();
                return;               
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                _sql = null;
            }
        }


        #endregion     

        /// <summary>
        /// LoadColumnAll runs before LoadSelectedColumn, and both read the same
        /// ddlTemplate.SelectedValue.
        /// </summary>
        protected void ddlTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadColumnAll();
            LoadSelectedColumn();
        }
        /// <summary>
        /// Collects one TEMPLATE_TABLE per ticked gvTHeader row, taking the column from lblCode and
        /// the description from lblCodeShow.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
           

            PHeaderService.PHeaderBALClient bal = new PHeaderService.PHeaderBALClient();
            AccessToken accesstoken = GetAccessToken();
            List<TEMPLATE_TABLE> lst = new List<TEMPLATE_TABLE>();
            for (int i = 0; i < gvTHeader.Rows.Count; i++)
            {
                
                if (((CheckBox)gvTHeader.Rows[i].FindControl("chkColumnSelect")).Checked)
                {
                   
                    Label lblCode = (Label)gvTHeader.Rows[i].FindControl("lblCode");
                    Label lblCodeShow = (Label)gvTHeader.Rows[i].FindControl("lblCodeShow");

                    TEMPLATE_TABLE obj = new TEMPLATE_TABLE();
                    obj.TABLE_COLUMN = lblCode.Text;
                    obj.COLUMN_DESC = lblCodeShow.Text;
                    obj.TABLE_NAME = ddlTemplate.SelectedValue;
                    lst.Add(obj);
                }
            }
            try
            {
                // With nothing ticked, no service call is made and only an info message is shown.
                if (lst.Count == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Please select table name to add.");
                    return;
                }
                else
                { 
                    TEMPLATE_TABLE obj = new TEMPLATE_TABLE();
                    obj.TABLE_COLUMN = ddlTemplate.SelectedValue;
                    // The delete call comes before the insert so that the saved header is the
                    // ticked set. Afterwards the lower grid is reloaded to show it.
                    bal.DeleteByTemplateID(obj, accesstoken);
                    bal.InsertTemplateHeader(lst, accesstoken);
                    LoadSelectedColumn();
                    MsgBoxPayroll(this.Page, MessageIcon.Success , MsgBoxMessageType.Save);
                }
               
               
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds the delete list from the DataKeys of the ticked gvSelectedTable rows, so the
        /// grid's DataKeyNames must include ID and CODE.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {

            PHeaderService.PHeaderBALClient bal = new PHeaderService.PHeaderBALClient();
            AccessToken accesstoken = GetAccessToken();
            List<TEMPLATE_TABLE> lst = new List<TEMPLATE_TABLE>();

            for (int count_of_header = 0; count_of_header < gvSelectedTable.Rows.Count; count_of_header++)
            {
                
                if (((CheckBox)gvSelectedTable.Rows[count_of_header].FindControl("chkSelect")).Checked)
                {
                  
                    TEMPLATE_TABLE obj = new TEMPLATE_TABLE();
                    // Convert.ToInt32 throws if the ID key holds text that is not a number.
                    obj.ID = Convert.ToInt32(gvSelectedTable.DataKeys[count_of_header].Values["ID"]);
                    obj.TABLE_COLUMN = (String)gvSelectedTable.DataKeys[count_of_header].Values["CODE"];
                    obj.TABLE_NAME = ddlTemplate.SelectedValue;
                    lst.Add(obj);
                }
            }
            try
            {
                if (lst.Count == 0)
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Info, "Please select table name to delete.");
                    return;
                }
                else
                {
                    ERROR_OBJ _err = new ERROR_OBJ();
                    bal.DeleteByAutoID(lst, ref _err, accesstoken);

                    // The service reports failure through the ref error object. A message that is
                    // not empty, null included, shows an error, writes the message to txtLog and
                    // skips reloading the grid.
                    if (_err.ERROR_MSG1 != string.Empty)
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, "Please check error.");
                        txtLog.Text = _err.ERROR_MSG1;
                        return;
                    }
                    else
                    {

                        LoadSelectedColumn();
                        MsgBoxPayroll(this.Page, MessageIcon.Success, MsgBoxMessageType.Delete);
                    }
                }               
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }     
     
        #region function grid view
        /// <summary>
        /// Runs for each data row whenever the grid's rows are created, whether they are bound or
        /// rebuilt from view state, so the client handlers are attached on every request.
        /// </summary>
        protected void gvSelectedTable_RowCreated(object sender, GridViewRowEventArgs e)
        {
            
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox cb = e.Row.FindControl("chkSelect") as CheckBox;
                //Change the Cursor type on mouse hover 
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");

                //Register the RowSelect function to get Checkbox select 
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
                // The checkbox gets the same handler as its row, with the zero-based RowIndex, so
                // clicking either one calls OnRowSelectCheckMain for that row.
                cb.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }     
                
        }

        /// <summary>
        /// Runs just before rendering, after any rebind done in event handlers, so the array lists
        /// the rows that will actually be shown.
        /// </summary>
        protected void gvSelectedTable_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager csm = Page.ClientScript;
            System.Collections.IEnumerator gg = gvSelectedTable.Rows.GetEnumerator();
            while (gg.MoveNext())
            {
                CheckBox chk = (CheckBox)((GridViewRow)gg.Current).FindControl("chkSelect");
                // One entry is added to the chkSelect script array per row, each holding that
                // row checkbox's client ID.
                csm.RegisterArrayDeclaration("chkSelect", "'" + chk.ClientID + "'");
            }
        }

        
        #endregion

        #region function grid master
        /// <summary>
        /// Works like gvSelectedTable_RowCreated but for gvTHeader, calling OnRowSelectMaster with
        /// the row's index.
        /// </summary>
        protected void gvTHeader_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox cb = e.Row.FindControl("chkColumnSelect") as CheckBox;
                //Change the Cursor type on mouse hover 
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");

                //Register the RowSelect function to get Checkbox select 
                e.Row.Attributes.Add("onclick", "OnRowSelectMaster(" + e.Row.RowIndex + ")");
                cb.Attributes.Add("onclick", "OnRowSelectMaster(" + e.Row.RowIndex + ")");
            }     
                
        }

        /// <summary>
        /// Runs just before rendering, so rows bound in ddlTemplate_SelectedIndexChanged are
        /// already present.
        /// </summary>
        protected void gvTHeader_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager csm = Page.ClientScript;
            // This walks gvTHeader rows, so the number of chkColumnSelect entries follows
            // that grid.
            System.Collections.IEnumerator gg = gvTHeader.Rows.GetEnumerator();
            while (gg.MoveNext())
            {
                CheckBox chk = (CheckBox)((GridViewRow)gg.Current).FindControl("chkColumnSelect");
                csm.RegisterArrayDeclaration("chkColumnSelect", "'" + chk.ClientID + "'");
            }
        }
        #endregion


    }

   
}
