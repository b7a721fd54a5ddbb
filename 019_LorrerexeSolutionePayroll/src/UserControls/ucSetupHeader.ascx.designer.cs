namespace Lorrerex.eSolution.ePayroll.UserControls
{
    public partial class ucSetupHeader
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;

        protected global::System.Web.UI.WebControls.Button btnAddNew;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;

        protected global::System.Web.UI.WebControls.TextBox txtSmartSearch;

        protected global::System.Web.UI.WebControls.TextBox txtNormalSearch;

        protected global::System.Web.UI.WebControls.Button btnNormalSearch;

        protected global::System.Web.UI.WebControls.Button btnShowAll;

        protected global::System.Web.UI.WebControls.Label lblPageSize;

        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;

        protected global::System.Web.UI.WebControls.Button btnFirst;

        protected global::System.Web.UI.WebControls.Button btnPrevious;

        protected global::System.Web.UI.WebControls.DropDownList ddlPages;

        protected global::System.Web.UI.WebControls.Label lblPageCount;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.Button btnLast;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;

        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;

        protected global::System.Web.UI.WebControls.Button btnSaveAndAddAnother;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
