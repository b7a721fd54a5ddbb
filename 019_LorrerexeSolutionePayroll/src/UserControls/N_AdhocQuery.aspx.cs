/*
 * Lets the user pick a search criterion, lists the matching employees, companies or codes in a
 * checkbox grid, and turns the ticked rows into a sub-query that becomes the active "AD-HOC"
 * query. Page_Load reads the access token, defaults the session query code, adapts the layout from
 * the "param" query string, and on first load fills the grid with employees. Changing the
 * criterion or the active/all radio button reloads the grid through loadTableData.
 * btnUseQuery_Click gets the sub-query through GetSubQuery and GetCode, stores it in both session
 * tokens, and clears selection and paging state held in session.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
namespace Lorrerex.eSolution.ePayroll.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using Lorrerex.eSolution.ePayroll.CompanyService;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.ePayroll.EmployeeService;
    using Lorrerex.eSolution.ePayroll.Adapter;
    using Lorrerex.WebUtil;

    public partial class N_AdhocQuery : EPayrollBasePage
    {
        #region Global Variables
        DataTable dt = new DataTable();
        /// <summary>
        /// Set at the top of every Page_Load, so GetAllEmployee and GetAllByCode can use it only
        /// after that assignment has run in the same request.
        /// </summary>
        private  AccessToken accesstoken;
        /// <summary>
        /// Taken from the "param" query string; "1" switches to the compact layout and "adhoc" sets
        /// the page title, while any other value leaves the layout unchanged.
        /// </summary>
        string title = "";
        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)

        {
            accesstoken = GetAccessToken();

            // An empty query code is replaced with "ALL" before the label below reads it.
            if (EPayrollSession.QueryCode == "")
                    EPayrollSession.QueryCode = "ALL";

                if (Request.QueryString["param"] != null)
                {
                    title = Request.QueryString["param"];
                }
           
                // Compact layout: the title and header are hidden, the wrapper divs lose their
                // attributes, and the grid area is fixed at 200px high.
                if (title == "1")
                {
                    lblTitle.Visible = false;
                    divMain.Attributes.Clear();
                    divContainer.Attributes.Clear();
                    divHeader.Visible = false;
                    divAdhocQuery.Style.Add("height", "200px !important;");
                }
                if (title == "adhoc")
                {
                    lblTitle.Text = "Adhoc Query";
                }
            

            // The current query code is shown only when a login token is in session.
            if ((LoginToken)Session["LoginToken"] != null)
            {
                
                    if (EPayrollSession.QueryCode == "AD-HOC")
                    {
                        lblQuery.Text = "AD-HOC";
                    }
                    else
                    {
                        lblQuery.Text = EPayrollSession.QueryCode;
                    }
                
            }

            // On the first load the grid shows employees, so the headers are set to employee
            // columns and the dropdown's initial value is kept in ViewState.
            if (!IsPostBack)
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                ViewState["itemAdhoc"] = null;
                GetAllEmployee();

                ViewState["selected"] = ddlSearchCriterier.SelectedValue;
            }
            // Runs on every request, including postbacks.
            lblCompanySelected.Text = EPayrollSession.sCompanyCode;

        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Fills the grid with company codes and names from the company service, filtered by the
        /// user's query; AccessQuery is set to "Y" only when that query is non-empty.
        /// </summary>
        protected void GetAllCompanies()
        {
            try
            {
                CompanyBALClient oCompanyBAL = new CompanyBALClient();
                Query query = new Query();
                query.UQuery = EMSGlobal.UserQuery();
                if (!string.IsNullOrEmpty(query.UQuery))
                    query.AccessQuery = "Y";
                AccessToken _accesstoken = GetAccessToken();
                DataTable dt = oCompanyBAL.LoadCodeandNamebyQuery(query, _accesstoken).Tables[0];             

                // Sorting the DefaultView and copying it with ToTable gives a table whose Rows are
                // in COMPANYCODE order, because iterating dt.Rows directly ignores the view's
                // sort.
                dt.DefaultView.Sort = "COMPANYCODE ASC";
                dt = dt.DefaultView.ToTable();
                List<EmpNoAndEmpName> empNoList = new List<EmpNoAndEmpName>();

                foreach (DataRow row in dt.Rows)
                {
                    // The "ALL" company entry is skipped, matched after trimming and upper-casing,
                    // so "all " is skipped too.
                    if (row["COMPANYCODE"].ToString().Trim().ToUpper() != "ALL")
                    {
                        EmpNoAndEmpName emp = new EmpNoAndEmpName();

                        if (row["COMPANYCODE"] != DBNull.Value)
                            emp.No = row["COMPANYCODE"].ToString().Trim();

                        if (row["CompanyName"] != DBNull.Value)
                            emp.EmpName = row["CompanyName"].ToString().Trim();

                        empNoList.Add(emp);
                    }
                }
                gvMain.DataSource = empNoList;
                gvMain.DataBind();
                // The count is the number of bound grid rows, so it excludes the skipped "ALL"
                // row.
                lblTotalCount.Text = gvMain.Rows.Count.ToString();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills the grid with employees for the session company and login year, passing the user
        /// query and the session XQuery; choosing "NRIC" also sets QueryParamTRX so the service
        /// uses that column.
        /// </summary>
        protected void GetAllEmployee()
        {
            try
            {
                
                EmployeeBALClient oEmployeeBAL = new EmployeeBALClient();
                Period period = new Period();
                Query query = new Query();
                Company company = new Company();
                company.Code = EPayrollSession.sCompanyCode;
                
                period.Year = LoginSession.Year;
                query.UQuery = EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;
                query.CompanyCode = EPayrollSession.sCompanyCode;

                if (ddlSearchCriterier.SelectedValue == "NRIC")
                    query.QueryParamTRX = "NRIC";

                EMSGlobal emsGlobal = new EMSGlobal();
                string queryEMS = emsGlobal.EmsGlobalQuery();

                List<EmpNoAndEmpName> empList = oEmployeeBAL.GetAllEmployeeForAddHoqQuery(company, period, query, accesstoken);

                gvMain.DataSource = empList;
                gvMain.DataBind();
                
                // The total comes from a separate count call to the service, not from the rows
                // bound to the grid.
                lblTotalCount.Text = oEmployeeBAL.GetEmpCountForAdHodQuery(company, period, query, accesstoken).ToString();
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fills the grid with codes of the category named by searchtype; showAllCode is passed to
        /// the service unchanged, and the count is taken from the bound rows.
        /// </summary>
        protected void GetAllByCode(string searchtype, bool showAllCode)
        {
            try
            {
                DataTable dt = new DataTable();
                Category category = new Category();
                Company company = new Company();
                Period period = new Period();
                Query query = new Query();

                category.Code = searchtype;
                company.Code = EPayrollSession.sCompanyCode;
                period.Year = LoginSession.Year;
                query.UQuery = EMSGlobal.UserQuery();
                

                EmployeeBALClient client = new EmployeeBALClient();
                List<EmpNoAndEmpName> empList = client.GetAllEmployeeByCodeForAddHoqQUery(category, company, period, query,accesstoken, showAllCode);
                gvMain.DataSource = empList;
                gvMain.DataBind();
                lblTotalCount.Text = gvMain.Rows.Count.ToString();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        protected void ddlSearchCriterier_OnSelectedChanged(object sender, EventArgs e)
        {
            loadTableData();
        }

        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            // Each data row gets a pointer cursor, and both the row and its checkbox call the
            // client function OnRowSelectCheckMain with the row index.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelect = e.Row.FindControl("chkSelectMain") as CheckBox;
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");

                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
                chkSelect.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }
        }

        /// <summary>
        /// Registers one "chkSelectMain" array entry per grid row, in row order, so position i in
        /// the client array holds the checkbox of row index i used by the onclick handlers.
        /// </summary>
        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager csm = Page.ClientScript;
            foreach (GridViewRow row in gvMain.Rows)
            {
                CheckBox chk = (CheckBox)(row.FindControl("chkSelectMain"));

                csm.RegisterArrayDeclaration("chkSelectMain", "'" + chk.ClientID + "'");
            }
        }

        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            // An empty sub-query means nothing was produced for the selection and only a warning
            // is shown.
            string subquery = GetSubQuery();
            if (subquery != string.Empty)
            {
                ((EPayrollToken)Session["EPayrollToken"]).QueryCode = "AD-HOC";
                ((EPayrollToken)Session["EPayrollToken"]).XQuery = subquery;

                ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"]).QueryCode = "AD-HOC";
                ((Lorrerex.eSolution.ePayroll.Adapters.PayrollToken)Session["PayrollToken"]).XQuery = subquery;

                lblQuery.Text = EPayrollSession.QueryCode;
                // Clears the selected employee and the cached employee data kept in session.
                Session["empIDSelected"] = null;
                Session["empNameSelected"] = null;
                EPayrollSession.SelectedEmpNo = "";
                EPayrollSession.SelectedEmpName = "";
                EPayrollSession.CompanyRegistrationNumber = string.Empty;
                Session["employeedata_session"] = null;
                //Variable to check whether to display popup message for alerting user on no employee (No Salary record) - after activation of query 
                Session["zero_employee_count_first_tab"] = null;
                MsgBoxPayroll(this.Page, MessageIcon.Success, "Query Activated.");


                // Paging values kept in session are cleared as well.
                Session["pstart"] = null;
                Session["pend"] = null;
                Session["pcount"] = null;
                Session["startcount"] = null;
                Session["psize"] = null;
            }
            else
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please select at least one.");
                
            }
        }

        /// <summary>
        /// Walks every grid row and collects the trimmed lblCode text of each checked row, in row
        /// order; with nothing ticked the list is empty.
        /// </summary>
        protected List<Code> GetCode()
        {
            List<Code> codeList = new List<Code>();
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {

                Code code = new Code();
                CheckBox chkSelectMain = (CheckBox)(gvMain.Rows[i].FindControl("chkSelectMain"));
                if (chkSelectMain.Checked == true)
                {
                    Label lblCode = (Label)(gvMain.Rows[i].FindControl("lblCode"));
                    code.Value = lblCode.Text.Trim();
                    codeList.Add(code);
                }
            }
            return codeList;
        }

        protected string GetSubQuery()
        {
            Category category = new Category();
            category.Code = ddlSearchCriterier.SelectedValue;

            Query query = new Query();
            // When "apply exclusive" is ticked, IsBoolean is true and the ticked codes are sent as
            // the ones to leave out.
            query.IsBoolean = (chkApplyExclusive.Checked ? true : false);

            List<Code> itemArray = new List<Code>();
            itemArray = GetCode();
            // With 50 grid rows and 3 ticked, the exclusive mode shows 50 - 3 = 47 and the normal
            // mode shows 3.
            if (query.IsBoolean)
            {
                lblTotalCount.Text = (gvMain.Rows.Count - itemArray.Count).ToString();
            }
            else
            {
                lblTotalCount.Text = (itemArray.Count).ToString();                
            }

            EmployeeBALClient client = new EmployeeBALClient();
            try
            {
                // The employee service builds the sub-query text from the category, the exclusive
                // flag and the ticked codes.
                return client.GetSubQueryByCategoryAndColumnName(category, query, itemArray);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Resets the headers to CODE/DESCRIPTION and unticks select-all, then picks the grid
        /// source from the dropdown: employees for "ENO" and "NRIC", companies for "COMPANY", and
        /// category codes for any other value.
        /// </summary>
        private void loadTableData()
        {
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";
            chkCheckAll.Checked = false;
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "NRIC")
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                //main table
                GetAllEmployee();
            }
            else if (ddlSearchCriterier.SelectedValue == "COMPANY")
            {
                lblCol1.Text = "COMPANY CODE";
                lblCol2.Text = "COMPANY NAME";
                //main table
                GetAllCompanies();
            }
            else
            {
                bool showAllCode;

                // With the "active" radio button ticked only active codes are requested; otherwise
                // all codes are requested.
                if (Rdo_ActiveCode.Checked)
                    showAllCode = false;
                else
                    showAllCode = true;

                GetAllByCode(ddlSearchCriterier.SelectedValue, showAllCode);
            }
           
            
        }

        /// <summary>
        /// A radio button change reloads the grid with the current dropdown value.
        /// </summary>
        protected void Rdo_ActiveCode_CheckedChanged(object sender, EventArgs e)
        {
            loadTableData();
        }
    }
}
