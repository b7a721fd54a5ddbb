/*
 * Lets the user tick employees or category codes in a grid and turns the ticked rows into a stored
 * sub-query that the rest of the session uses. Page_Load sets defaults on every request and, on
 * the first load only, fills the grid with employees; changing the drop-down refills it with
 * either employees or codes for the chosen category. Row events wire client-side click handlers
 * and a script array of checkbox IDs. btnUseQuery_Click builds the sub-query through GetSubQuery
 * and GetCode, then writes "AD-HOC" and the sub-query into the session tokens and clears cached
 * employee selections.
 */
using Lorrerex.eSolution.ePayroll.Adapters;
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
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Iras.UserControls
{
    public partial class N_ucAdhocQuery : EPayrollBasePage
    {
        /// <summary>
        /// Fetched at the start of every request in Page_Load and passed to each employee service
        /// call, so GetAllEmployee and GetAllByCode depend on Page_Load having run first.
        /// </summary>
        private AccessToken accesstoken;
        DataTable dt = new DataTable();
        /// <summary>
        /// Set from the "param" query string on each request; the value "adhoc" hides lblTitle and,
        /// in GetAllEmployee, enables the IsMcoVersion flag on the company.
        /// </summary>
        string title = "";
        protected void Page_Load(object sender, EventArgs e)
        {

            accesstoken = GetAccessToken();

            Session["success_year_off_assessment"] = null;

            // An empty query code falls back to "ALL", so lblQuery below never shows a blank
            // query.
            if(PayrollSession.QueryCode == "") PayrollSession.QueryCode = "ALL";

            if (Request.QueryString["param"] != null)
            {
                title = Request.QueryString["param"];
            }

            if (title == "adhoc")
            {
                lblTitle.Visible = false;
            }

            // The current query code is shown only when a login token is present in session.
            if (Session["LoginToken"] != null)
            {
                if (PayrollSession.QueryCode == "AD-HOC")
                {
                    lblQuery.Text = "AD-HOC";
                }
                else
                {
                    lblQuery.Text = PayrollSession.QueryCode;
                }

            }

            // Only the first load binds the grid in employee mode; on postbacks the grid keeps its
            // rows and checkbox states, which GetCode reads later.
            if (!IsPostBack)
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                this.ViewState["itemAdhoc"] = null;
                GetAllEmployee();
                this.ViewState["selected"] = ddlSearchCriterier.SelectedValue;
            }
            // Runs on every request, including postbacks.
            lblCompanySelected.Text = PayrollSession.sCompanyCode;

        }


        /// <summary>
        /// Builds company, period and query from session values and calls the service twice, once
        /// for the rows and once for the total shown in lblTotalCount. When title is "adhoc",
        /// IsMcoVersion becomes true only if the session value is "1"; "0" or any other value gives
        /// false.
        /// </summary>
        protected void GetAllEmployee()
        {
            try
            {
                Lorrerex.eSolution.ePayroll.Iras.EmployeeService.EmployeeBALClient empClient = new Lorrerex.eSolution.ePayroll.Iras.EmployeeService.EmployeeBALClient();
                Period period = new Period();
                BO.Query query = new BO.Query();
                Company company = new Company();

                company.Code = PayrollSession.sCompanyCode;
                period.Year = LoginSession.Year;
                query.UQuery = EMSGlobal.UserQuery();
                query.XQuery = PayrollSession.XQuery;
                query.CompanyCode = PayrollSession.sCompanyCode;
                // Only the "NRIC" criterion sets QueryParamTRX; "ENO" leaves it at its default.
                if (ddlSearchCriterier.SelectedValue == "NRIC")
                    query.QueryParamTRX = "NRIC";

                EMSGlobal ems = new EMSGlobal();
                string strfld = ems.EmsGlobalQuery();

                // for MCO
                if (title == "adhoc")
                    company.IsMcoVersion = (PayrollSession.IsMcoVersion == "1" ? 1 : 0) == 1 ? true : false;

                List<BO.EmpNoAndEmpName> result = empClient.GetAllEmployeeForAddHoqQuery(company, period, query, this.accesstoken);
                gvMain.DataSource = result;
                gvMain.DataBind();

                lblTotalCount.Text = empClient.GetEmpCountForAdHodQuery(company, period, query, this.accesstoken).ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// searchtype is the drop-down value, used as the category code. Unlike GetAllEmployee, the
        /// count shown is the number of grid rows after binding rather than a separate service
        /// count.
        /// </summary>
        protected void GetAllByCode(string searchtype)
        {
            try
            {
              
                DataTable dt = new DataTable();
                Lorrerex.eSolution.ePayroll.BO.Category category = new Lorrerex.eSolution.ePayroll.BO.Category();
                Lorrerex.eSolution.ePayroll.BO.Company company = new Lorrerex.eSolution.ePayroll.BO.Company();
                Lorrerex.eSolution.ePayroll.BO.Period period = new Lorrerex.eSolution.ePayroll.BO.Period();
                Lorrerex.eSolution.ePayroll.BO.Query query = new Lorrerex.eSolution.ePayroll.BO.Query();

                category.Code = searchtype;
                company.Code = PayrollSession.sCompanyCode;
                period.Year = LoginSession.Year;
                query.UQuery = EMSGlobal.UserQuery();

                Lorrerex.eSolution.ePayroll.Iras.EmployeeService.EmployeeBALClient empClient = new Lorrerex.eSolution.ePayroll.Iras.EmployeeService.EmployeeBALClient();

                List<BO.EmpNoAndEmpName> lstEmployee = empClient.GetAllEmployeeByCodeForAddHoqQUery(category, company , period , query, this.accesstoken);
                gvMain.DataSource = lstEmployee;
                gvMain.DataBind();

                lblTotalCount.Text = gvMain.Rows.Count.ToString();
            }
            catch (Exception ex)
            {
                 throw ex;
            }
        }
        /// <summary>
        /// Headers default to code mode and switch back for the two employee criteria. Check-all is
        /// cleared because the grid is rebound with new rows.
        /// </summary>
        protected void ddlSearchCriterier_OnSelectedChanged(object sender, EventArgs e)
        {
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";
            this.chkCheckAll.Checked = false;

            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "NRIC" )
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                GetAllEmployee();
            }
            else
            {
                GetAllByCode(ddlSearchCriterier.SelectedValue);    
            }
        }
        
        /// <summary>
        /// Passes the row index to OnRowSelectCheckMain from both the row click and the checkbox
        /// click, so the client script can tell which row was hit.
        /// </summary>
        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            //Add java script attribute to checkbox for client side operations
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chk = e.Row.FindControl("chkSelectMain") as CheckBox;
                //For row selection color in gridview
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain("
                    + e.Row.RowIndex.ToString() + ")");

                chk.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex.ToString() + ")");
            }
        }

        /// <summary>
        /// Runs after binding, so the array lists the ClientIDs of the rows actually rendered; a
        /// grid with 3 rows yields an array of 3 quoted IDs.
        /// </summary>
        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            //Add JavaScript array holding all checkbox ids of from main grid

            System.Web.UI.ClientScriptManager cs = Page.ClientScript;
            foreach (GridViewRow row in gvMain.Rows)
            {
                CheckBox chk = (CheckBox)row.FindControl("chkSelectMain");
                cs.RegisterArrayDeclaration("chkSelectMain", String.Concat("'", chk.ClientID, "'"));
            }
        }
        /// <summary>
        /// An empty sub-query from GetSubQuery shows the warning and leaves the session untouched.
        /// </summary>
        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            string subquery = GetSubQuery();

            if (subquery != string.Empty)
            {
                PayrollToken pvrToken;

                // Requires Session["PayrollToken"] to hold a PayrollToken; its QueryCode and
                // XQuery are updated in place.
                pvrToken = (PayrollToken)Session["PayrollToken"];
                pvrToken.QueryCode = "AD-HOC";
                pvrToken.XQuery = subquery;
                lblQuery.Text = PayrollSession.QueryCode;

                // Clearing the selected employee and the cached employee data below makes other
                // pages reload their data under the new query.
                Session["empIDSelected"] = null;
                Session["empNameSelected"] = null;
                PayrollSession.SelectedEmpNo = "";
                PayrollSession.SelectedEmpName = "";


                // The same query code and sub-query are also written into the EPayrollToken
                // session object by reflection, so both tokens carry the active query.
                ReflectionUtilSingleton.Instance.SetSessionInstanceValue(
				"EPayrollToken"
				, "Lorrerex.eSolution.ePayroll"
				, "Lorrerex.eSolution.ePayroll.EPayrollToken"
				, "QueryCode"
				, "AD-HOC"
				);

                ReflectionUtilSingleton.Instance.SetSessionInstanceValue(
                "EPayrollToken"
                , "Lorrerex.eSolution.ePayroll"
                , "Lorrerex.eSolution.ePayroll.EPayrollToken"
                , "XQuery"
                , subquery);

                Session["employeedata_session"] = null;

                Session["zero_employee_count_first_tab"] = null;

                MsgBoxPayroll(Page, MessageIcon.Info, "Query Activated.");
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select at least one.");
            }
        }


        /// <summary>
        /// Walks every grid row and collects the trimmed lblCode text of each checked row, in grid
        /// order; returns an empty list when nothing is checked.
        /// </summary>
        protected List<Lorrerex.eSolution.ePayroll.BO.Code> GetCode()
        {
            List<Lorrerex.eSolution.ePayroll.BO.Code> lstCodeSelected = new List<Lorrerex.eSolution.ePayroll.BO.Code>();

            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                Lorrerex.eSolution.ePayroll.BO.Code code = new Lorrerex.eSolution.ePayroll.BO.Code();
                CheckBox chkBox = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");

                if (chkBox.Checked)
                {
                    Label lblCode = (Label)gvMain.Rows[i].FindControl("lblCode");

                    code.Value = lblCode.Text.Trim();

                    lstCodeSelected.Add(code);
                }
            }
            return lstCodeSelected;
        }


        /// <summary>
        /// The category is the current drop-down value, and chkApplyExclusive decides whether the
        /// checked codes are included or excluded.
        /// </summary>
        protected string GetSubQuery()
        {
            Lorrerex.eSolution.ePayroll.BO.Category category = new Lorrerex.eSolution.ePayroll.BO.Category();
            category.Code = ddlSearchCriterier.SelectedValue;

            Lorrerex.eSolution.ePayroll.BO.Query query = new Lorrerex.eSolution.ePayroll.BO.Query();
            query.IsBoolean = (chkApplyExclusive.Checked ? 1 : 0) == 1 ? true : false;

            List<Lorrerex.eSolution.ePayroll.BO.Code> lstCode = new List<Lorrerex.eSolution.ePayroll.BO.Code>();
            lstCode = GetCode();

            // With exclusive applied, the shown count is rows minus checked, e.g. 10 rows with 3
            // checked shows 7; otherwise it shows 3. The label is updated before the service call,
            // even if that call fails.
            if (query.IsBoolean)
            {
                lblTotalCount.Text = (gvMain.Rows.Count - lstCode.Count).ToString(); 
            }
            else
            {
                lblTotalCount.Text = lstCode.Count.ToString();
            }

            Lorrerex.eSolution.ePayroll.Iras.EmployeeService.EmployeeBALClient empClient = new Lorrerex.eSolution.ePayroll.Iras.EmployeeService.EmployeeBALClient();

            try
            {
                return empClient.GetSubQueryByCategoryAndColumnName(category, query, lstCode);
               
            }
            catch (Exception e)
            {
                // Rethrows as a new exception carrying only the original message.
                throw new Exception(e.Message);
            }
        }
    }
}
