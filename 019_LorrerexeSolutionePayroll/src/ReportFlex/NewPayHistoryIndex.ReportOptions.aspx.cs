/*
 * Drives the option controls of a pay history report page. GetMonthName maps a month number to its
 * English name. GetCycle folds the ticked pay-cycle boxes into a comma-separated code list and a
 * slash-separated label, and writes the label to the shared strMonth member. empddlDatabinding
 * fills the employee range lists. GetTempEmployeeQuery builds a report query from a pay history
 * profile item and the session token. Changing the report type runs OnOffControl, which resets the
 * controls and then enables them per type, and the generate button hands off to
 * GeneratePayHisotryReport.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using System.Collections.Generic;

using Lorrerex.WebUtil;

using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Class;
using System.Runtime.ExceptionServices;
using EO.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using System.Web.Script.Serialization;
using WebControl = Lorrerex.WebUtil.WebControl;



namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {

        public string GetMonthName(string sMonth)
        {
            // Leading zeros are accepted, so "07" parses to 7 and gives "July"; non-numeric text
            // makes int.Parse throw FormatException, and null fails at ToString.
            int iMonth = int.Parse(sMonth.ToString());

            switch (iMonth)
            {
                case 1:
                    sMonth = "January";
                    break;
                case 2:
                    sMonth = "February";
                    break;
                case 3:
                    sMonth = "March";
                    break;
                case 4:
                    sMonth = "April";
                    break;
                case 5:
                    sMonth = "May";
                    break;
                case 6:
                    sMonth = "June";
                    break;
                case 7:
                    sMonth = "July";
                    break;
                case 8:
                    sMonth = "August";
                    break;
                case 9:
                    sMonth = "September";
                    break;
                case 10:
                    sMonth = "October";
                    break;
                case 11:
                    sMonth = "November";
                    break;
                case 12:
                    sMonth = "December";
                    break;
                // Any number outside 1 to 12, such as "0" or "13", gives an empty string rather
                // than an error.
                default:
                    sMonth = "";
                    break;
            }
            return sMonth;
        }
        void GetCycle()
        {
            string strCycle = string.Empty;

            // strMonth is cleared first so labels from an earlier call do not pile up.
            strMonth = string.Empty;

            // Boxes in the first list are read before those in the second, so codes and labels
            // follow list order.
            for (int cyc1 = 0; cyc1 < ckbCycle1.Items.Count; cyc1++)
            {
                if (ckbCycle1.Items[cyc1].Selected)
                {
                    strCycle = strCycle + ckbCycle1.Items[cyc1].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle1.Items[cyc1].Text.ToString() + "/";
                }
            }

            for (int cyc2 = 0; cyc2 < ckbCycle2.Items.Count; cyc2++)
            {
                if (ckbCycle2.Items[cyc2].Selected)
                {
                    strCycle = strCycle + ckbCycle2.Items[cyc2].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle2.Items[cyc2].Text.ToString() + "/";
                }
            }

            // Drops the trailing separator, e.g. "1,2," becomes "1,2". When nothing is ticked,
            // both strings stay empty and Substring is skipped, since a length of -1 would throw.
            if (strCycle.Length != 0)
            {
                strCycle = strCycle.Substring(0, strCycle.Length - 1);
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }

            // A full-month tick replaces whatever single cycles were chosen.
            if (ckbFullMonth.Checked)
            {
                strCycle = "E,M,S,B,1,2,3,4,5";
                strMonth = "Full Month";
            }
        }


        /// <summary>
        /// Both lists are filled from EMP_NO using the same date and filter members, but the from
        /// list is keyed on FromYr and the to list on ToYr.
        /// </summary>
        private void empddlDatabinding(string FromYr, string ToYr)
        {
            // Get Employee From
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, FromYr.ToString());

            // Get Employee To
            WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, ToYr.ToString());

            // The default range runs from the first employee to the last, so an unchanged
            // selection covers everyone.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // With no employees found, a blank entry is added to each list so each has
                // something to select.
                ddlFromEmployee.Items.Insert(0, new ListItem(string.Empty, string.Empty));
                ddlToEmployee.Items.Insert(0, new ListItem(string.Empty, string.Empty));
            }
        } // End Sub empddlDatabinding()

        public string GetPayHistorySetting(string miscParam)
        {
            // The parameter is looked up under the "ePayroll" setup section.
            return Base_Obj.LoadSetupParam(miscParam, "ePayroll");
        }

        public string GetTempEmployeeQuery(Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem payHistItem)
        {
            Query sqlQuery = new Query();

            // Both company column spellings on EMPLOYEE are mapped to EMPSERV.COMPANY.
            sqlQuery.UQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // Session must hold an EPayrollToken, or reading XQuery throws NullReferenceException.
            sqlQuery.XQuery = ((EPayrollToken)Session["EPayrollToken"]).XQuery;
            sqlQuery.WageQuery = ReportEngine.HideWage();
            // The range filter spans PeriodFrom to PeriodTo, while the single period is the end of
            // that range.
            sqlQuery.PeriodIn = ReportEngine.GetPeriodRangeQueryString(payHistItem.PeriodFrom, payHistItem.PeriodTo);
            sqlQuery.Period = payHistItem.PeriodTo;

            string tempEmployeeQuery = string.Empty;

            tempEmployeeQuery = ReportEngine.GetTempEmployeeQuery(sqlQuery);
            return tempEmployeeQuery;
        }

        protected void rdoReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnOffControl();
        }

        /// <summary>
        /// Every control is first put back to a base state, and each report-type branch then
        /// enables only what it needs, so the result does not depend on the previous type.
        /// </summary>
        private void OnOffControl()
        {
            RadioBtnEmployee.Enabled = true;
            ddlSortBy.Enabled = true;
            RadioBtnDepartment.Enabled = true;
            RadioBtnCostCentre.Enabled = true;
            RadioBtnCompany.Enabled = true;
            RadioButtonPrintAll.Enabled = true;
            ddlReportFormat.Enabled = true;

            RadioBtnDepartmentDetailed.Enabled = false;
            RadioBtnCostCentreDetailed.Enabled = false;

            lblFontSize.Enabled = false;
            ddlFontSize.Enabled = false;
            // The font size is saved to session even while its control is disabled.
            Session["FontSize"] = ddlFontSize.SelectedValue;

            chkShowYTD.Enabled = false;
            chkShowAllowCode.Enabled = false;
            chkShowDesc.Enabled = false;

            f3.Disabled = true;

            string reportType = rdoReportType.SelectedValue;

            // Font size can be chosen only for types EP and EE or no selection, and only when the
            // font-size setting is "1" and the country is SINGAPORE.
            if (reportType == "EP" || reportType == "EE" || reportType == string.Empty)
            {
                if (EPayrollSession.FontSize == "1" && EPayrollSession.Country == "SINGAPORE")
                {
                    lblFontSize.Enabled = true;
                    ddlFontSize.Enabled = true;
                    Session["FontSize"] = ddlFontSize.SelectedValue;
                }
            }
            else
            {
                // Other types are forced to size "M" with the control hidden.
                ddlFontSize.SelectedValue = "M";
                lblFontSize.Visible = false;
                ddlFontSize.Visible = false;
            }

            if (reportType == "EF")
            {
                RadioBtnDepartmentDetailed.Enabled = true;
                RadioBtnCostCentreDetailed.Enabled = true;

                chkShowYTD.Enabled = true;
                chkShowAllowCode.Enabled = true;
                chkShowDesc.Enabled = true;

                // __EVENTTARGET names the control that posted back. When the generate button
                // posted, the user's description choice is kept, and any other postback ticks it
                // by default.
                string eventTarget = Page.Request.Params.Get("__EVENTTARGET");

                if (eventTarget != "btnGenerateAllType")
                {
                    chkShowDesc.Checked = true;
                }
            }


            // Type ES forces employee grouping and turns off every other grouping choice and the
            // department and cost centre ranges.
            if (reportType == "ES")
            {

                f3.Disabled = false;

                RadioBtnEmployee.Enabled = false;
                RadioBtnEmployee.Checked = true;


                ddlSortBy.Enabled = false;
                ddlReportFormat.Enabled = false;
                RadioButtonPrintAll.Enabled = false;
                RadioButtonPrintAll.Checked = false;


                RadioBtnCompany.Enabled = false;
                RadioBtnCompany.Checked = false;


                RadioBtnCostCentre.Enabled = false;
                RadioBtnCostCentre.Checked = false;
                RadioBtnDepartment.Enabled = false;
                RadioBtnDepartment.Checked = false;


                RadioBtnDepartmentDetailed.Enabled = false;
                RadioBtnDepartmentDetailed.Checked = false;
                RadioBtnCostCentreDetailed.Enabled = false;
                RadioBtnCostCentreDetailed.Checked = false;

                chkShowYTD.Enabled = true;
                chkShowAllowCode.Enabled = true;
                chkShowDesc.Enabled = true;

                ddlDepFrom.Enabled = false;
                ddlDepTo.Enabled = false;

                ddlCostcentreFrom.Enabled = false;
                ddlCostcentreTo.Enabled = false;
            }
            else
            {
                // Other types reset the group-by lists to items 0 and 2, so each list needs at
                // least three entries.
                ddlGroupby1.SelectedIndex = 0;
                ddlGroupby2.SelectedIndex = 2;
            }


            // An unused department range is reset to its full span. The end index comes from the
            // from list's count, so both lists are expected to hold the same number of items.
            if (!RadioBtnDepartment.Checked)
            {
                ddlDepFrom.SelectedIndex = 0;
                ddlDepTo.SelectedIndex = ddlDepFrom.Items.Count - 1;
            }

            if (!RadioBtnCostCentre.Checked)
            {
                ddlCostcentreFrom.SelectedIndex = 0;
                ddlCostcentreTo.SelectedIndex = ddlCostcentreFrom.Items.Count - 1;
            }
        }

        private int Validation()
        {
            int result = 0;

            // Blank selections skip the check, so only two filled, equal group-by values are
            // rejected.
            if (ddlGroupby1.SelectedValue != string.Empty && ddlGroupby2.SelectedValue != string.Empty && ddlGroupby1.SelectedValue == ddlGroupby2.SelectedValue)
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "The two [Group By] fields are same! Retry!", false);
                // 1 means invalid after the warning is shown, and 0 means the options pass.
                return 1;
            }
            return result;
        }

        protected void btnGenerateAllType_Click(object sender, EventArgs e)
        {
            GeneratePayHisotryReport();
        }
    }
}
