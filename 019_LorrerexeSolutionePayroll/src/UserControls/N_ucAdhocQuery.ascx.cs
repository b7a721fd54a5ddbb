/*
 * Lets the user build an ad-hoc employee filter by ticking rows in gvMain. The rows are employees
 * when the criterion is "ENO" or "NRIC", and category codes for any other criterion.
 * btnUseQuery_Click turns the ticked codes into a sub-query through
 * EmployeeBALClient.GetSubQueryByCategoryAndColumnName. It stores that sub-query in the session
 * token under the query code "AD-HOC" and clears any remembered employee selection. Each row's
 * client ID is registered in the "chkSelectMain" script array, and clicking a row or its checkbox
 * calls OnRowSelectCheckMain with the row index. The exclusive checkbox sets Query.IsBoolean and
 * reverses how the total count is worked out.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.EmployeeService;
using Lorrerex.PayrollCore;
using Lorrerex.Web.Misc;
using Lorrerex.Misc;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.UserControls
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public class N_ucAdhocQuery : Core.EPayrollBasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected Label lblTitle;
        protected DropDownList ddlSearchCriterier;
        protected Button btnUseQuery;
        protected Label lblQuery;
        protected HtmlGenericControl col3;
        protected HtmlGenericControl col1;
        protected HtmlGenericControl col2;
        protected CheckBox chkCheckAll;
        protected Label lblCol1;
        protected Label lblCol2;
        protected HtmlGenericControl divAdhocQuery;
        protected GridView gvMain;
        protected CheckBox chkApplyExclusive;
        protected Label lblCompanySelected;
        protected Label lblTotalCount;

        private DataTable dt = new DataTable();
        private AccessToken accesstoken;
        string title = "";


        protected void Page_Load(object sender, EventArgs e)
        {
            accesstoken = GetAccessToken();
            // An empty query code is replaced by "ALL" before it is shown in lblQuery.
            if (EPayrollSession.QueryCode == "") EPayrollSession.QueryCode = "ALL";
            if (Request.QueryString["param"] != null)
            {
                title = Request.QueryString["param"];
            }
            // Only param "adhoc" changes the title, and that same value decides whether
            // GetAllEmployee sends the MCO flag.
            if (title == "adhoc")
            {
                lblTitle.Text = "Adhoc Query";
            }
            if (Session["LoginToken"] != null)
            {
                if (EPayrollSession.QueryCode == "AD-HOC")
                {
                    lblQuery.Text = "AD-HOC";
                }
                else { lblQuery.Text = EPayrollSession.QueryCode; }
            }
            // On the first load, the headings show employee columns and the employee list is
            // bound. The selected criterion is kept in ViewState["selected"].
            if (!IsPostBack)
            {
                lblCol1.Text = "EMP NO";
                lblCol2.Text = "EMP NAME";
                ViewState["itemAdhoc"] = null;
                GetAllEmployee();
                ViewState["selected"] = ddlSearchCriterier.SelectedValue;
            }
            lblCompanySelected.Text = EPayrollSession.sCompanyCode;
        }

        protected void GetAllEmployee()
        {
            try
            {
                EmployeeBALClient employeeBalclient = new EmployeeBALClient();
                Company cm = new Company();
                cm.Code = EPayrollSession.sCompanyCode;
                Period period = new Period();
                Query query = new Query();

                period.Year = Lorrerex.WebUtil.LoginSession.Year;
                query.UQuery = EMSGlobal.UserQuery();
                query.XQuery = EPayrollSession.XQuery;
                query.CompanyCode = EPayrollSession.sCompanyCode;
                // With the "NRIC" criterion, QueryParamTRX is set to "NRIC"; "ENO" leaves it
                // unset.
                if (ddlSearchCriterier.SelectedValue == "NRIC")
                    query.QueryParamTRX = "NRIC";

                EMSGlobal emsglobal = new EMSGlobal();
                string str = emsglobal.EmsGlobalQuery();
                if (title == "adhoc")
                {
                    // Session value "1" maps to true; any other value maps to false.
                    cm.IsMcoVersion = EPayrollSession.IsMcoVersion == "1" ? true : false;
                }

                List<EmpNoAndEmpName> lstallremString = employeeBalclient.GetAllEmployeeForAddHoqQuery(cm, period, query, accesstoken);
                gvMain.DataSource = lstallremString;
                gvMain.DataBind();
                // The total comes from a separate count call to the service, not from the number
                // of bound rows.
                lblTotalCount.Text = employeeBalclient.GetEmpCountForAdHodQuery(cm, period, query, accesstoken).ToString();
            }
            catch (Exception exeption)
            {
                throw exeption;
            }
        }

        protected void GetAllByCode(string searchtype)
        {
            try
            {
                DataTable dt = new DataTable();
                Category obj = new Category();
                Company cm = new Company();
                Period period = new Period();
                Query query = new Query();

                // The selected criterion value is passed as the category code. The final false
                // argument is sent to the service as given.
                obj.Code = searchtype;
                cm.Code = EPayrollSession.sCompanyCode;
                period.Year = Lorrerex.WebUtil.LoginSession.Year;
                query.UQuery = EMSGlobal.UserQuery();

                EmployeeBALClient employeeBalclient = new EmployeeBALClient();
                List<EmpNoAndEmpName> lstallremString = employeeBalclient.GetAllEmployeeByCodeForAddHoqQUery(obj, cm, period, query, accesstoken, false);

                gvMain.DataSource = lstallremString;
                gvMain.DataBind();
                // Here the total is simply the number of rows bound.
                lblTotalCount.Text = gvMain.Rows.Count.ToString();
            }

            catch (Exception ex)
            {


                throw ex;
            }

        }

        protected void ddlSearchCriterier_OnSelectedChanged(object sender, EventArgs e)
        {
            // The headings are reset to code columns first and switched back only for the two
            // employee criteria. Check-all is cleared because the list is rebuilt.
            lblCol1.Text = "CODE";
            lblCol2.Text = "DESCRIPTION";
            chkCheckAll.Checked = false;
            if (ddlSearchCriterier.SelectedValue == "ENO" || ddlSearchCriterier.SelectedValue == "NRIC")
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

        protected void gvMain_RowCreated(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                CheckBox chkSelectMain = e.Row.FindControl("chkSelectMain") as CheckBox;

                //Adding OnClick for the Row
                e.Row.Attributes.Add("onmouseover", "this.style.cursor='pointer';");
                // RowIndex is passed to the client so it can look up the row's checkbox in the
                // array that gvMain_PreRender registers.
                e.Row.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
                //Adding OnClick for the CheckBox
                chkSelectMain.Attributes.Add("onclick", "OnRowSelectCheckMain(" + e.Row.RowIndex + ")");
            }

        }

        protected void gvMain_PreRender(object sender, EventArgs e)
        {
            ClientScriptManager clientScriptManager = Page.ClientScript;
            foreach (GridViewRow row in gvMain.Rows)
            {
                CheckBox chkSelectMain = (CheckBox)row.FindControl("chkSelectMain");
                // Rows are registered in grid order, so each array position matches the RowIndex
                // that RowCreated passes to OnRowSelectCheckMain.
                clientScriptManager.RegisterArrayDeclaration("chkSelectMain", "'" + chkSelectMain.ClientID + "'");
            }
        }

        protected void btnUseQuery_Click(object sender, EventArgs e)
        {
            string xQuery = GetSubQuery();
            // An empty sub-query shows a warning and leaves the session unchanged.
            if (xQuery != string.Empty)
            {
                ((EPayrollToken)Session["EPayrollToken"]).QueryCode = "AD-HOC";
                ((EPayrollToken)Session["EPayrollToken"]).XQuery = xQuery;
                lblQuery.Text = EPayrollSession.QueryCode;

                // The previously selected employee and the cached employee data are cleared so
                // later pages work from the new query.
                Session["empIDSelected"] = null;
                Session["empNameSelected"] = null;

                EPayrollSession.SelectedEmpNo = "";
                EPayrollSession.SelectedEmpName = "";
                Session["employeedata_session"] = null;
                Session["zero_employee_count_first_tab"] = null;

                MsgBoxPayroll(Page, MessageIcon.Success, "Query Activated.", false, null);
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Please select at least one.", false, null);
            }
        }

        /// <summary>
        /// Collects the trimmed "lblCode" text of each checked row, in grid order.
        /// </summary>
        protected List<Code> GetCode()
        {
            List<Code> lstCode = new List<Code>();
            for (int i = 0; i < gvMain.Rows.Count; i++)
            {
                Code c = new Code();
                CheckBox chkEmpNo = (CheckBox)gvMain.Rows[i].FindControl("chkSelectMain");
                if (chkEmpNo.Checked)
                {
                    Label lbl = (Label)gvMain.Rows[i].FindControl("lblCode");
                    c.Value = lbl.Text.Trim();
                    lstCode.Add(c);
                }

            }
            return lstCode;
        }

        protected string GetSubQuery()
        {
            Category obj = new Category();
            obj.Code = ddlSearchCriterier.SelectedValue;
            Query query = new Query();
            query.IsBoolean = chkApplyExclusive.Checked ? true : false;

            List<Code> lstCode = new List<Code>();
            lstCode = GetCode();

            // With exclusive on, the count is the unchecked rows: 50 rows with 5 checked shows 45.
            // Otherwise it shows 5.
            if (query.IsBoolean)
            {
                lblTotalCount.Text = (gvMain.Rows.Count - lstCode.Count).ToString();
            }
            else
            {
                lblTotalCount.Text = (lstCode.Count).ToString();
            }

            EmployeeBALClient employeeBalclient = new EmployeeBALClient();
            try
            {
                return employeeBalclient.GetSubQueryByCategoryAndColumnName(obj, query, lstCode);
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception.
                throw new Exception(ex.Message);
            }

        }
    }
}
