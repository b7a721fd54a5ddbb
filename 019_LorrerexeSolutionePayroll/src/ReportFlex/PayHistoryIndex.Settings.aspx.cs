/*
 * Holds the settings and helper logic for a pay history report page: report format choices, data
 * adapters, and the filter values the page collects. GetCycle reads two cycle checkbox lists and a
 * full-month box into a display label in strMonth. empddlDatabinding fills the from and to
 * employee dropdowns for a pair of years. GetTempEmployeeQuery combines the session token's
 * XQuery, a company-column mapping, a wage-hiding clause and a period range into a Query, then
 * hands it to ReportEngine to produce the temporary-employee SQL.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Security.Cryptography;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.Excel;
using Lorrerex.Web.Misc.PDF;
using Lorrerex.Web.Misc.Smtp;
using Lorrerex.Web.Misc.CSV;
using eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Newtonsoft.Json;
using System.Data.SqlClient;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using PayhistoryAdapter = Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayHistoryIndex : Lorrerex.eSolution.ePayroll.Core.EPayrollBasePage
    {
        /// <summary>
        /// The explicit values 1 and 2 let a format be stored or passed as a number and cast back.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        private PeriodAdapter adpPeriod = new PeriodAdapter();
        private CompanynameAdapter adpCompany = new CompanynameAdapter();
        private PayhistoryAdapter adpPayhis = new PayhistoryAdapter();
        private EmployeeAdapter adpEmp = new EmployeeAdapter();
        private FlexReportAdapter adpFlexReport = new FlexReportAdapter();
        private PayhisProfileItem itemPayhis = new PayhisProfileItem();
        private EMSGlobal adtEmsGlobal = new EMSGlobal();

        private string Method = string.Empty;

        protected string strEmpNoFrom = string.Empty;
        protected string strEmpNoTo = string.Empty;
        protected string strPeriodFrom = string.Empty;
        protected string strPeriodTo = string.Empty;
        protected string strYear = string.Empty;
        protected string strCycle = string.Empty;
        protected string strMonth = string.Empty;
        protected string strOrderby = string.Empty;
        protected string strGroupby1 = string.Empty;
        protected string strGroupby2 = string.Empty;
        protected string strPageFlag = string.Empty;
        protected string sUserId = string.Empty;
        protected int Difference = 0;
        protected string sPageFlag = string.Empty;
        protected string sExportFlag = "0";
        protected bool isNonPivot = false;
        protected bool isUsingSqlTempEmp = false;
        protected bool isNewPayHist = false;
        protected string sqlTempEmp = string.Empty;
        protected bool isPrintAllOption = false;

        /// <summary>
        /// int.Parse throws on non-numeric or empty input. Any number outside 1 to 12 returns an
        /// empty string. For example, "03" parses to 3 and gives "March", while "13" gives "".
        /// </summary>
        public string GetMonthName(string sMonth)
        {
            int iMonth = int.Parse(sMonth);
            switch (iMonth)
            {
                case 1: sMonth = "January"; break;
                case 2: sMonth = "February"; break;
                case 3: sMonth = "March"; break;
                case 4: sMonth = "April"; break;
                case 5: sMonth = "May"; break;
                case 6: sMonth = "June"; break;
                case 7: sMonth = "July"; break;
                case 8: sMonth = "August"; break;
                case 9: sMonth = "September"; break;
                case 10: sMonth = "October"; break;
                case 11: sMonth = "November"; break;
                case 12: sMonth = "December"; break;
                default: sMonth = ""; break;
            }
            return sMonth;
        }
        /// <summary>
        /// Selected items are read from ckbCycle1 first and then ckbCycle2, so that order sets the
        /// order of the output. Values are joined with commas and item texts with slashes.
        /// </summary>
        private void GetCycle()
        {
            string sCycle = string.Empty;
            strMonth = string.Empty;

            for (int i = 0; i < ckbCycle1.Items.Count; i++)
            {
                if (ckbCycle1.Items[i].Selected)
                {
                    sCycle = sCycle + ckbCycle1.Items[i].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle1.Items[i].Text.ToString() + "/";
                }
            }
            for (int i = 0; i < ckbCycle2.Items.Count; i++)
            {
                if (ckbCycle2.Items[i].Selected)
                {
                    sCycle = sCycle + ckbCycle2.Items[i].Value.ToString() + ",";
                    strMonth = strMonth + ckbCycle2.Items[i].Text.ToString() + "/";
                }
            }

            // Both strings gain a separator for each selected item, so they are empty or non-empty
            // together. The check stops Substring(0, -1) from throwing when nothing is selected.
            // For example, selecting items A and B gives "A,B" and "A/B".
            if (sCycle.Length != 0)
            {
                sCycle = sCycle.Substring(0, sCycle.Length - 1);
                strMonth = strMonth.Substring(0, strMonth.Length - 1);
            }

            // Full Month overrides whatever the checkbox lists selected and replaces both the
            // cycle list and the label.
            if (ckbFullMonth.Checked)
            {
                sCycle = "E,M,S,B,1,2,3,4,5";
                strMonth = "Full Month";
            }
        }

        /// <summary>
        /// FromYr binds the from-list and ToYr binds the to-list, so the two dropdowns can hold
        /// different employee sets.
        /// </summary>
        private void empddlDatabinding(string FromYr, string ToYr)
        {
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlFromEmployee, FromDate, ToDate, true, FromYr.ToString());
            Lorrerex.WebUtil.WebControl.FillDropDownList("EMP_NO", "EMP_NO", XQuery, UQuery, DbConn, ddlToEmployee, FromDate, ToDate, true, ToYr.ToString());
            // Only the from-list count is checked. Choosing the first and last entries makes the
            // default range cover every listed employee.
            if (ddlFromEmployee.Items.Count > 0)
            {
                ddlFromEmployee.SelectedIndex = 0;
                ddlToEmployee.SelectedIndex = ddlToEmployee.Items.Count - 1;
            }
            else
            {
                // When the from-list is empty, each list gets a blank item so both still have a
                // selectable entry.
                ddlFromEmployee.Items.Insert(0, new ListItem("", ""));
                ddlToEmployee.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// The parameter is looked up under the "ePayroll" module name.
        /// </summary>
        public string GetPayHistorySetting(string miscParam)
        {
            Core.BaseAdapter adptBase = new Core.BaseAdapter();
            return adptBase.LoadSetupParam(miscParam, "ePayroll");
        }
        
        public string GetTempEmployeeQuery(PayhisProfileItem payHistItem)
        {
            Lorrerex.eSolution.ePayroll.BO.Query query = new Lorrerex.eSolution.ePayroll.BO.Query();
            // Both spellings of the employee company column are mapped to EMPSERV.COMPANY, so
            // either form is rewritten in the user-restriction query.
            query.UQuery = ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            // This needs an EPayrollToken in session. If the entry is missing, reading XQuery
            // throws a NullReferenceException, and an object of another type fails the cast.
            query.XQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            query.WageQuery = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.HideWage();
            // PeriodIn covers the whole selected range, while Period is set to the range's end,
            // PeriodTo.
            query.PeriodIn = ReportEngine.GetPeriodRangeQueryString(payHistItem.PeriodFrom, payHistItem.PeriodTo);
            query.Period = payHistItem.PeriodTo;

            string sqlTempEmployee = string.Empty;
            sqlTempEmployee = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine.GetTempEmployeeQuery(query);
            return sqlTempEmployee;
        }
        private string userid = string.Empty;
        private string epayrollUserID = string.Empty;
        private string sPrintby = "";
        /// <summary>
        /// A new cookie object named "PayHistoryCookies" is created for each page instance.
        /// </summary>
        private HttpCookie mycookie = new HttpCookie("PayHistoryCookies");
    }
}
