namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptEmployeeMainInfo
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected global::System.Web.UI.WebControls.DropDownList DDLGROUPBy1;
        protected global::System.Web.UI.WebControls.DropDownList DDLGROUPBy2;
        protected global::System.Web.UI.WebControls.CheckBox cbConfirm;
        protected global::System.Web.UI.WebControls.CheckBox cbContact;
        protected global::System.Web.UI.WebControls.CheckBox cbMainBank;
        protected global::System.Web.UI.WebControls.CheckBox cbSpouse;
        protected global::System.Web.UI.WebControls.CheckBox cbProgressionData;
        protected global::System.Web.UI.WebControls.CheckBox cbWorkDays;
        protected global::System.Web.UI.WebControls.CheckBox cbJobID;
        protected global::System.Web.UI.WebControls.CheckBox cbMaskNRIC;
        protected global::System.Web.UI.WebControls.CheckBox cbPrintGenSetting;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdFreeField;
        protected global::System.Web.UI.WebControls.CheckBox cbFreeField;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdMainBank;
    }
}
