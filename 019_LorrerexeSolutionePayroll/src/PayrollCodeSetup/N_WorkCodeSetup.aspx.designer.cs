namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class N_WorkCodeSetup
    {
        protected global::System.Web.UI.WebControls.GridView gvYrCode;
        protected global::System.Web.UI.WebControls.TextBox txtYear;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.TextBox txtValue;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.HiddenField hfCODE;
        protected global::System.Web.UI.WebControls.HiddenField hfYear;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnSaveAndAddAnother;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAddNew;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUpdate;
    }
}
