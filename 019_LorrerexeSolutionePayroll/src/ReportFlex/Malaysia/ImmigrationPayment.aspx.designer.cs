namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class ImmigrationPayment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;

        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;

        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompany;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoForm;

        protected global::System.Web.UI.WebControls.TextBox txtFileRefNo;

        protected global::System.Web.UI.WebControls.TextBox txtFromDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtToDate;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;

        protected global::System.Web.UI.WebControls.TextBox txtName;

        protected global::System.Web.UI.WebControls.TextBox txtDesignation;

        protected global::System.Web.UI.WebControls.TextBox txtICNo;

        protected global::System.Web.UI.WebControls.TextBox txtSector;

        protected global::System.Web.UI.WebControls.TextBox txtPrintingDate;

        protected global::System.Web.UI.WebControls.TextBox txtLeviAmount;

        protected global::System.Web.UI.WebControls.TextBox txtPLKSAmount;

        protected global::System.Web.UI.WebControls.TextBox txtVisaAmount;

        protected global::System.Web.UI.WebControls.TextBox txtProsesAmount;

        protected global::System.Web.UI.WebControls.TextBox txtPasKhasAmount;

        protected global::System.Web.UI.WebControls.TextBox txtNoResitWang;

        protected global::System.Web.UI.WebControls.TextBox txtTAhun;

        protected global::System.Web.UI.WebControls.TextBox txtNoResitWCagaran;

        protected global::System.Web.UI.WebControls.TextBox txtNoResitLevis;

        protected global::System.Web.UI.WebControls.Button btnPDF;

        protected global::System.Web.UI.WebControls.Button btnExcel;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
