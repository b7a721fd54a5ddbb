/*
 * Fills the from and to employee dropdowns of the pay history report, and reorders the payment
 * columns of its result table. The employee list comes from a service query built from the session
 * token's filters and the selected period range. The sorted employee numbers are also kept in
 * session. The column method moves the bank, cash and cheque amounts, and their YTD versions when
 * shown, after the matching net wages column, then places the period column after the employee
 * count column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using System.Linq;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : EPayrollBasePage
    {
        #region Data Libding
        private void empddlDatabinding()
        {
            EMSGlobal Global = new EMSGlobal();
            BO.Query eQuery = new BO.Query();

            // Maps both employee company code column names to EMPSERV.COMPANY in the query the
            // report engine builds.
            eQuery.UQuery = Adapters.ReportEngine.UQuery(new Dictionary<string, string> {
                {"EMPLOYEE.COMPANY_CODE","EMPSERV.COMPANY" },
                {"EMPLOYEE.COMPANYCODE","EMPSERV.COMPANY" } });
            // The session must hold an EPayrollToken, or this cast fails; its query filter and
            // wage-hiding setting are copied onto the query.
            eQuery.XQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;

            eQuery.WageQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // The range covers both period dropdowns, while Period alone holds the end period.
            eQuery.PeriodIn = Adapters.ReportEngine.GetPeriodRangeQueryString(ddlPeriodFrom.SelectedValue.ToString().Trim(), ddlPeriodTo.SelectedValue.ToString().Trim());
            eQuery.Period = ddlPeriodTo.SelectedValue.Trim();

            EmployeeService.EmployeeBALClient employeeBALClient = new EmployeeService.EmployeeBALClient();
            EmpServService.EmpServBALClient empServBALClient = new EmpServService.EmpServBALClient();
            AccessToken oAccessToken = GetAccessToken();

            DataTable dt = new DataTable();
            dt = empServBALClient.LoadEmployeeForDropdownList(eQuery, oAccessToken).ToTable();

            if (dt.Rows.Count > 0)
            {
                // The first two returned columns are renamed whatever the service called them, so
                // later code can rely on EMP_NO.
                dt.Columns[0].ColumnName = "EMP_NO";
                dt.Columns[1].ColumnName = "EMP_NAME";

                dt.DefaultView.Sort = dt.Columns[0].ColumnName + " ASC";

                List<ListItem> _EmployeeNoListItemList = new List<ListItem>();
                List<ListItem> _EmployeeNoLIst = new List<ListItem>();

                // ToTable on the sorted view yields the rows in ascending employee-number order.
                foreach (DataRow EmployeeData_DataRow in dt.DefaultView.ToTable().Rows)
                {
                    _EmployeeNoListItemList.Add(new ListItem(EmployeeData_DataRow["EMP_NO"].ToString().Trim()));
                    // Each list gets its own ListItem instances, because selection is stored on
                    // the item and shared items would link the two dropdowns' selections.
                    _EmployeeNoLIst.Add(new ListItem(EmployeeData_DataRow["EMP_NO"].ToString().Trim()));
                }

                ddlFromEmployee.Items.Clear();
                ddlToEmployee.Items.Clear();

                ddlFromEmployee.Items.AddRange(_EmployeeNoListItemList.ToArray());
                ddlToEmployee.Items.AddRange(_EmployeeNoLIst.ToArray());


                // When no rows come back, the session entry keeps whatever list it held before.
                if (_EmployeeNoListItemList.Count > 0)
                    Session["PayHisEmployeeList"] = _EmployeeNoListItemList;
            }


            if (ddlFromEmployee.Items.Count > 0) // if employee exists
            {
                // The default selection spans the whole range, from the first employee to the
                // last.
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees, a blank item gives each dropdown a selectable empty value.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }



        }
        #endregion


        /// <summary>
        /// Moves the table's columns in place, anchoring on the net wages column whose name depends
        /// on whether allowance codes are shown; if that column is absent, the anchor ordinal stays
        /// 0.
        /// </summary>
        private void ChangeBankCashCheqOrdinal(ref DataTable newDt)
        {
            int initialOrdinal = 0;
            int lastOrdinal = 0;
            int factor = 1;

            if (chkShowAllowCode.Checked)
            {
                if (newDt.Columns.Contains("NETT WAGES (NETT WAGE)"))
                    initialOrdinal = newDt.Columns["NETT WAGES (NETT WAGE)"].Ordinal;
            }
            else
            {
                if (newDt.Columns.Contains("NETT WAGES"))
                    initialOrdinal = newDt.Columns["NETT WAGES"].Ordinal;
            }
            // factor grows only for columns that exist, so there are no gaps: with NETT WAGES at 5
            // and only BANK and CHEQ present, BANK goes to 6 and CHEQ to 7.
            if (newDt.Columns.Contains("BANK AMOUNT"))
            {
                newDt.Columns["BANK AMOUNT"].SetOrdinal(initialOrdinal + factor);
                factor++;
            }
            if (newDt.Columns.Contains("CASH AMOUNT"))
            {
                newDt.Columns["CASH AMOUNT"].SetOrdinal(initialOrdinal + factor);
                factor++;
            }
            if (newDt.Columns.Contains("CHEQ AMOUNT"))
            {
                newDt.Columns["CHEQ AMOUNT"].SetOrdinal(initialOrdinal + factor);
                factor++;
            }



            if (chkShowYTD.Checked)
            {
                if (chkShowAllowCode.Checked)
                {
                    if (newDt.Columns.Contains("NETT WAGES (NETT WAGE)"))
                        lastOrdinal = newDt.Columns["YTD NETT WAGES (NETT WAGE)"].Ordinal;
                }
                else
                {
                    if (newDt.Columns.Contains("NETT WAGES"))
                        lastOrdinal = newDt.Columns["YTD NETT WAGES"].Ordinal;
                }
                // YTD columns count their positions afresh from the YTD net wages ordinal.
                factor = 1;

                if (newDt.Columns.Contains("YTD BANK AMOUNT"))
                {
                    newDt.Columns["YTD BANK AMOUNT"].SetOrdinal(lastOrdinal + factor);
                    factor++;
                }
                if (newDt.Columns.Contains("YTD CASH AMOUNT"))
                {
                    newDt.Columns["YTD CASH AMOUNT"].SetOrdinal(lastOrdinal + factor);
                    factor++;
                }
                if (newDt.Columns.Contains("YTD CHEQ AMOUNT"))
                {
                    newDt.Columns["YTD CHEQ AMOUNT"].SetOrdinal(lastOrdinal + factor);
                    factor++;
                }
            }


            if (newDt.Columns.Contains("PERIOD"))
            {
                // PERIOD follows the YTD employee count column when YTD is shown, and the plain
                // one otherwise.
                if (newDt.Columns.Contains("Employee Count (Employee Count)"))
                    newDt.Columns["PERIOD"].SetOrdinal(chkShowYTD.Checked == true ? newDt.Columns["YTD Employee Count (Employee Count)"].Ordinal + 1 : newDt.Columns["Employee Count (Employee Count)"].Ordinal + 1);
            }
        }
    }
}
