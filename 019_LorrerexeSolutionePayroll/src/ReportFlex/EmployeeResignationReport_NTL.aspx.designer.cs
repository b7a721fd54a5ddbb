namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class EmployeeResignationReport_NTL
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlLeaveFormula;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.CheckBoxList chkModule;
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
        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
