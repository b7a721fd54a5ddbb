namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class FTEAndHeadCount_Report
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden LoginPeriod;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tableInfo;
        protected global::System.Web.UI.WebControls.Label lblEmpFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmp;
        protected global::System.Web.UI.WebControls.Label lblEmpTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmp;
        protected global::System.Web.UI.WebControls.Label lblDep;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlDepartment;
        protected global::System.Web.UI.WebControls.Label lblCategory;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCategory;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoReportType;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoReportSort;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButtonPreview;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
    }
}
