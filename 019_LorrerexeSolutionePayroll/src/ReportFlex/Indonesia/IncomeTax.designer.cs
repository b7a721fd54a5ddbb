namespace Lorrerex.eSolution.ePayroll.ReportFlex.Indonesia
{
    public partial class IncomeTax
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.UpdatePanel upEmsDetails;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblReport;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportS;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvEmp;
        protected global::System.Web.UI.WebControls.Label lblEmp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvddlEmp;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvlblTanggal;
        protected global::System.Web.UI.WebControls.Label lblTanggal;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvDateTanggal;
        protected global::System.Web.UI.WebControls.TextBox txtTanggal;
        protected global::System.Web.UI.WebControls.Button btnTanggalDate;
        protected global::System.Web.UI.WebControls.Label dateTanggal;
        protected global::System.Web.UI.WebControls.Label lblCompanySelect;
        protected global::System.Web.UI.WebControls.Label lblXQuery;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExcelFormat1721A1;
        protected global::System.Web.UI.WebControls.Button btnForm1721A2;
        protected global::System.Web.UI.WebControls.Button btnForm1721A1;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
    }
}
