namespace Lorrerex.eSolution.ePayroll.ReportFlex.Leave
{
    public partial class LeaveAttendance
    {
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.WebControls.Panel pancelRpt;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnShowDialog;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderDialogue;
        protected global::System.Web.UI.WebControls.Panel PanelLeaveBalance;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.Label lblLvCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlLvCodeFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlLvCodeTo;
        protected global::System.Web.UI.WebControls.Label lblEmpCode;
        protected global::System.Web.UI.WebControls.TextBox txtEmpCodeFrom;
        protected global::System.Web.UI.WebControls.Button btnEmpCodeFrom;
        protected global::System.Web.UI.WebControls.TextBox txtEmpCodeTo;
        protected global::System.Web.UI.WebControls.Button btnEmpCodeTo;
        protected global::System.Web.UI.WebControls.Label lblDepFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepTo;
        protected global::System.Web.UI.WebControls.Panel PanelOption;
        protected global::System.Web.UI.WebControls.RadioButtonList rblPrintOption;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderEmployee;
        protected global::System.Web.UI.WebControls.Panel PanelEmployee;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.GridView GridEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployee;
        protected global::System.Web.UI.WebControls.Button btnEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnEmpCancel;
    }
}
