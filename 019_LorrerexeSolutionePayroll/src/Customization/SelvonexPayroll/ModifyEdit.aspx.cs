/*
 * Edits one pre-payroll transaction row for the employee chosen on the list page, in the login
 * period. On first load it fills the pay code, department, cost centre and currency drop-downs and
 * copies the employee number and name from session. It then either loads the row whose id came in
 * the query string, or, for id 0 or no id, marks the form as new and preselects the employee's own
 * department, cost centre and currency. Save validates the form, builds a PhtrxPreVM, and updates
 * when the id box holds a positive number or inserts otherwise. Every data helper opens the
 * connection, creates its own SelvonexService over it and closes the connection before returning.
 */
using SelvonexPayroll.Model;
using SelvonexPayroll.QueryModel;
using SelvonexPayroll.Service;
using SelvonexPayroll.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.WebUtil;


namespace Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll
{
    public partial class ModifyEdit : EPayrollBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The lists are filled before any row is loaded, so the codes that
                // BindTransactionData and BindEmpInfo select already exist as items.
                BindCodes();

                // Convert.ToInt32 turns a missing id parameter (null) into 0, so opening the page
                // without an id follows the new-record path; non-numeric text throws.
                int id = Convert.ToInt32(Request.QueryString["id"]);

                // ModifyList writes both of these session values when it selects an employee, and
                // this page relies on them being present.
                txtEmpNo.Text = Session["ModifyEmpNo"].ToString();
                txtEmpName.Text = Session["ModifyEmpName"].ToString();
                txtPeriod.Text = LoginSession.Period;

                if(id > 0)
                {
                    BindTransactionData(id);
                }
                else
                {
                    // An id of "0" is what SaveData later reads to choose insert over update.
                    txtId.Text = "0";
                    BindEmpInfo(Session["ModifyEmpNo"].ToString());
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                bool blnValid = SaveData();

                if (blnValid)
                {
                    // Shows the confirmation and then returns to ModifyList in the browser; when
                    // SaveData returns false it has already shown its own error.
                    ScriptManager.RegisterStartupScript(this, GetType(), "alert", "alert('Record saved successfully.'); window.location='ModifyList.aspx';", true);
                }
            }
            catch (Exception ex)
            {
                // Failures from the service are logged together with the exception and shown to
                // the user with its message.
                Log("Pre Payroll - Save Error!", ex);
                MsgBoxPayroll(Page, MessageIcon.Error, "Failed to Save! " + ex.Message);
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("ModifyList.aspx");
        }

        private void BindCodes()
        {
            // The year is the first four characters of the login period, so a period of "202405"
            // loads allowances for "2024".
            string currentPeriodYear = LoginSession.Period.Substring(0, 4);
            ListItem[] arrAllowType = GetAllowanceList(currentPeriodYear);
            ddlPayCode.Items.AddRange(arrAllowType);

            ListItem[] arrDepType = GetCodeList("DEP");
            ddlDepartment.Items.AddRange(arrDepType);

            ListItem[] arrCentreType = GetCodeList("CST");
            ddlCostCentre.Items.AddRange(arrCentreType);

            ListItem[] arrCurType = GetCodeList("CUR");
            ddlCurr.Items.AddRange(arrCurType);
        }

        private ListItem[] GetAllowanceList(string year)
        {
            ListItemCollection lstAllowType = new ListItemCollection();

            OpenDB();
            SelvonexService _selvonexService = new SelvonexService(DbConn);

            IEnumerable<ALLOWANCE> deps = _selvonexService.GetAllowanceList(year);
            CloseDB();


            // BASIC is added ahead of the service results, so it is the first option whatever the
            // year returns.
            lstAllowType.Add(new ListItem("[BASIC] BASIC", "BASIC")); // Add basic allowance

            foreach (ALLOWANCE a in deps)
            {
                // The shown text is "[code] description" while the item value is the bare code,
                // which is what SelectedValue matches and what gets saved.
                String code_allow = "[" + a.ALLOW_CODE + "] " + a.ALLOW_DESC;
                String code_allow_val = a.ALLOW_CODE;
                lstAllowType.Add(new ListItem(code_allow, code_allow_val));
            }

            ListItem[] ds = new ListItem[lstAllowType.Count];
            lstAllowType.CopyTo(ds, 0);

            return ds;
        }

        /// <summary>
        /// Shared by the department, cost centre and currency lists; the category argument (DEP,
        /// CST, CUR) picks which group of codes the service returns.
        /// </summary>
        private ListItem[] GetCodeList(string category)
        {
            ListItemCollection lstDepType = new ListItemCollection();

            OpenDB();
            SelvonexService _selvonexService = new SelvonexService(DbConn);

            CodeQuery code = new CodeQuery();
            code.Category = category;

            IEnumerable<CODETABLE> deps = _selvonexService.GetCodeList(code);
            CloseDB();

            foreach (CODETABLE a in deps)
            {
                String code_code = "[" + a.CODE + "] " + a.CODE_DESC;
                String code_code_val = a.CODE;
                lstDepType.Add(new ListItem(code_code, code_code_val));
            }

            ListItem[] ds = new ListItem[lstDepType.Count];
            lstDepType.CopyTo(ds, 0);

            return ds;
        }

