namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class Rincian_Iuran_Tenaga_Kerja
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivReportSelection;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.DropDownList ddlDeparment;
        protected global::System.Web.UI.WebControls.Label lblCompanySelect;
        protected global::System.Web.UI.WebControls.Label lblXQuery;
        protected global::System.Web.UI.WebControls.Button btnGeneratePDF;
        protected global::System.Web.UI.WebControls.Button btnGenerateExcel;
        protected global::System.Web.UI.WebControls.Label lblFooterMsg;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
    }
}
