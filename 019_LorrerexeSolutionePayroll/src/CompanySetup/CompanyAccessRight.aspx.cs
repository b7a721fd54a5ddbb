/*
 * Lets the user pick the working company from a grid of company codes and names that
 * CompanyBALClient returns for the session's query settings. BindCompanyAccessRight loads, sorts
 * and binds the rows, then preselects the row that matches the company code in EPayrollToken. It
 * runs on first load and again when the sort radio list changes. Each data row posts back a grid
 * select command when clicked, and GridCompany_SelectedIndexChanged then stores the chosen code in
 * both session tokens and clears the selections tied to the previous company.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.CompanyService;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class CompanyAccessRight : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // "D" is not "C", so the first display is sorted by company name.
                BindCompanyAccessRight(ref DbConn,false, "D");
            }
        }

        public void BindCompanyAccessRight(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans,string colName)
        {
            CompanyBALClient objBAL = new CompanyBALClient();
            BO.Query objQuery = new BO.Query();
            // Any value other than "C" sorts by name: "C" gives "COMPANYCODE ASC", while "D" gives
            // "COMPANYNAME ASC".
            colName = colName == "C" ? "COMPANYCODE" : "COMPANYNAME";
            string sortBy = "ASC";
            objQuery.UQuery = ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            objQuery.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            objQuery.AccessQuery = ((Lorrerex.WebUtil.LoginToken)Session["LoginToken"]).PayrollEntity.AccessQuery;

            AccessToken accessToken = GetAccessToken();
                        
            DataTable dt = objBAL.LoadCodeandNamebyQuery(objQuery, accessToken).Tables[0];
            // Setting DefaultView.Sort alone leaves the table's own row order unchanged; ToTable
            // copies the rows out in sorted order so the grid binds them that way.
            dt.DefaultView.Sort = colName + " " + sortBy;  dt = dt.DefaultView.ToTable();
            GridCompanyAccessRight.DataSource = dt;
            GridCompanyAccessRight.DataBind();
            string sCompanyCode = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode.ToString().ToUpper();
            for (int i=0;i<GridCompanyAccessRight.Rows.Count;i++)
            {
                // Cell 0 is compared without regard to case against the session company code; if
                // several rows matched, the last one would stay selected.
                if (GridCompanyAccessRight.Rows[i].Cells[0].Text.Trim().ToUpper() == sCompanyCode)
                {
                    // Grid cell text is HTML-encoded, so it is decoded before it is shown in the
                    // text box.
                    txtCompanyDescr.Text = HttpUtility.HtmlDecode(GridCompanyAccessRight.Rows[i].Cells[1].Text).Trim();                              
                    GridCompanyAccessRight.SelectedIndex = i;
                }
            }
        }

        protected void GridCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridViewRow gr = GridCompanyAccessRight.SelectedRow;
            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode = Server.HtmlDecode(gr.Cells[0].Text.Trim().ToString());
            txtCompanyDescr.Text = HttpUtility.HtmlDecode(gr.Cells[1].Text).Trim();
            ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SCompanyCode = gr.Cells[0].Text.Trim().ToString();
            // The employee selection and cached employee data belong to the previous company, so
            // they are cleared here.
            Session["empIDSelected"] = null;
            EPayrollSession.SelectedEmpNo = "";
            EPayrollSession.SelectedEmpName = "";
            EPayrollSession.CompanyRegistrationNumber = string.Empty;
            Session["employeedata_session"] = null; //clear the session 
            Session["zero_employee_count_first_tab"] = null;
            // The query filter is reset only when one is set, and the message then tells the user
            // so; QueryCode falls back to ALL.
            if (EPayrollSession.XQuery != string.Empty)
            {
                EPayrollSession.XQuery = "";
                ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery = "";
                EPayrollSession.QueryCode = "ALL";
                MsgBoxPayroll(this.Page, MessageIcon.Success, "You have selected the company, " + gr.Cells[0].Text.Trim() + ". \\nYour Query selection is being reset.", false);
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Success, "You have selected the company," + gr.Cells[0].Text.Trim() + ".", false);
            }
        }

        protected void GridCompanyAccessRight_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Hover and click script is attached only while no row is in edit mode.
                if (GridCompanyAccessRight.EditIndex < 0)
                {
                    e.Row.Attributes["onmouseover"] =
                        "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                    e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                    // For row 2 this gives a postback with the argument "Select$2", which the
                    // GridView handles as a select command that raises SelectedIndexChanged.
                    e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(this.GridCompanyAccessRight,
                                                                                               "Select$" +
                                                                                               e.Row.RowIndex.ToString());
                }
            }
        }
        protected void rdoSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {            
            BindCompanyAccessRight(ref DbConn, false,rdoSortBy.SelectedValue);
        }

    }
}