        private void BindTransactionData(int id)
        {
            OpenDB();

            SelvonexService _selvonexService = new SelvonexService(DbConn);

            ModifyQuery q = new ModifyQuery();
            q.Id = id;

            List<PhtrxPreVM> trx = _selvonexService.GetEmpTransactionById(q).ToList();

            // Only the first returned row fills the form; with none, the form stays as BindCodes
            // left it.
            if (trx.Count() > 0)
            {
                PhtrxPreVM t = trx.FirstOrDefault();
                txtId.Text = t.Id.ToString();
                ddlPayCode.SelectedValue = t.PayCode;
                ddlDepartment.SelectedValue = t.Department;
                ddlCostCentre.SelectedValue = t.CostCentre;

                Library lib = new Library();
                txtStartDate.Text = lib.ResetDateTimeString(t.StartDate);
                txtEndDate.Text = lib.ResetDateTimeString(t.EndDate);
                txtQty.Text = t.Qty.ToString();
                txtRate.Text = t.Rate.ToString();
                txtAmt.Text = t.Amt.ToString();
                ddlCurr.SelectedValue = t.Currency;

                
            }

            CloseDB();
        }

        /// <summary>
        /// For a new row, the department, cost centre and currency default to the employee's own
        /// values, and the user can still change them.
        /// </summary>
        private void BindEmpInfo(String empNo)
        {
            OpenDB();

            SelvonexService _selvonexService = new SelvonexService(DbConn);

            ModifyQuery q = new ModifyQuery();
            q.EmpNo = empNo;

            List<EMPLOYEE> emp = _selvonexService.GetEmpInfoByEmpNo(q).ToList(); 

            if (emp.Count() > 0)
            {
                EMPLOYEE t = emp.FirstOrDefault();
                ddlDepartment.SelectedValue = t.DEPARTMENT;
                ddlCostCentre.SelectedValue = t.COST_CENTRE;
                ddlCurr.SelectedValue = t.CURR_CODE;
            }

            CloseDB();
        }

        /// <summary>
        /// Checks run in this order: dates, required fields, quantity, rate, amount. They stop at
        /// the first failure with one message. Every early return closes the connection opened at
        /// the top, since the finally below covers only the service call.
        /// </summary>
        private bool SaveData()
        {
            OpenDB();
            SelvonexService _selvonexService = new SelvonexService(DbConn);

            // 1. Validate StartDate & EndDate
            DateTime startDate, endDate;
            bool isStartValid = DateTime.TryParse(txtStartDate.Text, out startDate);
            bool isEndValid = DateTime.TryParse(txtEndDate.Text, out endDate);

            if (!isStartValid || !isEndValid)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Date format invalid!");
                CloseDB();
                return false;
            }

            // Equal start and end dates pass; only a start after the end is rejected.
            if (startDate > endDate)
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Date range invalid!");
                CloseDB();
                return false;
            }


            // 2. Check required fields
            if (string.IsNullOrWhiteSpace(txtQty.Text) ||
                string.IsNullOrWhiteSpace(txtRate.Text) ||
                string.IsNullOrWhiteSpace(txtAmt.Text))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Please fill in Quantity, Rate and Amount fields.");
                CloseDB();
                return false;
            }

            // 3. Validate numeric fields
            int qty;
            // Quantity must be a whole number, so "1.5" fails here while "2" passes; parsing
            // follows the current culture.
            if (!int.TryParse(txtQty.Text, out qty))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Quantity must be a valid integer.");
                CloseDB();
                return false;
            }

            double rate;
            // Rate and amount are doubles parsed with the current culture; amount is stored as
            // entered, not computed from quantity times rate.
            if (!double.TryParse(txtRate.Text, out rate))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Rate must be a valid decimal number.");
                CloseDB();
                return false;
            }

            double amt;
            if (!double.TryParse(txtAmt.Text, out amt))
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "Amount must be a valid decimal number.");
                CloseDB();
                return false;
            }


            PhtrxPreVM vm = new PhtrxPreVM();

            vm.Id = Convert.ToInt32(txtId.Text);
            vm.EmpNo = txtEmpNo.Text;
            vm.PayCode = ddlPayCode.SelectedValue;
            // The period comes from the login session, not from txtPeriod, so editing that box has
            // no effect on what is saved.
            vm.Period = LoginSession.Period;
            vm.Department = ddlDepartment.SelectedValue;
            vm.CostCentre = ddlCostCentre.SelectedValue;
            vm.StartDate = startDate;
            vm.EndDate = endDate;
            vm.Qty = qty;
            vm.Rate = rate;
            vm.Amt = amt;
            vm.Currency = ddlCurr.SelectedValue;

            
            int result = 0;

            // The finally closes the connection even when the service throws; the exception then
            // reaches the catch in btnSave_Click.
            try
            {
                if (vm.Id > 0)
                    result = _selvonexService.UpdatePhtrxPre(vm);
                else
                    result = _selvonexService.InsertPhtrxPre(vm);
            }
            finally
            {
                CloseDB();
            }

            // A positive return counts as success; 0 means nothing was written, and the user stays
            // on the page with a message.
            if (result > 0)
                return true;
            else
            {
                MsgBoxPayroll(Page, MessageIcon.Error, "No Data Updated.");
                return false;
            }
        }
    }
}
