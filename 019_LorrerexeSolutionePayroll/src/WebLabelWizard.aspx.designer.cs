namespace Lorrerex.eSolution.ePayroll
{
    public partial class WebLabelWizard
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblselection;
        protected global::System.Web.UI.WebControls.DropDownList ddlTemplateSelection;
        protected global::System.Web.UI.WebControls.Label LblPaperSize;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit WebNumericCopy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButtonPreview;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TableReportPreview;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewerEmployee;
    }
}
