namespace Lorrerex.velteRia.briroFen.Customization.SolraLor
{
    public partial class OTReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_report;

        protected global::System.Web.UI.WebControls.HiddenField hfSelectQuery;

        protected global::System.Web.UI.WebControls.CheckBox chkDetailedReport;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::CustomDropDown.briroFenDropDown ddlFromEmpCode;

        protected global::CustomDropDown.briroFenDropDown ddlToEmpCode;

        protected global::CustomDropDown.briroFenDropDown ddlFromDept;

        protected global::CustomDropDown.briroFenDropDown ddlToDept;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;
    }
}
