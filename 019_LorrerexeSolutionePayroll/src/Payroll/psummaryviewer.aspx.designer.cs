namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class psummaryviewer
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm fmPaySummary;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::AjaxControlToolkit.AlwaysVisibleControlExtender AlwaysVisibleControlExtender1;

        protected global::System.Web.UI.WebControls.Panel pancelRpt;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnSaveReport;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;

        protected global::System.Web.UI.WebControls.Button btnHidden;

        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderRptList;

        protected global::System.Web.UI.WebControls.Panel PanelReportList;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.TextBox txtDescr;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.DropDownList ddlFormat;

        protected global::System.Web.UI.WebControls.Label lblMsg;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnRptCancel;
    }
}
