/*
 * Collects the pay history report criteria from the page's form controls and turns them into
 * report state. GetPageValue checks each "print by" radio button in its own if block. For a
 * checked button it sets the sPrintby code, opens the connection, runs the matching adpFlexReport
 * initializer and closes the connection. It also resets the range dropdowns the chosen grouping
 * does not use to their whole list. It then saves the display flags to session (and to a cookie
 * when eo is null), builds the quoted cycle list and calls GetCycle. listVariable later turns the
 * page state into named header values, so it reads sPrintByValue and sPageFlag as GetPageValue
 * left them.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Class;
using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        private void GetPageValue()
        {
            // eo is optional, so each progress call is guarded; steps 0 to 7 are reported between
            // the blocks, whether or not a block ran.
            if (eo != null) eo.UpdateProgress(0);
            #region Employee
            if (RadioBtnEmployee.Checked)
            {
                #region Printing Criteria
                // The blocks are separate ifs rather than else-ifs, so if more than one button
                // reads as checked, each block runs and the last one decides sPrintby.
                sPrintby = "E";
                itemPayhis.PrintRemark = chkPrintRemark.Checked ? "1" : "0";
                #endregion

                #region DB Open
                OpenDB();
                #endregion

                #region Reset Employee List
                // An employee list stored in session under PayHisEmployeeList takes precedence
                // over itemPayhis.EmployeeList; it is cast without a type check, so that session
                // entry must hold a List<ListItem>.
                List<ListItem> list = Session["PayHisEmployeeList"] != null ? (List<ListItem>)Session["PayHisEmployeeList"]
                    : itemPayhis.EmployeeList;
                #endregion

                // The session must hold an EPayrollToken; if it is missing, the cast yields null
                // and reading SCompanyCode throws.
                adpFlexReport.InitializeReportPagebyEmpNo(ref DbConn, false, list, ddlFromEmployee.SelectedValue, ddlToEmployee.SelectedValue, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);

                #region DB Close
                CloseDB();
                #endregion

                // Selecting the first item in From and the last in To spans the whole department
                // list. Only the From list's count is checked, so the To list is assumed to be
                // filled alongside it.
                if (ddlDepFrom.Items.Count > 0)
                {
                    ddlDepFrom.SelectedIndex = 0;
                    ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                }
                if (ddlCostcentreFrom.Items.Count > 0)
                {
                    ddlCostcentreFrom.SelectedIndex = 0;
                    ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                }
            }
            #endregion
            if (eo != null) eo.UpdateProgress(1);
            #region Department
            if (RadioBtnDepartment.Checked)
            {
                #region Printing Criteria
                sPrintby = "D";
                #endregion

                #region DB Open
                OpenDB();
                #endregion
                // SetFromToQuery builds the department selection from the two dropdowns. The same
                // value is kept on itemPayhis, stored in session and passed to the initializer
                // with the raw selected values.
                itemPayhis.Department = EMSGlobal.SetFromToQuery(ddlDepFrom,ddlDepTo);
                Session["PayHistory_Department"] = itemPayhis.Department;
                adpFlexReport.InitializeReportPagebyDepartment_Thet(ref DbConn, false, ddlDepFrom.SelectedValue, ddlDepTo.SelectedValue, itemPayhis.Department);

                #region DB Close
                CloseDB();
                #endregion

                // Department grouping leaves its own range as chosen and only widens the cost
                // centre range.
                if (ddlCostcentreFrom.Items.Count > 0)
                {
                    ddlCostcentreFrom.SelectedIndex = 0;
                    ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                }
            }
            #endregion
            if (eo != null) eo.UpdateProgress(2);
            #region CostCentre
            if (RadioBtnCostCentre.Checked)
            {
                #region Printing Criteria
                sPrintby = "C";
                #endregion

                #region DB Open
                OpenDB();
                #endregion

                // Mirrors the department block: the cost centre selection is kept on itemPayhis
                // and in session under PayHistory_CostCentre before initialization.
                itemPayhis.CostCentre = EMSGlobal.SetFromToQuery(ddlCostcentreFrom,ddlCostcentreTo);
                Session["PayHistory_CostCentre"] = itemPayhis.CostCentre;
                adpFlexReport.InitializeReportPagebyCostcenter_Thet(ref DbConn, false, ddlCostcentreFrom.SelectedValue, ddlCostcentreTo.SelectedValue, itemPayhis.CostCentre);

                #region DB Close
                CloseDB();
                #endregion

                if (ddlDepFrom.Items.Count > 0)
                {
                    ddlDepFrom.SelectedIndex = 0;
                    ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                }
            }
            #endregion
            if (eo != null) eo.UpdateProgress(3);
            #region Company
            if (RadioBtnCompany.Checked)
            {
                #region Printing Criteria
                // Company and Print All share code "Y" and the same company initializer; they
                // differ only in sPrintByValue and in Print All setting isPrintAllOption.
                sPrintby = "Y";
                sPrintByValue = "by Company";
                #endregion

                #region DB Open
                OpenDB();
                #endregion

                adpFlexReport.InitializeReportPagebyCompany(ref DbConn);

                #region DB Close
                CloseDB();
                #endregion

                if (ddlDepFrom.Items.Count > 0)
                {
                    ddlDepFrom.SelectedIndex = 0;
                    ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                }
                if (ddlCostcentreFrom.Items.Count > 0)
                {
                    ddlCostcentreFrom.SelectedIndex = 0;
                    ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                }
            }
            #endregion
            if (eo != null) eo.UpdateProgress(4);
            #region Department Detailed
            if (RadioBtnDepartmentDetailed.Checked)
            {
                #region Printing Criteria
                // The detailed department and cost centre options run the same employee-range
                // initialization as "E" and reset both other ranges; only the sPrintby code
                // differs.
                sPrintby = "DD";
                itemPayhis.PrintRemark = chkPrintRemark.Checked ? "1" : "0";
                #endregion

                #region DB Open
                OpenDB();
                #endregion

                #region Reset Employee List
                List<ListItem> list = Session["PayHisEmployeeList"] != null ? (List<ListItem>)Session["PayHisEmployeeList"] : itemPayhis.EmployeeList;
                #endregion

                adpFlexReport.InitializeReportPagebyEmpNo(ref DbConn, false, list, ddlFromEmployee.SelectedValue, ddlToEmployee.SelectedValue, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);

                #region DB Close
                CloseDB();
                #endregion

                if (ddlDepFrom.Items.Count > 0)
                {
                    ddlDepFrom.SelectedIndex = 0;
                    ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                }
                if (ddlCostcentreFrom.Items.Count > 0)
                {
                    ddlCostcentreFrom.SelectedIndex = 0;
                    ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                }
            }
            #endregion
            if (eo != null) eo.UpdateProgress(5);
            #region CostCentre Detailed
            if (RadioBtnCostCentreDetailed.Checked)
            {
                #region Printing Criteria
                sPrintby = "CD";
                itemPayhis.PrintRemark = chkPrintRemark.Checked ? "1" : "0";
                #endregion

                #region DB Open
                OpenDB();
                #endregion

                #region Reset Employee List
                List<ListItem> list = Session["PayHisEmployeeList"] != null ? (List<ListItem>)Session["PayHisEmployeeList"] : itemPayhis.EmployeeList;
                #endregion

                adpFlexReport.InitializeReportPagebyEmpNo(ref DbConn, false, list, ddlFromEmployee.SelectedValue, ddlToEmployee.SelectedValue, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode);

                #region DB Close
                CloseDB();
                #endregion

                if (ddlDepFrom.Items.Count > 0)
                {
                    ddlDepFrom.SelectedIndex = 0;
                    ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                }
                if (ddlCostcentreFrom.Items.Count > 0)
                {
                    ddlCostcentreFrom.SelectedIndex = 0;
                    ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                }
            }
            #endregion
            if (eo != null) eo.UpdateProgress(6);
            #region Print All
            if (RadioButtonPrintAll.Checked)
            {
                #region Printing Criteria
                sPrintby = "Y";
                sPrintByValue = "by All";
                #endregion

                #region DB Open
                OpenDB();
                #endregion

                adpFlexReport.InitializeReportPagebyCompany(ref DbConn);

                #region DB Close
                CloseDB();
                #endregion

                if (ddlDepFrom.Items.Count > 0)
                {
                    ddlDepFrom.SelectedIndex = 0;
                    ddlDepTo.SelectedIndex = ddlDepTo.Items.Count - 1;
                }
                if (ddlCostcentreFrom.Items.Count > 0)
                {
                    ddlCostcentreFrom.SelectedIndex = 0;
                    ddlCostcentreTo.SelectedIndex = ddlCostcentreTo.Items.Count - 1;
                }

                // This flag is set only here, so it stays at whatever value it already had when
                // Print All is not checked.
                isPrintAllOption = true;
            }
            #endregion
            // The cookie is written only when there is no progress reporter. It is marked Secure
            // only when forms authentication requires SSL and the current request is actually
            // HTTPS.
            if (eo == null)
            {
                mycookie.Values["chkShowAllowCode"] = chkShowAllowCode.Checked.ToString();
                if (System.Web.Security.FormsAuthentication.RequireSSL && this.Request.IsSecureConnection)
                {
                    mycookie.Secure = true;
                }
                Response.AppendCookie(mycookie);
            }
            #region Set some Global Session
            ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPageIndex = 0;
            // Stored as "1" or "0"; listVariable later maps "0" to an empty Paging value and
            // anything else to "P".
            sPageFlag = chkboxGroup.Checked ? "1" : "0";
            // These flags are stored as "1"/"0" strings in session, so whatever reads them later
            // compares against those strings.
            Session["ExcludeIR21"] = chkExcludeIR21.Checked ? "1" : "0";
            Session["ShowNRIC"] = chkShowNRIC.Checked ? "1" : "0";
            Session["ShowAllowCode"] = chkShowAllowCode.Checked ? "1" : "0";
            Session["PrintRemark"] = chkPrintRemark.Checked ? "1" : "0";
            #endregion

            // Each selected cycle value is appended followed by the three characters "','". For
            // example, selecting 1 in the first list and B in the second gives "1','B','".
            // strCycle is only appended to here, so any earlier content stays in front.
            String sGetCycle = "";

            //Cycle 1, loop to get selected
            for (int j = 0; j < ckbCycle1.Items.Count; j++)
            {
                if (ckbCycle1.Items[j].Selected)
                {
                    sGetCycle = ckbCycle1.Items[j].Value.ToString() + "','";
                    strCycle += sGetCycle;
                }
            }

            //Cycle 2, loop to get selected
            for (int j = 0; j < ckbCycle2.Items.Count; j++)
            {
                if (ckbCycle2.Items[j].Selected)
                {
                    sGetCycle = ckbCycle2.Items[j].Value.ToString() + "','";
                    strCycle += sGetCycle;
                }
            }

            // This trims the trailing "','", so "1','B','" becomes "1','B". When nothing is
            // selected the length check fails and strCycle is left as it was.
            if(strCycle.Length > 3)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 3);
            }

            // Full month overrides any checkbox selection with a fixed list in the same
            // quoted-separator form.
            if (ckbFullMonth.Checked) strCycle = "E','M','S','B','1','2','3','4','5";

            // GetCycle runs only after strCycle holds its final value, and progress step 7 is
            // reported after it returns.
            GetCycle();
            if (eo != null) eo.UpdateProgress(7);
        }

        /// <summary>
        /// Builds the named values for the report header from the current page state and fields.
        /// The period, department and cost centre dropdowns must have a selected item, because
        /// SelectedItem is dereferenced without a null check.
        /// </summary>
        private List<VariableClass> listVariable()
        {
            List<VariableClass> vList = new List<VariableClass>();
            vList.Add(new VariableClass { variableName = "CompanyName", variable = GetCompanyName() });
            // With a query code "Q1" and description "Active", this yields "Q1 (Active)"; with no
            // code it yields "ALL".
            vList.Add(new VariableClass { variableName = "query", variable = !string.IsNullOrEmpty(EPayrollSession.QueryCode) ? EPayrollSession.QueryCode + " (" + EPayrollSession.QueryDescr + ")" : "ALL" });
            // Day, month, year and time come from separate DateTime.Now reads, each formatted with
            // the current culture.
            vList.Add(new VariableClass { variableName = "Days", variable = System.DateTime.Now.Day.ToString() });
            vList.Add(new VariableClass { variableName = "Months", variable = System.DateTime.Now.Month.ToString() });
            vList.Add(new VariableClass { variableName = "Years", variable = System.DateTime.Now.Year.ToString() });
            vList.Add(new VariableClass { variableName = "Time", variable = System.DateTime.Now.ToLongTimeString() });
            vList.Add(new VariableClass { variableName = "UserId", variable = sUserId });
            // Produces text of the form " From Period X To Period Y", with a leading space and
            // both period texts trimmed.
            vList.Add(new VariableClass { variableName = "PeriodFromAndTo", variable = " From Period " + ddlPeriodFrom.SelectedItem.Text.ToString().Trim() + " To Period " + ddlPeriodTo.SelectedItem.Text.ToString().Trim() });
            vList.Add(new VariableClass { variableName = "EmpNoFrom", variable = ddlFromEmployee.SelectedValue });
            vList.Add(new VariableClass { variableName = "EmpNoTo", variable = ddlToEmployee.SelectedValue });
            vList.Add(new VariableClass { variableName = "DepFrom", variable = ddlDepFrom.SelectedItem.Value.Trim() });
            vList.Add(new VariableClass { variableName = "DepTo", variable = ddlDepTo.SelectedItem.Value.Trim() });
            vList.Add(new VariableClass { variableName = "CenterFrom", variable = ddlCostcentreFrom.SelectedItem.Value.Trim() });
            vList.Add(new VariableClass { variableName = "CenterTo", variable = ddlCostcentreTo.SelectedItem.Value.Trim() });
            // sPrintByValue is set in GetPageValue only for the Company and Print All options; for
            // other groupings it keeps any earlier value.
            vList.Add(new VariableClass { variableName = "printByValue", variable = sPrintByValue });
            vList.Add(new VariableClass { variableName = "Paging", variable = sPageFlag == "0" ? "" : "P" });
            // strMonth is trimmed but not null-checked, so it must be assigned before this runs.
            vList.Add(new VariableClass { variableName = "Month", variable = strMonth.Trim() });
            vList.Add(new VariableClass { variableName = "GroupBy1", variable = ddlGroupby1.SelectedValue });
            vList.Add(new VariableClass { variableName = "GroupBy2", variable = ddlGroupby2.SelectedValue });

            // The MultiCurrency entry is always added, holding the selected currency only when
            // isMultiCurrency is set and an empty string otherwise, so the key is always present.
            if (isMultiCurrency)
                vList.Add(new VariableClass { variableName = "MultiCurrency", variable = ddlCurrency.SelectedValue.ToString().Trim() });
            else
                vList.Add(new VariableClass { variableName = "MultiCurrency", variable = "" });
            // Entries are added in a fixed order, and each name appears exactly once.
            return vList;
        }
    }
}
