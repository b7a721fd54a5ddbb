namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_CompanyMiscParameter
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden IsHideDiv;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.TextBox txtProfileName;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;
        protected global::System.Web.UI.WebControls.DropDownList ddlDailyRate;
        protected global::System.Web.UI.WebControls.DropDownList ddlNPLDailyRate;
        protected global::System.Web.UI.WebControls.DropDownList ddlAbsentDailyRate;
        protected global::System.Web.UI.WebControls.DropDownList ddlOTDailyRate;
        protected global::System.Web.UI.WebControls.Label lblWorkingDayRoundingMethod;
        protected global::System.Web.UI.WebControls.DropDownList ddlWorkingDayRoundingMethod;
        protected global::System.Web.UI.WebControls.Button btnNSPsetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl filedgs;
        protected global::System.Web.UI.WebControls.GridView gvHoursDay;
        protected global::System.Web.UI.WebControls.TextBox txtHoursWorkPerYr;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div5;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableNPLEntry;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableNPLHourEntry;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableAbsentEntry;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNpl;
        protected global::System.Web.UI.WebControls.GridView gvNplCpfSetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div2;
        protected global::System.Web.UI.WebControls.GridView gvOTRateSetup;
        protected global::System.Web.UI.WebControls.DropDownList ddlOTCelling;
        protected global::System.Web.UI.WebControls.Label lblOTCeiliingMin;
        protected global::System.Web.UI.WebControls.TextBox txtOTCellingMin;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRoundMethoud;
        protected global::System.Web.UI.WebControls.DropDownList ddlRoundingMethod;
        protected global::System.Web.UI.WebControls.TextBox txtOTCellingMax;
        protected global::System.Web.UI.WebControls.TextBox txtOTHourCelling;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableOtEntry;
        protected global::System.Web.UI.WebControls.DropDownList ddlOTRateSetting;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div4;
        protected global::System.Web.UI.WebControls.GridView gvRestDayNew;
        protected global::System.Web.UI.WebControls.GridView gvRestDaySetup;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableResdayEntry;
        protected global::System.Web.UI.WebControls.DropDownList ddlRestDayFormula;
        protected global::System.Web.UI.WebControls.DropDownList ddlRDRound;
        protected global::System.Web.UI.WebControls.DropDownList ddlRestDayRate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div3;
        protected global::System.Web.UI.WebControls.GridView gvShitSetup;
        protected global::System.Web.UI.WebControls.CheckBox chkEnableShiftEntry;
        protected global::System.Web.UI.WebControls.DropDownList ddlAvgShiftMonth;
    }
}
