namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class CPFReturnReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Button btnCloseSelection;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Button btnPDF;

        protected global::System.Web.UI.WebControls.Button btnExcel;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlCpfAccount;

        protected global::System.Web.UI.WebControls.Button btnOpenSelection;

        protected global::System.Web.UI.WebControls.DropDownList ddlSortedBy;

        protected global::System.Web.UI.WebControls.DropDownList ddlFormat;

        protected global::System.Web.UI.WebControls.Label lblInterestFWLevy;

        protected global::System.Web.UI.WebControls.TextBox txtInterestFWLevy;

        protected global::System.Web.UI.WebControls.Label lblInterestCPFContribution;

        protected global::System.Web.UI.WebControls.TextBox txtInterestCPFContribution;

        protected global::System.Web.UI.WebControls.Label lblAdditionalFWL;

        protected global::System.Web.UI.WebControls.TextBox txtAdditionalFWL;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.CheckBox chkExludeFWL;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGB1;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroupBy1;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trGB2;

        protected global::System.Web.UI.WebControls.DropDownList ddlGroupBy2;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label3;
    }
}
