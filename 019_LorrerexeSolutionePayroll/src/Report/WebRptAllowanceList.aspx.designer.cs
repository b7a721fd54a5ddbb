namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptAllowDeductList
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlAllowance;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer_AllowRpt;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.UpdatePanel upAllowCode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divmain;
        protected global::System.Web.UI.HtmlControls.HtmlTable ReportTitleTable;
        protected global::System.Web.UI.HtmlControls.HtmlTable TableOrderBy;
        protected global::System.Web.UI.WebControls.DropDownList DDLOrderBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportOption;
        protected global::System.Web.UI.WebControls.CheckBox chkExInactive;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButtonPreview;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButtonPreviewRpt;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlTable TableReportPreview;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell TableView;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
    }
}
