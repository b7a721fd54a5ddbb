/*
 * Lists pre-payroll transaction rows for the login period one employee at a time, and hands off to
 * ModifyEdit for adding and editing. Each load rebuilds a SQL filter from the session token,
 * combining the wage-hide mode, XQuery, WQUERY and the company code. That filter limits the
 * employee drop-down and the first transaction query. The chosen employee number and name are kept
 * in session as ModifyEmpNo and ModifyEmpName, so ModifyEdit can read them and the choice survives
 * the round trip back. Selection changes, prev/next moves and deletes reload the chosen employee's
 * rows, cache them in Session["empTrans"] and rebind the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using SelvonexPayroll.Model;
using SelvonexPayroll.QueryModel;
using SelvonexPayroll.Service;
using SelvonexPayroll.ViewModel;

namespace Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll
{
    public partial class ModifyList : EPayrollBasePage
    {
        /// <summary>
        /// Both fields are refilled by Page_Load on every request, before any event handler reads
        /// them.
        /// </summary>
        string PERIOD = "";

        string sUserQueries;

        protected void Page_Load(object sender, EventArgs e)
        {
            string xQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string WQUERY = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string sIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // "Y" adds a condition on an empty EMP_NO; "Q" moves WQUERY inside a NOT IN subquery
            // and clears it so it is not also appended directly; "N" adds nothing; any other value
            // is appended unchanged.
            if (sIsWageHIde == "Y")
                sIsWageHIde = " AND EMPLOYEE.EMP_NO = '' ";
            else if (sIsWageHIde == "Q")
            {
                sIsWageHIde = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQUERY + ") ";
                WQUERY = "";
            }
            else if (sIsWageHIde == "N")
                sIsWageHIde = "";
            string uQuery = string.Empty;

            // The company filter applies only when the code is neither empty nor "ALL", and single
            // quotes in it are doubled, so A'B becomes 'A''B'.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                uQuery = " AND EMPLOYEE.COMPANY_CODE='" + (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SCompanyCode ?? string.Empty).Replace("'", "''") + "' ";

            // The pieces are joined in this order: wage-hide condition, XQuery, WQUERY (empty in
            // mode "Q"), then the company condition.
            sUserQueries = sIsWageHIde + xQuery + WQUERY + uQuery;

            PERIOD = LoginSession.Period;

            // This check reads EPayrollSession rather than the token; when it blocks, only a
            // warning is shown and nothing is bound.
            if ((EPayrollSession.sIsWageHIde == "Y"
            && !EPayrollSession.IsEnabledEntryInModifyPageWithHideWage))
                MsgBoxPayroll(Page, MessageIcon.Warning, "You are not authorized to see this page.");

            else
            {
                if (!IsPostBack)
                {
                    BindEmpDropDown();
                    BindInitalTransactionData();
                }
                // Runs on every allowed load, postbacks included, since it sits outside the
                // IsPostBack guard.
                JqueryConfirmDialog(85);
            }
        }

        protected void ddlEmpNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindEmpTransactionData();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("ModifyEdit.aspx?id=0");
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, ex.Message);
            }
        }

        protected void gvRecords_RowEditing(object sender, GridViewEditEventArgs e) {
            // DataKeys yields the row's record id; rows are edited on ModifyEdit, not inline in
            // the grid.
            int id = Convert.ToInt32(gvRecords.DataKeys[e.NewEditIndex].Value);
            Response.Redirect("ModifyEdit.aspx?id=" + id);
        }

        protected void gvRecords_RowDeleting(object sender, GridViewDeleteEventArgs e) {
            int id = Convert.ToInt32(gvRecords.DataKeys[e.RowIndex].Value);

            OpenDB();
            SelvonexService _selvonexService = new SelvonexService(DbConn);
            PreProcessQuery p = new PreProcessQuery();
            p.Id = id;

            int result = _selvonexService.DeletePhtrxPre(p);
            // Exactly one deleted row counts as success; the grid is rebuilt for the selected
            // employee either way.
            if (result == 1)
                MsgBoxPayroll(Page, MessageIcon.Success, "Data deleted successfully!");
            else
                MsgBoxPayroll(Page, MessageIcon.Error, "No record deleted.");
            
            BindEmpTransactionData();
        }

        private void BindEmpDropDown()
        {
            OpenDB();

            SelvonexService _selvonexService = new SelvonexService(DbConn);

            PreProcessQuery p = new PreProcessQuery();
            p.Period = PERIOD;
            p.UserQueries = sUserQueries;
            IEnumerable<EMP_NO_NAME> emps = _selvonexService.GetGeneratedEmpList(p); 
            foreach (EMP_NO_NAME e in emps)
            {
                String empName = e.EMP_NO + " [" + e.EMP_NAME + "]";
                String empNum = e.EMP_NO;

                // Item text is uppercased unless IsNotAutoUpperCase is "1"; the item value keeps
                // the employee number as returned.
                if (EPayrollSession.IsNotAutoUpperCase != "1")
                {
                    empName = empName.ToUpper();
                }

                ddlEmpNo.Items.Add(new ListItem(empName, empNum));
            }

            CloseDB();

            // A previous selection is kept only if that employee is still in the list. Otherwise
            // the list's current selection is stored, and the name saved here is the bare
            // EMP_NAME, which the bind methods below replace with the full item text.
            if (Session["ModifyEmpNo"] != null && ddlEmpNo.Items.FindByValue(Session["ModifyEmpNo"].ToString()) != null)
            {
                string empNo = Session["ModifyEmpNo"].ToString();
                ddlEmpNo.SelectedValue = empNo;
            }
            else
            {
                Session["ModifyEmpNo"] = ddlEmpNo.SelectedValue;
                Session["ModifyEmpName"] = emps
                        .Where(x => x.EMP_NO == ddlEmpNo.SelectedValue)
                        .Select(x => x.EMP_NAME)
                        .FirstOrDefault();
            }
        }

        private void BindInitalTransactionData()
        {
            OpenDB();

            SelvonexService _selvonexService = new SelvonexService(DbConn);

            ModifyQuery m = new ModifyQuery();
            m.Period = PERIOD;
            m.UserQueries = sUserQueries;
            List<PhtrxPreVM> empTrans = _selvonexService.GetEmpTransactionByPeriod(m).ToList();
            // employee is the first employee that has the transacton

            CloseDB();

            if (empTrans.Count > 0)
            {
                string empNoTemp = string.Empty;
                // The session choice takes precedence; only without one is the first row's
                // employee selected.
                if (Session["ModifyEmpNo"] != null)
                    empNoTemp = Session["ModifyEmpNo"].ToString();
                else
                    empNoTemp = empTrans.Select(x => x.EmpNo).FirstOrDefault();

                ddlEmpNo.SelectedValue = empNoTemp;

                // The full period result is narrowed to one employee before caching and binding;
                // if that employee has no rows, the grid shows none.
                List<PhtrxPreVM> empTransTemp = empTrans.Where(x => x.EmpNo == empNoTemp).ToList();
                Session["empTrans"] = empTransTemp;

                Session["ModifyEmpNo"] = ddlEmpNo.SelectedValue;
                Session["ModifyEmpName"] = ddlEmpNo.Items.FindByValue(ddlEmpNo.SelectedValue).Text;

                gvRecords.DataSource = empTransTemp;
                gvRecords.DataBind();
            }
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Pre Payroll Data for period " + PERIOD + " is not processed yet!");
            }  
        }

        private void BindEmpTransactionData()
        {
            OpenDB();

            SelvonexService _selvonexService = new SelvonexService(DbConn);

            ModifyQuery m = new ModifyQuery();
            m.Period = PERIOD;
            m.EmpNo = ddlEmpNo.SelectedValue;

            // Unlike the initial load, this query passes only the period and employee number, not
            // the user filter.
            List<PhtrxPreVM> empTrans = _selvonexService.GetEmpTransactionByEmpNo(m).ToList();

            CloseDB();

            Session["empTrans"] = empTrans;

            Session["ModifyEmpNo"] = ddlEmpNo.SelectedValue;
            Session["ModifyEmpName"] = ddlEmpNo.Items.FindByValue(ddlEmpNo.SelectedValue).Text;
            gvRecords.DataSource = empTrans;
            gvRecords.DataBind();
        }

        /// <summary>
        /// Any argument other than "prev" moves forward. At either end a warning is shown, but the
        /// current employee is still reloaded: with five items at index 4, "next" leaves index 4
        /// and rebinds its rows.
        /// </summary>
        private void FindPrevNextEmp(string isPrevNext)
        {
            int selectedIndex = ddlEmpNo.SelectedIndex;
            
            if(isPrevNext == "prev")
            {
                if (selectedIndex > 0)
                    ddlEmpNo.SelectedIndex = selectedIndex - 1;
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No more previous employee!");
                }
            }
            else
            {
                if (selectedIndex < ddlEmpNo.Items.Count - 1)
                    ddlEmpNo.SelectedIndex = selectedIndex + 1;
                else
                {
                    MsgBoxPayroll(Page, MessageIcon.Warning, "No more next employee!");
                }
            }

            OpenDB();

            SelvonexService _selvonexService = new SelvonexService(DbConn);

            ModifyQuery m = new ModifyQuery();
            m.Period = PERIOD;
            m.EmpNo = ddlEmpNo.SelectedValue;

            List<PhtrxPreVM> empTrans = _selvonexService.GetEmpTransactionByEmpNo(m).ToList();

            CloseDB();

            Session["empTrans"] = empTrans;

            Session["ModifyEmpNo"] = ddlEmpNo.SelectedValue;
            Session["ModifyEmpName"] = ddlEmpNo.Items.FindByValue(ddlEmpNo.SelectedValue).Text;
            gvRecords.DataSource = empTrans;
            gvRecords.DataBind();
        }

        protected void btnPrevEmp_Click(object sender, EventArgs e)
        {
            FindPrevNextEmp("prev");
        }

        protected void btnNextEmp_Click(object sender, EventArgs e)
        {
            FindPrevNextEmp("next");
        }
    }
}
