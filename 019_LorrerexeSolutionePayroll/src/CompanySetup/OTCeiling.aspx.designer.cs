namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_OTCeiling
    {
        protected global::System.Web.UI.UpdatePanel up;
        protected global::System.Web.UI.WebControls.Button btnLoadDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeAdd;
        protected global::System.Web.UI.WebControls.HiddenField hfNewSelectedValue;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeType;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlOTCelling;
        protected global::System.Web.UI.WebControls.Label lblOTCeiliingMin;
        protected global::System.Web.UI.WebControls.TextBox txtOTCellingMin;
        protected global::System.Web.UI.WebControls.TextBox txtOTCellingMax;
        protected global::System.Web.UI.WebControls.Button btnOTCeiling;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUpdate;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlOTCeiling;
        protected global::System.Web.UI.WebControls.TextBox txtCeilingMin;
        protected global::System.Web.UI.WebControls.TextBox txtCeilingMax;
        protected global::System.Web.UI.WebControls.TextBox txtFixRate;
        protected global::System.Web.UI.WebControls.TextBox txtMaxBasicSalary;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trOtFormula;
        protected global::System.Web.UI.WebControls.DropDownList ddlOTFormuala;
        protected global::System.Web.UI.WebControls.GridView gvOTCeiling;
        protected global::System.Web.UI.WebControls.HiddenField hfCODE;
    }
}
