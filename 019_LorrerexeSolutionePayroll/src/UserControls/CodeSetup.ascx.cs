/*
 * Shows the codes and descriptions of one category in a DataList, and lets the user add, update,
 * select, edit or delete them. The category comes from the "lookcat" query string on every
 * request, and Page_Load on first load or Rebind resets the selected code and calls BindData to
 * fill the list. Each database step opens the shared DbConn with the session's DbToken, calls
 * EmployeeAdapter, then closes it. On failure the adapter's ErrMsg is shown; on success the list
 * is reloaded and the text boxes are cleared.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
	/// <summary>
	///		Summary description for CodeSetup.
	/// </summary>
	public class CodeSetup : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.CustomValidator cvCode;
		protected System.Web.UI.WebControls.Label lblCode;
		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Label lblDescr;
		protected System.Web.UI.WebControls.TextBox txtDescr;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.DataList dlistCode;

        /// <summary>
        /// Shared by every handler; BindData and GetCodeItem read results from its dbDataSet after
        /// the adapter fills it.
        /// </summary>
        private DbConnect DbConn = new DbConnect();
        private EmployeeAdapter adtEmp = new EmployeeAdapter();

        /// <summary>
        /// These fields are not kept in ViewState, so they hold their values only for the current
        /// request.
        /// </summary>
        private string sCategory = string.Empty;
        private string sCode = string.Empty;
        private string sDescr = string.Empty;
        private string sCodeText = "Code";

        public string Code
        {
            get
            {
                // An empty ViewState entry falls back to sCode, so a code chosen with SELECT wins
                // over one set in code.
                return string.IsNullOrEmpty(this.ViewState["Code"] as string) ? sCode : this.ViewState["Code"].ToString();
            }
            set
            {
                // Before ViewState["Code"] exists the value goes only to sCode and is lost after
                // the request. Once Page_Load or Rebind has stored the empty string there, it is
                // no longer null, so later sets persist.
                if (this.ViewState["Code"] == null)
                    sCode = value;
                else
                    this.ViewState["Code"] = value;

            }
        }

        public string CodeText
        {
            get
            {
                return sCodeText;
            }
            set
            {
                sCodeText = value;
            }
        }
        public string Description
        {
            get
            {
                return sDescr;
            }
            set
            {
                sDescr = value;
            }
        }
        
        public string Category
        {
            get
            {
                return sCategory;
            }
            set
            {
                sCategory = value;
            }
        }
        
        private void OpenDB()
        {
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        private void CloseDB()
        {
            DbConn.CloseConnection();
        }
        private void BindData()
        {		
            OpenDB();
            // Loads every code of the current Category into the "dtCodeProfile" table of DbConn's
            // data set.
            bool bRet = adtEmp.OpenTableCode(ref DbConn, true, "dtCodeProfile", Category);
            CloseDB();		
            // On failure the list keeps whatever it last bound.
            if (!bRet)
            {
                MsgBox.ErrPrompt(this.Page, adtEmp.ErrMsg);
            }
            else
            {
                System.Data.DataTable dt = (System.Data.DataTable)DbConn.dbDataSet.Tables["dtCodeProfile"];
                // The view has no filter or sort, so rows appear in the order the table returns
                // them.
                System.Data.DataView dv = new System.Data.DataView(dt);

                dlistCode.DataSource = dv;
                dlistCode.DataBind();
            }
        }        
        
        /// <summary>
        /// With an empty or null sCode the item is built from the trimmed text boxes. Otherwise it
        /// is looked up by Category and code, and the item stays unfilled if the lookup fails or
        /// finds no row.
        /// </summary>
        private CodeItem GetCodeItem(string sCode)
        {
            CodeItem Code = new CodeItem();
            if (string.IsNullOrEmpty(sCode))
            {
                Code.Code = txtCode.Text.Trim();
                Code.Description = txtDescr.Text.Trim();
                Code.Category = sCategory;
            }
            else
            {
                OpenDB();
                bool bRet = adtEmp.OpenTableCodeProfile(ref DbConn, false, "dtCodeProfile", null, Category, sCode, null);
                CloseDB();
                if (bRet)
                {
                    // Only the first matching row is used.
                    if (DbConn.dbDataSet.Tables["dtCodeProfile"].Rows.Count > 0)
                    {
                        Code.Code = DbConn.dbDataSet.Tables["dtCodeProfile"].Rows[0]["CODE"].ToString().Trim();
                        Code.Description = DbConn.dbDataSet.Tables["dtCodeProfile"].Rows[0]["DESC"].ToString().Trim();
                        Code.Category = sCategory;
                    }
                }
            }
            return Code;
        }

        /// <summary>
        /// Lets a host page reload the list and clear the selection on a postback, which Page_Load
        /// does only on first load.
        /// </summary>
        public void Rebind()
        {
            this.ViewState["Code"] = string.Empty; //clear existing code
            lblCode.Text = sCodeText;

            if (!string.IsNullOrEmpty(Request.QueryString["lookcat"]))
                sCategory = Request.QueryString["lookcat"];
            BindData();
        }
        public void CodeSetupUnBind()
        {
            dlistCode.DataSource = null;
            dlistCode.DataBind();
        }

		protected void Page_Load(object sender, System.EventArgs e)
		{			
            if (!string.IsNullOrEmpty(Request.QueryString["lookcat"]))
                sCategory = Request.QueryString["lookcat"];

			if (!IsPostBack)
			{                
                this.ViewState["Code"] = string.Empty; //clear existing code
                lblCode.Text = sCodeText;

                BindData();
			}
		}
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            bool bExist = false;
            CodeItem Code = GetCodeItem(null);
            // Decides between update and insert by comparing against the labels bound in the list,
            // trimmed and case-insensitive. For example, a shown " abc" matches a typed "ABC", so
            // the row is updated. Codes not bound in the list count as new.
            foreach (DataListItem dli in dlistCode.Items)
            {
                Label valCode = (Label)dli.FindControl("valCode");
                if (valCode.Text.ToUpper().Trim() == txtCode.Text.ToUpper().Trim())
                    bExist = true;
            }
            OpenDB();
            // bExist is reused to hold whether the update or insert succeeded.
            if (bExist) //update
                bExist = adtEmp.UpadateTableCodeProfile(ref DbConn, true, Code);
            else //insert
                bExist = adtEmp.InsertTableCodeProfile(ref DbConn, true, Code);
            CloseDB();

            if (!bExist)
            {
                MsgBox.ErrPrompt(this.Page, adtEmp.ErrMsg);
            }
            else
            {
                BindData();
                txtCode.Text = "";
                txtDescr.Text = "";
            }
        }
        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            OpenDB();
            // Deletes the code typed in the text box rather than a row picked in the list.
            bool bRet = adtEmp.DeleteTableCodeProfile(ref DbConn, true, GetCodeItem(null));
            CloseDB();

            if (!bRet)
            {
                MsgBox.ErrPrompt(this.Page, adtEmp.ErrMsg);
            }
            else
            {
                BindData();
                txtCode.Text = "";
                txtDescr.Text = "";
            }
        }
        protected void dlistCode_ItemCommand(object source, DataListCommandEventArgs e)
        {
            // The lookup runs before the command is checked, so every command costs one query. An
            // empty argument reads the text boxes instead.
            CodeItem Code = GetCodeItem(e.CommandArgument.ToString());
            if (e.CommandName.ToUpper() == "SELECT")
            {
                // Stored in ViewState so the Code property returns it on later requests; sDescr
                // lasts only for this one.
                this.ViewState["Code"] = Code.Code;
                sDescr = Code.Description;
            }
            else if (e.CommandName.ToUpper() == "EDIT")
            {
                // Filling the text boxes makes the next Save match an existing row, so it updates
                // instead of inserting.
                txtCode.Text = Code.Code;
                txtDescr.Text = Code.Description;
                sCode = Code.Code;
                sDescr = Code.Description;
            }
            else if (e.CommandName.ToUpper() == "DELETE")
            {
                OpenDB();
                bool bRet = adtEmp.DeleteTableCodeProfile(ref DbConn, false, Code);
                CloseDB();

                if (!bRet)
                {
                    MsgBox.ErrPrompt(this.Page, adtEmp.ErrMsg);
                }
                else
                    BindData();
            }
        }

        public void HandleButtonSave(EventHandler handle)
        {
            // Adds the handler to the button's Click event, so it runs alongside any handler
            // already attached.
            this.btnSave.Click += handle;
        }
        public void HandleButtonDelete(EventHandler handle)
        {
            this.btnDelete.Click += handle;
        }
        public void HandleDListItemCommand(System.Web.UI.WebControls.DataListCommandEventHandler handle)
        {
            this.dlistCode.ItemCommand += handle;
        }
    }
}
