namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptCareerProg
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.ValidationSummary summaryValidate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidselect;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.DropDownList DDLCodeFrom;
        protected global::System.Web.UI.WebControls.DropDownList DDLCodeTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.DropDownList DDLDeptFrom;
        protected global::System.Web.UI.WebControls.DropDownList DDLDeptTo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dateTable;
        protected global::System.Web.UI.WebControls.TextBox WebDateFrom;
        protected global::System.Web.UI.WebControls.TextBox WebDateTo;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.DropDownList DDLGroup1;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkGroup1;
        protected global::System.Web.UI.WebControls.DropDownList DDLGroup2;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkGroup2;
        protected global::System.Web.UI.WebControls.DropDownList DDLGroup3;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkGroup3;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.DropDownList DDLPrintBy;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label12;
    }
}
