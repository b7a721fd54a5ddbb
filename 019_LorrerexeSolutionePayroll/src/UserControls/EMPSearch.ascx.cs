using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    /// <summary>
    /// The employee search popup of the TORMENEX report selections (BankModeCheckingIndex,
    /// CostCentreAllocation), written from those pages' calls: the page hands its handlers for the
    /// control's search and close buttons, the result grid's row command (CommandName Select,
    /// CommandArgument the employee number), the category, filter and page lists and the paging links;
    /// ExternalSearchCall lists the employees whose number or name holds the search text.
    /// </summary>
    public class EMPSearch : System.Web.UI.UserControl
    {
        protected Label lblSearch;
        protected DropDownList ddlCategorizedBy;
        protected DropDownList ddlFilterBy;
        protected TextBox txtSearch;
        protected Button btnSearch;
        protected Button btnClose;
        protected GridView grdSearch;
        protected DropDownList ddlPages;
        protected LinkButton lnkPrev;
        protected LinkButton lnkNext;

        public void HandleButtonSearch(EventHandler handler) { btnSearch.Click += handler; }
        public void HandleButtonClose(EventHandler handler) { btnClose.Click += handler; }
        public void HandleRowCommand(GridViewCommandEventHandler handler) { grdSearch.RowCommand += handler; }
        public void HandleSelectedIndexChanged(EventHandler handler) { ddlCategorizedBy.SelectedIndexChanged += handler; }
        public void HandleFilterSelectedIndexChanged(EventHandler handler) { ddlFilterBy.SelectedIndexChanged += handler; }
        public void HandlerddlPagesSelectedIndexChanged(EventHandler handler) { ddlPages.SelectedIndexChanged += handler; }
        public void HandlerPaginate(CommandEventHandler handler) { lnkPrev.Command += handler; lnkNext.Command += handler; }

        /// <summary>Lists the employees whose number or name holds the search text.</summary>
        public void ExternalSearchCall()
        {
            DbConnect db = new DbConnect();
            if (!db.OpenConnection((DbToken)Session["DbToken"]))
                throw new Exception(db.ErrMsg);
            try
            {
                DataTable dt = new DataTable();
                Dictionary<string, object> param = new Dictionary<string, object> { { "@TEXT", "%" + txtSearch.Text.Trim() + "%" } };
                if (!db.FillTable("SELECT EMP_NO, EMP_NAME FROM EMPLOYEE WHERE EMP_NO LIKE @TEXT OR EMP_NAME LIKE @TEXT ORDER BY EMP_NO", false, ref dt, param))
                    throw new Exception(db.ErrMsg);
                grdSearch.DataSource = dt;
                grdSearch.DataBind();
            }
            finally
            {
                db.CloseConnection();
            }
        }

        /// <summary>Clears the search and its result.</summary>
        public void ExternalCloseCall()
        {
            txtSearch.Text = string.Empty;
            grdSearch.DataSource = null;
            grdSearch.DataBind();
        }
    }
}
