/*
 * Copies GL header data from one category to another. Both dropdowns list the same categories. The
 * source category's rows are read into a DataSet table and then inserted for the target inside one
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class CategoryMap : EPayrollBasePage
    {
        GLAdapter glAdapter;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The connection is opened only around the first load's binding.
                OpenDB();
                ddl_DataBind();
                CloseDB();
            }
        }

        protected void btnOK_Click(object sender, EventArgs e)
        {
            Dictionary<string, object> _dict = new Dictionary<string, object>();
            _dict.Add("Source_Category", ddlSourceCategory.SelectedValue.ToString().Trim());
            _dict.Add("Target_Category", ddlTargetCategory.SelectedValue.ToString().Trim());

            OpenDB();
            glAdapter = new GLAdapter();

            // Reads the source category's rows into DbConn.dbDataSet under "SOURCE_CATEGORY"; on
            // failure the adapter's error text is shown and the connection is closed.
            if (!glAdapter.GLHeaderNew_GetByCategory(ref DbConn, _dict, "SOURCE_CATEGORY"))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // The transaction covers only the insert; a failure rolls it back, so the target gets
            // no partial copy.
            DbConn.TransBegin();

            if (!glAdapter.GLHeaderNew_InsertByCategory(ref DbConn, DbConn.dbDataSet.Tables["SOURCE_CATEGORY"], _dict))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                DbConn.TransRollback();
                CloseDB();
                return;
            }

            DbConn.TransCommit();
            CloseDB();
            MsgBox.MsgPrompt(this, "Copy Successful.");
        }

        private void ddl_DataBind()
        {
            glAdapter = new GLAdapter();

            if (!glAdapter.Category_OpenTable(ref DbConn, false, "CATEGORY"))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Both lists bind the same table, so any category can be chosen as source or target.
            ddlSourceCategory.DataSource = DbConn.dbDataSet.Tables["CATEGORY"];
            ddlSourceCategory.DataBind();

            ddlTargetCategory.DataSource = DbConn.dbDataSet.Tables["CATEGORY"];
            ddlTargetCategory.DataBind();
        }
    }
}
