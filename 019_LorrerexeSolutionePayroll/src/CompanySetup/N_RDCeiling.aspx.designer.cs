namespace Lorrerex.eSolution.ePayroll.CompanySetup
{
    public partial class N_RDCeiling
    {
        protected global::System.Web.UI.UpdatePanel up;
        protected global::System.Web.UI.WebControls.Button btnLoadDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeAdd;
        protected global::System.Web.UI.WebControls.HiddenField hfNewSelectedValue;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeType;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlRDCelling;
        protected global::System.Web.UI.WebControls.Label lblRDCeiliingMin;
        protected global::System.Web.UI.WebControls.TextBox txtRDCellingMin;
        protected global::System.Web.UI.WebControls.TextBox txtRDCellingMax;
        protected global::System.Web.UI.WebControls.Button btnRestDayCeiling;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUpdate;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlRDCeilingFormula;
        protected global::System.Web.UI.WebControls.TextBox txtCeilingMin;
        protected global::System.Web.UI.WebControls.TextBox txtCeilingMax;
        protected global::System.Web.UI.WebControls.TextBox txtFixRate;
        protected global::System.Web.UI.WebControls.TextBox txtMaxBasicSalary;
        protected global::System.Web.UI.WebControls.GridView gvRDCeiling;
        protected global::System.Web.UI.WebControls.HiddenField hfCODE;
    }
}
