/*
 * Lists global companies in a grid and sends add and edit requests to CompanySetup.aspx. On the
 * first load it fills the grid from the adapter's GLOBALCOMPANY table. It then shows a save,
 * update or not-found message when the query string's MsgBox value is S, U or E. Selecting a row
 * redirects with that row's ID, and the add button redirects with AddNew=N.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class GlobalCompanySetup : EPayrollBasePage
    {
        /// <summary>
        /// Global Company Payroll Adapter
        /// </summary>
        private CompanyAdapter adtGlobComp = new CompanyAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request, so a postback neither re-queries the companies nor
            // repeats the message.
            if (!Page.IsPostBack)
            {
                GetAllGlobalCompany();

                //Results of MsgBox from child window!
                String sMsg = this.Request.QueryString["MsgBox"];

                //successful save/update msg from child window.
                if (sMsg == "S")
                {
                    MsgBox.SaveSuccess(this.Page);
                }

                if (sMsg == "U")
                {
                    MsgBox.UpdateSuccess(this.Page);
                }

                if (sMsg == "E")
                {
                    MsgBox.ErrPrompt(this.Page, "Company not Found!");
                }
            }
        }

        /// <summary>
        /// Click for Open Company Setup page
        /// </summary>
        protected void btnAddNewCompany_Click(object sender, EventArgs e)
        {
            try
            {
                // Passing false lets the response finish instead of ending the thread, so the
                // redirect does not raise an abort exception into the catch below.
                Response.Redirect("CompanySetup.aspx?AddNew=N", false);
            }
            catch (Exception err)
            {
                MsgBox.ErrPrompt(this.Page, err.ToString());
            }
        }

        private void GetAllGlobalCompany()
        {
            OpenDB();
            bool bResult =
                adtGlobComp.OpenTableGlobalCompanies(ref DbConn, "GLOBALCOMPANY");
            // The rows are read from DbConn's data set after the connection closes, so the adapter
            // must have filled that table before returning.
            CloseDB();

            if (!bResult)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                return;
            }
            else
            {
                System.Data.DataTable dt = DbConn.dbDataSet.Tables["GLOBALCOMPANY"];
                if (dt.Rows.Count > 0)
                {
                    this.gvGlobalCompanySetup.DataSource = dt;
                    this.gvGlobalCompanySetup.DataBind();
                }
                else
                {
                    // With no rows, one blank row is bound so the grid still renders its columns.
                    // Its cells are then merged into one spanning cell; for example, five columns
                    // give a single cell with ColumnSpan 5 showing the message.
                    dt.Rows.Add(dt.NewRow());
                    this.gvGlobalCompanySetup.DataSource = dt;
                    this.gvGlobalCompanySetup.DataBind();

                    // The column count must be taken before the cells are cleared.
                    int nColCount = this.gvGlobalCompanySetup.Rows[0].Cells.Count;
                    this.gvGlobalCompanySetup.Rows[0].Cells.Clear();
                    this.gvGlobalCompanySetup.Rows[0].Cells.Add(new TableCell());
                    this.gvGlobalCompanySetup.Rows[0].Cells[0].ColumnSpan = nColCount;
                    this.gvGlobalCompanySetup.Rows[0].Cells[0].Text = "No Record Found";
                }
            }
        }

        protected void gvGlobalCompanySetup_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = gvGlobalCompanySetup.SelectedIndex;
            // The second cell is expected to hold the company ID, so reordering the grid's columns
            // changes what is sent.
            string id = gvGlobalCompanySetup.Rows[index].Cells[1].Text.ToString().Trim();

            Response.Redirect("CompanySetup.aspx?ID=" + id, false);


        }
    }

}
