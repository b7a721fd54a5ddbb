namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class SlipJawapanPCB
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::System.Web.UI.WebControls.Label labPrintingDate;
        protected global::System.Web.UI.WebControls.TextBox txtPrintDate;
        protected global::System.Web.UI.WebControls.Label labPeriod;
        protected global::System.Web.UI.WebControls.Button btnGenerateReport;
        protected global::System.Web.UI.WebControls.Button btnGenerateEA;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnAccessRight;
    }
}
