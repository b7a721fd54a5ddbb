namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class New_DemographicReport
    {
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlDepartment;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCostCentre;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlDivision;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlSection;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCategory;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlOccupation;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblOrderby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected global::System.Web.UI.WebControls.Label lblGrossWage;
        protected global::System.Web.UI.WebControls.RadioButton rdoGrossWageStandard;
        protected global::System.Web.UI.WebControls.RadioButton rdoGrossWageMOM;
        protected global::System.Web.UI.WebControls.Button btnExcel;
        protected global::System.Web.UI.WebControls.Button btnHiddenLoadReport;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblProgressBar;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
