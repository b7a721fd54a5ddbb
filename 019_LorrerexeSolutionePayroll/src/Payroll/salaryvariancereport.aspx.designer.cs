namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class salaryvariancereport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager smSalaryVarianceReport;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl content;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlGrouping;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCurrency;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrency;
        protected global::System.Web.UI.WebControls.Button btnGeneratePDF;
        protected global::System.Web.UI.WebControls.Button btnGenerateExcel;
        protected global::System.Web.UI.WebControls.Button btnGenerateBRATATIA;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
    }
}
