namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_CompanyEmployerBankSetup
    {
        protected global::System.Web.UI.WebControls.HiddenField hfID;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.DropDownList ddlCountry;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCode;

        protected global::System.Web.UI.WebControls.GridView gvEmployerBank;
    }
}
