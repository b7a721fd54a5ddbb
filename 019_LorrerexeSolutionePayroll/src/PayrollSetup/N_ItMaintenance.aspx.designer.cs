namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_ItMaintenance
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.Label lblDetailMessage;
        protected global::System.Web.UI.WebControls.TextBox txtNricLastdigit;
        protected global::System.Web.UI.WebControls.Button btnRetrieve;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtCompany;
        protected global::System.Web.UI.WebControls.TextBox txtDeparment;
        protected global::System.Web.UI.WebControls.TextBox txtADID;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regexEmailValid;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCacenl;
    }
}
