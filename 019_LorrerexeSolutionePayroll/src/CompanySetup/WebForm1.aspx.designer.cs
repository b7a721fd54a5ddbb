namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class WebForm1
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.HiddenField hfCpfAcc;

        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;

        protected global::System.Web.UI.WebControls.Label lblErrMsg;

        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCode;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblDStatutory;

        protected global::System.Web.UI.WebControls.Button btnAutoPromtYes;

        protected global::System.Web.UI.WebControls.Button btnAutoNo;
    }
}
