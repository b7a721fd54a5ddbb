namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class New_WebRptLabourSurvey
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlreportFormat;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl General;
        protected global::System.Web.UI.WebControls.TextBox WebDateA;
        protected global::System.Web.UI.WebControls.TextBox WebDateBC1;
        protected global::System.Web.UI.WebControls.TextBox WebDateBC2;
        protected global::System.Web.UI.WebControls.TextBox WebDateSickA;
        protected global::System.Web.UI.WebControls.TextBox WebDateSickB;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl General2;
        protected global::System.Web.UI.WebControls.TextBox WebDateA_New;
        protected global::System.Web.UI.WebControls.TextBox WebDateB_New;
        protected global::System.Web.UI.WebControls.TextBox WebDateRange_From;
        protected global::System.Web.UI.WebControls.TextBox WebDateRange_To;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCodeExport;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.Button btnDownloadFileBackend;
        protected global::System.Web.UI.WebControls.Label lblerrormessage;
        protected global::System.Web.UI.WebControls.HiddenField TokenValue;
    }
}
