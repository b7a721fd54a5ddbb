using System;
using System.Diagnostics;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    /// <summary>
    /// The new pay history page's control fields (its markup is missing; types as the pay history
    /// page PayHistoryIndex declares them under the same ids, or as the page's calls name them),
    /// its state fields, and its period check, as the pay history page has them.
    /// </summary>
    public partial class NewPayHistoryIndex : EPayrollBasePage
    {
        private AccessToken accessToken;
        private string XQuery;
        private string UQuery;
        private DateTime FromDate;
        private DateTime ToDate;
        protected string strCycle = string.Empty;
        protected bool isMultiCurrency;
        protected EO.Web.ProgressTaskEventArgs eo;

        protected HtmlInputHidden TokenValue;
        protected Label lblFontSize;
        protected DropDownList ddlFontSize;
        protected DropDownList ddlCompany;
        protected DropDownList ddlCurrency;
        protected DropDownList ddlGroupby1;
        protected DropDownList ddlGroupby2;
        protected DropDownList ddlSortBy;
        protected DropDownList ddlReportFormat;
        protected RadioButtonList rdoReportType;
        protected RadioButton RadioBtnEmployee;
        protected RadioButton RadioBtnDepartment;
        protected RadioButton RadioBtnDepartmentDetailed;
        protected RadioButton RadioBtnCompany;
        protected RadioButton RadioBtnCostCentre;
        protected RadioButton RadioBtnCostCentreDetailed;
        protected RadioButton RadioButtonPrintAll;
        protected CheckBox chkboxGroup;
        protected CheckBox chkInclGrandTotal;
        protected CheckBox chkExcludeIR21;
        protected CheckBox chkShowNRIC;
        protected CheckBox chkExcludeLeave;
        protected CheckBox chkShowDesc;
        protected CheckBox chkPrintRemark;
        protected HtmlGenericControl f3;

        public void KillProcess(string processName)
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    if (!process.CloseMainWindow())
                        process.Kill();
                }
            }
            catch (Exception)
            {
            }
        }

        protected string GetCompanyName()
        {
            OpenDB();
            Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter hr = new Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter();
            if (!hr.OpenTableCompanyProfile(ref DbConn, false, "CompanyTable"))
                return "";
            string result = DbConn.dbDataSet.Tables["CompanyTable"].Rows[0]["COMPANY"].ToString().Trim();
            CloseDB();
            return result;
        }

        /// <summary>
        /// At most 12 months, and Period From not after Period To.
        /// </summary>
        protected bool Check()
        {
            Difference = (Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(0, 4)) -
                Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(0, 4))) * 12 +
                Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim().Substring(4, 2)) -
                Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim().Substring(4, 2));

            if (Difference > 11)
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "Script", "<script>alert('The two period range is more than 12 months. Please re-select again!')</script>");
                return false;
            }
            else if (Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodTo.SelectedItem.Text.ToString().Trim()) - Lorrerex.eSolution.Class.Extensions.ToInt(ddlPeriodFrom.SelectedItem.Text.ToString().Trim()) < 0)
            {
                MsgBoxPayroll(this.Page, MessageIcon.Warning, "Period From cannot be greater than Period To. Please select proper period range again.");
                return false;
            }
            return true;
        }
        protected global::System.Web.UI.WebControls.Button btnGenerateAllType;
    }
}
