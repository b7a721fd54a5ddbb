namespace Lorrerex.eSolution.ePayroll.ReportFlex.Leave
{
    public partial class LeaveCosting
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
        protected global::System.Web.UI.WebControls.Panel PanelRange;
        protected global::System.Web.UI.WebControls.Label lblLvCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlLvCodeFrom;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlLvCodeTo;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepFrom;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepTo;
        protected global::System.Web.UI.WebControls.Panel PanelOption;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.CheckBox chb1;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.CheckBox chb2;
        protected global::System.Web.UI.WebControls.Label lblOption1;
        protected global::System.Web.UI.WebControls.CheckBox chb3;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.CheckBox chb4;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
