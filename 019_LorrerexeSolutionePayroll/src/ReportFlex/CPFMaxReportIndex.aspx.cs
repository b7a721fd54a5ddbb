/*
 * Collects the CPF max report criteria: an employee-number range, a summary or detail option and a
 * grouping flag, for the login year and month. On the first load it fills both employee lists
 * through WebControl.FillDropDownList, using queries built from the login and payroll session
 * tokens. The preview handler writes the choices into session and redirects to CPFMaxReport.aspx,
 * which reads those same keys.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class CPFMaxReportIndex : EPayrollBasePage
    {
        private EmployeeAdapter adpTrnEmployee = new EmployeeAdapter();

        /// <summary>
        /// Both values are re-read from the LoginToken on every request, so a postback sees the
        /// current login period.
        /// </summary>
        protected string sYear = string.Empty;
        protected string sMonth = string.Empty;

        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;

        private EMSGlobal adtEmsGlobal = new EMSGlobal();
        private string XQuery;
        private string UQuery;
        private System.DateTime FromDate;
        private System.DateTime ToDate;

        protected void Page_Load(object sender, EventArgs e)
        {
            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString();
            sMonth = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Month.ToString();

            // Builds the full calendar year of the login year. Parsing these day-first strings
            // relies on the current culture reading them as dd/MM.
            FromDate = System.Convert.ToDateTime("01/01/" + sYear);
            ToDate = System.Convert.ToDateTime("31/12/" + sYear);

            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            // The lists are filled only on the first load, so the user's selections survive
            // postbacks.
            if (!Page.IsPostBack)
            {
                //Employee Search 
                adpTrnEmployee = new EmployeeAdapter();

                this.OpenDB();
                empddlDatabinding();

                this.CloseDB();
            }
        }

        private void empddlDatabinding()
        {
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, sYear);
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, sYear);

            // The default range spans the whole list, from the first employee to the last. With no
            // employees, a blank item is added to each list so that SelectedValue is "".
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }

        }

        /// <summary>
        /// Stores every key that CPFMaxReport reads. sPage is "1" when grouping is checked and "0"
        /// otherwise, and sUserId is the upper-cased payroll user id.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            Session["sEmpNoFrom"] = ddlFromEmployee.SelectedValue;
            Session["sEmpNoTo"] = ddlToEmployee.SelectedValue;
            Session["sYear"] = sYear;
            Session["sMonth"] = sMonth;
            Session["sUserId"] = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();
            Session["sOption"] = ddlOption.SelectedItem.Value.Trim();

            if (chkboxGroup.Checked == true)
                Session["sPage"] = "1";
            else
                Session["sPage"] = "0";

            Response.Redirect("CPFMaxReport.aspx");
        }
    }
}
