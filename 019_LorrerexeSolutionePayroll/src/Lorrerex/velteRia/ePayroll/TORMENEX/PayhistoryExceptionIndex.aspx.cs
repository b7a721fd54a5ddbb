/*
 * Collects a period range and an employee-number range for the pay history exception report, then
 * hands them to PayhistoryExceptionReport.aspx. Each load reads the user, year and two query
 * filters from the session tokens and the global query helper, and sets a date range covering the
 * login year. The first request opens one connection, fills both period lists and both employee
 * lists, and then closes it. Preview stores the chosen values in session and redirects.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using System.Web.Configuration;
using Lorrerex.eSolution.ePayroll.Adapters;
using WebControl = Lorrerex.WebUtil.WebControl;

namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class PayhistoryExceptionIndex : EPayrollBasePage
    {
        PeriodAdapter adpPeriod = new PeriodAdapter();
        CompanynameAdapter adpCompany = new CompanynameAdapter();
        PayhistoryAdapter adpPayhis = new PayhistoryAdapter();
        EmployeeAdapter adpEmp = new EmployeeAdapter();

        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string sUserId = string.Empty;
        protected string sYear = string.Empty;
        string userid = string.Empty;
        string epayrollUserID = string.Empty;
        string XQuery;
        string UQuery;
        EMSGlobal adtEmsGlobal = new EMSGlobal();

        /// <summary>
        /// Bound the employee list to the login year; both are set on every load before binding.
        /// </summary>
        DateTime FromDate; DateTime ToDate;

        protected void Page_Load(object sender, EventArgs e)
        {

            sUserId = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToUpper().ToString();

            sYear = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year.ToString();
            // Convert.ToDateTime parses with the current culture, so "31/12/2024" works only where
            // the day comes first.
            FromDate = Convert.ToDateTime("01/01/" + sYear);
            ToDate = Convert.ToDateTime("31/12/" + sYear);

            // UQuery and XQuery are passed unchanged to FillDropDownList as filters for the
            // employee lists.
            UQuery = adtEmsGlobal.EmsGlobalQuery();
            XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

            if (!Page.IsPostBack)
            {
                // BindDDLPeriod and empddlDatabinding do not open the database themselves, so they
                // depend on this connection being open.
                this.OpenDB();
                string startPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Year + Convert.ToInt32("01").ToString("00");
                string endPeriod = ((LoginToken)HttpContext.Current.Session["LoginToken"]).Period.Trim();
                BindDDLPeriod(ddlPeriodFrom, startPeriod);
                BindDDLPeriod(ddlPeriodTo, endPeriod);
                empddlDatabinding();
                this.CloseDB();
       
            }
        }

        private void empddlDatabinding()
        {
            // Fills both lists with EMP_NO as text and value for employees in the FromDate–ToDate
            // range of sYear.
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true,sYear);
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true,sYear);
            // Defaults to the full range, first to last employee; when no employee is found, each
            // list gets one blank item, so preview posts empty employee numbers.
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
        /// Adds one item per PERIOD row and selects sPeriod; the caller must already have opened
        /// DbConn.
        /// </summary>
        protected void BindDDLPeriod(DropDownList ddl, string sPeriod)
        {
            if (!adpPeriod.OpenTablePeriodProfile(ref DbConn, false, "Period", 0))
                return;

            foreach (DataRow row in DbConn.dbDataSet.Tables["Period"].Rows)
            {
                ListItem li = new ListItem();
                li.Value = row["PERIOD"].ToString().Trim();
                ddl.Items.Add(li);
            }

            DbConn.dbDataSet.Tables["Period"].Dispose();
            ddl.SelectedValue = sPeriod;
        }
        
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            // Employee values are stored untrimmed, while period texts are trimmed.
            Session["EmpNoFrom"] = ddlFromEmployee.SelectedValue;
            Session["EmpNoTo"] = ddlToEmployee.SelectedValue;
            Session["PeriodFrom"] = ddlPeriodFrom.SelectedItem.Text.Trim();
            Session["PeriodTo"] = ddlPeriodTo.SelectedItem.Text.Trim();
            Session["UserId"] = sUserId;
            Response.Redirect("PayhistoryExceptionReport.aspx"); ;
        }

    }
}
