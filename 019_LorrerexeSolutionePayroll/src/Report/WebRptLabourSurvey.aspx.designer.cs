namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class WebRptLabourSurvey
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div2;
        protected global::Infragistics.WebUI.UltraWebTab.UltraWebTab UltraWebTabLSM;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateA;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateBC1;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateBC2;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateSickA;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::Infragistics.WebUI.WebSchedule.WebDateChooser WebDateSickB;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortyBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::AjaxControlToolkit.TextBoxWatermarkExtender wmSearch;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblErrorMessageCodeSetup;
        protected global::System.Web.UI.WebControls.Label lblMessageCodeSetup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;
        protected global::System.Web.UI.WebControls.Panel pnlCodeTable;
        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
        protected global::System.Web.UI.WebControls.Label lblFooter;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButton;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnCancelall;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.TextBox lblerrormessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivButtonRpt;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPreview;
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer_LMS;
    }
}
