/*
 * Lets a payroll user pick a saved query from a grid and records the choice in session state so
 * that later pages filter employees by it. Page_Load takes a user id from the EPayrollToken in
 * session and throws if neither its user id nor its employee number is set. On the first request
 * it binds the grid, and on every request it rebuilds the summary text and reselects the row
 * matching the stored query code. Clicking a row posts back a Select command, wired in
 * gvQueryCodes_RowDataBound. gvQueryCodes_SelectedIndexChanged then fetches the query's filter
 * text for the login period and copies it, with the code, description and id, into
 * EPayrollSession, the PayrollToken and the EPayrollToken, before reloading the employee filter
 * table.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Microsoft.SqlServer.Server;
using Lorrerex.eSolution.ePayroll.ReportMainService;
using Lorrerex.eSolution.ePayroll.ReportDetailService;
using Lorrerex.eSolution.ePayroll.EmployeeService;


namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class QuerySelection : EPayrollBasePage
    {
        ReportMainBALClient reportmainBAL;
        ReportDetailBALClient reportdetailBAL;
        EmployeeBALClient employeeBAL;
        protected void Page_Load(object sender, EventArgs e)
        {
            string strUserId=string.Empty;
            // The user id comes from the EPayrollToken's user id when one is set, and from its
            // employee number otherwise; with both empty the request fails here.
            if(!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId)){
                strUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.Trim();
            }
            else if (!string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno))
            {
                strUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno.Trim();
            }
            else
            {
                throw new Exception("UserID Not Found!!");
            }

            if (!IsPostBack)
            {
               
                AccessToken token = GetAccessToken();
                reportmainBAL = new ReportMainBALClient();                

                // Only the first table of the returned set is bound to the grid.
                DataTable dt = reportmainBAL.LoadIDandNameandDescriptionbyUserID(token).Tables[0];
                
                // The computed column gives 0 to rows whose first column is negative and 1 to all
                // others. Sorting on it first lists, for example, a row with -1 ahead of a row
                // with 5, and each group is ordered by the second column.
                DataColumn sortCol = dt.Columns.Add("Sort");
                sortCol.Expression = "iif(" + dt.Columns[0].ColumnName + "<0,0,1)";
                dt.DefaultView.Sort = "SORT ASC," + dt.Columns[1].ColumnName + " ASC";

                // Binding a DataTable binds its DefaultView, so the sort set above decides the row
                // order.
                gvQueryCodes.DataSource = dt;
                gvQueryCodes.DataBind();

                this.txtSummary.Text = "NONE";
            }

            // This runs on postbacks too, and before gvQueryCodes_SelectedIndexChanged. On a
            // selection postback the summary and the highlighted row first show the previous
            // choice, and the handler then overwrites them.
            if (System.Web.HttpContext.Current.Session["EPayrollToken"] != null)
            {
                string Query_Code = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode;
                
                //load data from token, select query not clear data, back to correspondence query
                if (Query_Code!=null && Query_Code.Trim() != "")
                {
                    txtSummary.Text = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryCode + " - " + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryDescr;
                }
                else
                {
                    txtSummary.Text = "NONE";
                }

                //fix back when select query , display selected query
                if (Query_Code != null && Query_Code.Trim() != ""&&gvQueryCodes!=null&&gvQueryCodes.Rows.Count>0)
                {
                    // The loop does not stop at a match, so if several rows carry the same code
                    // the last one stays selected.
                    for (int i = 0; i < gvQueryCodes.Rows.Count;i++)
                    {
                        if (gvQueryCodes.Rows[i].Cells[0].Text.Trim() == Query_Code.Trim())
                        {
                            gvQueryCodes.SelectedIndex = i;
                        }
                    }
                }
            }
            else
            {
                txtSummary.Text = "NONE";
            }

        }

        protected void gvQueryCodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            Session["_AutoCompleteObj"] = null;
            GridView gv = (GridView)sender;
            gvQueryCodes.SelectedIndex = gv.SelectedIndex;
            gvQueryCodes.EditIndex = gv.EditIndex;

            ReportMain reportMain = new ReportMain();
            employeeBAL = new EmployeeBALClient();
            AccessToken token = GetAccessToken();
            String xqueryfilter = "";

            // Without a login period the current year and zero-padded month are used, so month 3
            // gives the year followed by "03".
            string period = !string.IsNullOrEmpty(((LoginToken)HttpContext.Current.Session["LoginToken"]).Period) ? ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period
                            : (DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0'));

            // With no row selected the stored query is left unchanged, and only the employee
            // filter below is reloaded from it.
            if (gv.SelectedIndex >= 0)
            {
                reportMain.Selection = "XQUERY";
                reportMain.Name = gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[0].Text;
                reportMain.Description = gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[1].Text;
                // add -1 when id is null                
                if (gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[2].Text != null && gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[2].Text.Trim() != "")
                {
                    reportMain.ID = Convert.ToInt32(gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[2].Text);
                }
                else 
                {
                    reportMain.ID = -1;
                }
                reportMain.Type = "Q";

                if (reportMain.ID != 0)
                {
                    reportdetailBAL = new ReportDetailBALClient();
                    Period per = new Period();
                    per.Value = period;
                    xqueryfilter = reportdetailBAL.GetQuerySelectionbyReportMainandPeriod(reportMain, per, token);
                }
                else
                {
                    // An id of 0 stores a single space as the filter text instead of asking the
                    // service.
                    xqueryfilter = " ";
                }
                EPayrollSession.XQuery = xqueryfilter;
                EPayrollSession.QueryID = reportMain.ID;
                // Cell text is HTML-encoded by the grid, so it is decoded before being stored; an
                // empty description cell renders as &nbsp; and is stripped first.
                EPayrollSession.QueryCode = HttpUtility.HtmlDecode(gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[0].Text);
                EPayrollSession.QueryDescr = HttpUtility.HtmlDecode(gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[1].Text.Replace("&nbsp;", ""));

                // The PayrollToken is assumed to be in session; it receives the same four values
                // as the EPayrollToken below.
                PayrollToken payrollToken = (PayrollToken)Session["PayrollToken"];
                payrollToken.XQuery = xqueryfilter;
                payrollToken.QueryID = reportMain.ID;
                payrollToken.QueryCode = EPayrollSession.QueryCode;
                payrollToken.QueryDescr = EPayrollSession.QueryDescr;

                // EPayrollSession is the PayrollToken's; the pages (and this page's load and the
                // employee filter below) read the chosen query from the EPayrollToken.
                EPayrollToken ePayrollToken = (EPayrollToken)Session["EPayrollToken"];
                ePayrollToken.XQuery = xqueryfilter;
                ePayrollToken.QueryID = reportMain.ID;
                ePayrollToken.QueryCode = EPayrollSession.QueryCode;
                ePayrollToken.QueryDescr = EPayrollSession.QueryDescr;
            }

            //Avoid Error when empty data is selected
            BO.Query query = new BO.Query();
            // The employee filter is rebuilt from the token's UQUERY together with the XQuery just
            // stored. The first table of employee numbers and company codes becomes the token's
            // EmployeeFilter.
            query.UQuery = ((EPayrollToken)Session["EPayrollToken"]).UQUERY;
            query.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            DataSet ds_employeeFilter = employeeBAL.LoadEmployeeNoandCompanyCodebyQuery(query, token);
            ((EPayrollToken)Session["EPayrollToken"]).EmployeeFilter = ds_employeeFilter.Tables[0];
            PayrollToken payrollToken2 = (PayrollToken)Session["PayrollToken"];
            payrollToken2.EmployeeFilter = EPayrollSession.EmployeeFilter;

            // The code cell is shown as the grid rendered it, while the description is
            // HTML-decoded.
            txtSummary.Text = gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[0].Text + " - " + HttpUtility.HtmlDecode(gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[1].Text);

            // The selected employee is cleared, so pages reached next do not keep an employee
            // picked under the previous query.
            Session["empIDSelected"] = null;
            EPayrollSession.SelectedEmpNo = string.Empty;
            Session["zero_employee_count_first_tab"] = null;
            MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "You have selected the query, " + gvQueryCodes.Rows[gvQueryCodes.SelectedIndex].Cells[0].Text + ".", false, null);
        }

        protected void gvQueryCodes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // RowState is compared for exact equality, so only rows whose state is plain Normal or
            // Alternate, and the header, have the third column hidden.
            if ((e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate) &&
                (e.Row.RowType == DataControlRowType.DataRow || e.Row.RowType == DataControlRowType.Header))
            {

                e.Row.Cells[2].Visible = false;
            }
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The match is exact and case-sensitive on the rendered code text, so only these
                // five codes are shown in bold.
                if (e.Row.Cells[0].Text == "ALL" || e.Row.Cells[0].Text == "ACTIVE" || e.Row.Cells[0].Text == "CONF"
                   || e.Row.Cells[0].Text == "HIRE"
                   || e.Row.Cells[0].Text == "TERM")
                {
                    e.Row.Cells[0].Font.Bold = true;
                    e.Row.Cells[1].Font.Bold = true;
                }
            }
            // Row hover and click behaviour is added only while no row is in edit mode. The
            // onclick posts back "Select$" with the row index, for example "Select$3", which the
            // grid handles by selecting that row and raising gvQueryCodes_SelectedIndexChanged.
            if (e.Row.RowType == DataControlRowType.DataRow && gvQueryCodes.EditIndex < 0)
            {
                e.Row.Attributes["onmouseover"] = "this.style.cursor='pointer';this.style.backgroundColor='#FFFF99'";
                e.Row.Attributes["onmouseout"] = "this.style.textDecoration='none';this.style.backgroundColor=''";
                e.Row.Attributes["onclick"] = Page.ClientScript.GetPostBackClientHyperlink(gvQueryCodes, "Select$" + e.Row.RowIndex.ToString());
            }
        }
    }
}
