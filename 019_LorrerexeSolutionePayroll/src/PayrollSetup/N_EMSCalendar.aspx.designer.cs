namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EMSCalendar
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden is_change_pg;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden is_change_weekly;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden is_change_calendar;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden is_change_global;

        protected global::System.Web.UI.WebControls.HiddenField hfIsShowDropdown;

        protected global::System.Web.UI.WebControls.HiddenField hfXQUERY;

        protected global::System.Web.UI.WebControls.HiddenField hfUQuery;

        protected global::System.Web.UI.WebControls.HiddenField hfStartDate;

        protected global::System.Web.UI.WebControls.HiddenField hfEndDate;

        protected global::System.Web.UI.WebControls.HiddenField hfLoginYear;

        protected global::System.Web.UI.WebControls.HiddenField hfWeeklySettingShow;

        protected global::System.Web.UI.WebControls.TextBox txtDailyRateFormula;

        protected global::System.Web.UI.WebControls.TextBox txtnplDailyFormula;

        protected global::System.Web.UI.WebControls.TextBox txtHourWorkPerYear;

        protected global::System.Web.UI.WebControls.TextBox txtDayWorkPerWeek;

        protected global::System.Web.UI.WebControls.HiddenField hfOldPayGroup;

        protected global::System.Web.UI.WebControls.HiddenField hfChangePayGroup;

        protected global::System.Web.UI.WebControls.HiddenField hfIsWorkingCalendar;

        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;

        protected global::System.Web.UI.WebControls.HiddenField hfEmpName;

        protected global::System.Web.UI.WebControls.ValidationSummary vsCalendar;

        protected global::System.Web.UI.WebControls.HiddenField hfEmpID;

        protected global::System.Web.UI.WebControls.Label lblCalendarMessage;

        protected global::System.Web.UI.WebControls.Label lblPayGroup;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmpPayGroup;

        protected global::System.Web.UI.WebControls.Button btnResetDefault;

        protected global::System.Web.UI.WebControls.TextBox dtpEmpCalendarFromDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revFromdate;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvFromdate;

        protected global::System.Web.UI.WebControls.TextBox dtpEmpCalendarToDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator revToDate;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvToDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.Label lblTotalWorkingDay;

        protected global::System.Web.UI.WebControls.Label lblWorkingCldMessage;

        protected global::System.Web.UI.WebControls.GridView gvEmpWeekSetting;

        protected global::System.Web.UI.WebControls.HiddenField hfOldStartDate;

        protected global::System.Web.UI.WebControls.HiddenField hfOldEndDate;

        protected global::System.Web.UI.WebControls.Panel pnlYearlyCalendar;

        protected global::System.Web.UI.WebControls.GridView gvEmpCalendarAll;
    }
}
