namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualAllowAndDeduct
    {
        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.CheckBox chkBornByEmployer;

        protected global::System.Web.UI.WebControls.Label lblLumEeEr;

        protected global::System.Web.UI.WebControls.CheckBox chkLumEEEr;

        protected global::System.Web.UI.HtmlControls.HtmlTableRow trCpfDeduct;

        protected global::System.Web.UI.WebControls.TextBox txtCompanyCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlMeal;

        protected global::System.Web.UI.WebControls.DropDownList ddlShift;

        protected global::System.Web.UI.WebControls.DropDownList ddlTpi;

        protected global::System.Web.UI.WebControls.DropDownList ddlMisc;

        protected global::System.Web.UI.WebControls.DropDownList ddlOther;

        protected global::System.Web.UI.WebControls.HiddenField hfID;
    }
}
