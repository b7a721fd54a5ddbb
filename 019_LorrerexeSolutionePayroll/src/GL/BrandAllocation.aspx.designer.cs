namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class BrandAllocation
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel update;
        protected global::System.Web.UI.WebControls.Button btnAddNewClose;
        protected global::System.Web.UI.WebControls.Button btnLoadDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hidFlagShowDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeAdd;
        protected global::System.Web.UI.WebControls.HiddenField hfIsDirtyCodeSetup;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeType;
        protected global::System.Web.UI.WebControls.HiddenField hfNewSelectedValue;
        protected global::System.Web.UI.WebControls.HiddenField hfAddNew;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected global::System.Web.UI.WebControls.Button btnAddNewRecord;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnSave;
        protected global::System.Web.UI.WebControls.Button btnAddNewCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBrandSetup;
        protected global::System.Web.UI.WebControls.GridView gvBrand;
        protected global::System.Web.UI.WebControls.HiddenField hfBrandCode;
        protected global::System.Web.UI.WebControls.HiddenField hfPercent;
        protected global::System.Web.UI.WebControls.DropDownList ddlBrandCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton CodeSetupBrandCode;
        protected global::System.Web.UI.WebControls.Button btnAddBrandCode;
        protected global::System.Web.UI.WebControls.Button btnAddCostCtrCancel;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.HiddenField hfYear;
        protected global::System.Web.UI.WebControls.HiddenField hfCODE;
        protected global::System.Web.UI.WebControls.HiddenField isCodeSetupAdded;
        protected global::System.Web.UI.WebControls.Button btnSaveData;
    }
}
