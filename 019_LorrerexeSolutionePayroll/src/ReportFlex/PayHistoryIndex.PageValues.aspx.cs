/*
 * Turns the pay history report's filter controls into the state the report needs. GetPageValue
 * finds the checked grouping option and sets the print-by code. It opens a connection, has the
 * adapter set up report pages for that grouping, then closes the connection. The department and
 * cost centre ranges that are not in use are reset to their full span. It then stores display
 * flags in session and a cookie, builds the quoted cycle list and calls GetCycle. listVariable
 * packs the company, date, user and selected ranges into name/value pairs for the report template.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using FlexCel.Core;
using System.Web.UI.HtmlControls;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
	public partial class PayHistoryIndex : EPayrollBasePage
	{
        #region procedure

        /// <summary>
        /// Each grouping option is tested in its own if, not an else-if chain. If more than one
        /// were checked, the last matching block would set sPrintby and its adapter call would run
        /// after the earlier ones.
        /// </summary>
        private void GetPageValue()
		{
			if (RadioBtnEmployee.Checked)
			{
                sPrintby = "E";
                OpenDB();
				// The employee list is taken from session when it is there, otherwise from
				// itemPayhis.EmployeeList. The DD and CD branches below use the same rule.
				List<ListItem> Employeelist = this.Session["PayHisEmployeeList"] != null ? (List<ListItem>)this.Session["PayHisEmployeeList"] : itemPayhis.EmployeeList;

                adpFlexReport.InitializeReportPagebyEmpNo(ref DbConn,false, Employeelist, ddlFromEmployee.SelectedValue, ddlToEmployee.SelectedValue, EPayrollToken.Current.SCompanyCode);
                CloseDB();
                // Resets the department range to first through last entry, so a filter not used by
                // this grouping does not narrow the report. Only the From list's count is checked
                // before both lists are set.
                if (ddlDepFrom.Items.Count > 0)
                { ddlDepFrom.SelectedIndex = 0; ddlDepTo.SelectedIndex = (ddlDepTo.Items.Count - 1); }
                if (ddlCostcentreFrom.Items.Count > 0)
                { ddlCostcentreFrom.SelectedIndex = 0; ddlCostcentreTo.SelectedIndex = (ddlCostcentreTo.Items.Count - 1); }
			}
			
			if (RadioBtnDepartment.Checked)
			{
                sPrintby = "D";
                OpenDB();

                // The range text built from the two dropdowns is stored on itemPayhis and in
                // session, so later requests can read it too.
                itemPayhis.Department = EMSGlobal.SetFromToQuery(ddlDepFrom, ddlDepTo);
                Session["PayHistory_Department"] = itemPayhis.Department;

                adpFlexReport.InitializeReportPagebyDepartment_Thet(ref DbConn, false, ddlDepFrom.SelectedValue, ddlDepTo.SelectedValue, itemPayhis.Department);
                CloseDB();

                if (ddlCostcentreFrom.Items.Count > 0)
                { ddlCostcentreFrom.SelectedIndex = 0; ddlCostcentreTo.SelectedIndex = (ddlCostcentreTo.Items.Count - 1); }
			}
			
			if (RadioBtnCostCentre.Checked)
			{
                sPrintby = "C";
                OpenDB();

                // Works like the department branch, but the range goes into the
                // PayHistory_CostCentre session key.
                itemPayhis.CostCentre = EMSGlobal.SetFromToQuery(ddlCostcentreFrom, ddlCostcentreTo);
                Session["PayHistory_CostCentre"] = itemPayhis.CostCentre;
                
                adpFlexReport.InitializeReportPagebyCostcenter_Thet(ref DbConn, false, ddlCostcentreFrom.SelectedValue, ddlCostcentreTo.SelectedValue, itemPayhis.CostCentre);
                CloseDB();
                if (ddlDepFrom.Items.Count > 0)
                { ddlDepFrom.SelectedIndex = 0; ddlDepTo.SelectedIndex = (ddlDepTo.Items.Count - 1); }
			}

            // Company grouping needs no range arguments, so both range filters are reset to full
            // span.
            if (RadioBtnCompany.Checked)
            {
                sPrintby = "Y";
                OpenDB();
                adpFlexReport.InitializeReportPagebyCompany(ref DbConn);
                CloseDB();
                if (ddlDepFrom.Items.Count > 0)
                { ddlDepFrom.SelectedIndex = 0; ddlDepTo.SelectedIndex = (ddlDepTo.Items.Count - 1); }
                if (ddlCostcentreFrom.Items.Count > 0)
                { ddlCostcentreFrom.SelectedIndex = 0; ddlCostcentreTo.SelectedIndex = (ddlCostcentreTo.Items.Count - 1); }
            }

            // Department-detailed and cost-centre-detailed set up pages by employee number, as in
            // the employee branch; only the sPrintby code differs.
            if (RadioBtnDepartmentDetailed.Checked)
            {
                sPrintby = "DD";
                OpenDB();
                List<ListItem> Employeelist = this.Session["PayHisEmployeeList"] != null ? (List<ListItem>)this.Session["PayHisEmployeeList"] : itemPayhis.EmployeeList;

                adpFlexReport.InitializeReportPagebyEmpNo(ref DbConn, false, Employeelist, ddlFromEmployee.SelectedValue, ddlToEmployee.SelectedValue, EPayrollToken.Current.SCompanyCode);

                CloseDB();
                if (ddlDepFrom.Items.Count > 0)
                { ddlDepFrom.SelectedIndex = 0; ddlDepTo.SelectedIndex = (ddlDepTo.Items.Count - 1); }
                if (ddlCostcentreFrom.Items.Count > 0)
                { ddlCostcentreFrom.SelectedIndex = 0; ddlCostcentreTo.SelectedIndex = (ddlCostcentreTo.Items.Count - 1); }
            }

            if (RadioBtnCostCentreDetailed.Checked)
            {
                sPrintby = "CD";
                OpenDB();

                List<ListItem> Employeelist = this.Session["PayHisEmployeeList"] != null ? (List<ListItem>)this.Session["PayHisEmployeeList"] : itemPayhis.EmployeeList;

                adpFlexReport.InitializeReportPagebyEmpNo(ref DbConn, false, Employeelist, ddlFromEmployee.SelectedValue, ddlToEmployee.SelectedValue, EPayrollToken.Current.SCompanyCode);

                CloseDB();
                if (ddlDepFrom.Items.Count > 0)
                { ddlDepFrom.SelectedIndex = 0; ddlDepTo.SelectedIndex = (ddlDepTo.Items.Count - 1); }
                if (ddlCostcentreFrom.Items.Count > 0)
                { ddlCostcentreFrom.SelectedIndex = 0; ddlCostcentreTo.SelectedIndex = (ddlCostcentreTo.Items.Count - 1); }
            }

            // Print-all takes the company path with code "Y" and also sets isPrintAllOption.
            if (RadioButtonPrintAll.Checked)
            {
                sPrintby = "Y";
                OpenDB();
                adpFlexReport.InitializeReportPagebyCompany(ref DbConn);
                CloseDB();
                if (ddlDepFrom.Items.Count > 0)
                { ddlDepFrom.SelectedIndex = 0; ddlDepTo.SelectedIndex = (ddlDepTo.Items.Count - 1); }
                if (ddlCostcentreFrom.Items.Count > 0)
                { ddlCostcentreFrom.SelectedIndex = 0; ddlCostcentreTo.SelectedIndex = (ddlCostcentreTo.Items.Count - 1); }
                
                isPrintAllOption = true;
            }

            // The cookie is marked Secure only when forms authentication requires SSL and this
            // request actually came over HTTPS.
            mycookie.Values["chkShowAllowCode"] = chkShowAllowCode.Checked.ToString();
            if (FormsAuthentication.RequireSSL == true && Request.IsSecureConnection == true)
            {
                mycookie.Secure = true;
            }

            Response.AppendCookie(mycookie);

            // Sets the report page index back to 0 so a new run starts on the first page.
            // sPageFlag is "1" when grouping is checked.
            EPayrollToken.Current.ReportPageIndex = 0;			
			sPageFlag = chkboxGroup.Checked ? "1" : "0";
            
            // These flags are stored in session as "1" or "0" strings, not as booleans.
            Session["ExcludeIR21"] = chkExcludeIR21.Checked ? "1" : "0";
            Session["ShowNRIC"] = chkShowNRIC.Checked ? "1" : "0";
            Session["ShowAllowCode"] = chkShowAllowCode.Checked ? "1" : "0";

            #region "strCycle"
            string strMonth = "";
            // Each selected value is appended to strCycle followed by a quote-comma-quote
            // separator. Selecting E and M gives E','M',' before the trailing separator is cut.
            for (int x = 0; x < ckbCycle1.Items.Count; x++)
            {
                if (ckbCycle1.Items[x].Selected == true)
                {
                    strMonth = ckbCycle1.Items[x].Value.ToString() + "','";
                    strCycle = strCycle + strMonth;
                }
            }

            for (int y = 0; y < ckbCycle2.Items.Count; y++)
            {
                if (ckbCycle2.Items[y].Selected == true)
                {
                    strMonth = ckbCycle2.Items[y].Value.ToString() + "','";
                    strCycle = strCycle + strMonth;
                }
            }

            // Removes the last three separator characters: E','M',' becomes E','M, and a single
            // E',' becomes E. If nothing is selected, the length check leaves strCycle unchanged.
            if (strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }
            #endregion
            // The full-month option replaces any checklist selection with this fixed list of cycle
            // codes.
            if (ckbFullMonth.Checked == true) strCycle = "E','M','S','B','1','2','3','4','5";
            // GetCycle runs only after strCycle has its final value, including the full-month
            // override.
            GetCycle();
		}

		/// <summary>
		/// Returns the name/value pairs in a fixed order. Day, month, year and time come from the
		/// server clock when this is called. A null or empty query code becomes "ALL".
		/// </summary>
		private List<VariableClass> listVariable()
		{
			List<VariableClass> lst = new List<VariableClass>();

            lst.Add(new VariableClass() { variableName = "CompanyName", variable = GetCompanyName() });
            lst.Add(new VariableClass() { variableName = "query", variable = !String.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode : "ALL" });
            lst.Add(new VariableClass() { variableName = "Days", variable = DateTime.Now.Day.ToString() });
            lst.Add(new VariableClass() { variableName = "Months", variable = DateTime.Now.Month.ToString() });
            lst.Add(new VariableClass() { variableName = "Years", variable = DateTime.Now.Year.ToString() });
            lst.Add(new VariableClass() { variableName = "Time", variable = DateTime.Now.ToLongTimeString() });
            lst.Add(new VariableClass() { variableName = "UserId", variable = sUserId });
            // Built from the trimmed display text of the two period dropdowns, giving " From
            // Period <from> To Period <to>" with a leading space.
            lst.Add(new VariableClass() { variableName = "PeriodFromAndTo", variable = " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim() });
            lst.Add(new VariableClass() { variableName = "EmpNoFrom", variable = ddlFromEmployee.SelectedValue });
            lst.Add(new VariableClass() { variableName = "EmpNoTo", variable = ddlToEmployee.SelectedValue });
            // The department and cost centre bounds use trimmed item values, not display text,
            // while the employee bounds use SelectedValue.
            lst.Add(new VariableClass() { variableName = "DepFrom", variable = ddlDepFrom.SelectedItem.Value.Trim() });
            lst.Add(new VariableClass() { variableName = "DepTo", variable = ddlDepTo.SelectedItem.Value.Trim() });
            lst.Add(new VariableClass() { variableName = "CenterFrom", variable = ddlCostcentreFrom.SelectedItem.Value.Trim() });
            lst.Add(new VariableClass() { variableName = "CenterTo", variable = ddlCostcentreTo.SelectedItem.Value.Trim() });
            // Paging is "P" unless sPageFlag is "0", so it depends on GetPageValue having already
            // run.
            lst.Add(new VariableClass() { variableName = "Paging", variable = sPageFlag == "0" ? "" : "P" });
            lst.Add(new VariableClass() { variableName = "Month", variable = strMonth.Trim() });
            
			return lst;
		}
		#endregion

	}
}
