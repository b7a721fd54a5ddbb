namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class N_AdhocQueryLargeEmployee
    {
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.CheckBox checkedRetrieveSelected;
        protected global::System.Web.UI.WebControls.CheckBox chkApplyExclusive;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchCriterier;
        protected global::System.Web.UI.WebControls.GridView grdSearch;
        protected global::System.Web.UI.WebControls.HiddenField hfSelectedEmpNo;
        protected global::System.Web.UI.WebControls.Label lblCol1;
        protected global::System.Web.UI.WebControls.Label lblCol2;
        protected global::System.Web.UI.WebControls.Label lblCompanySelected;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Label lblQuery;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.TextBox txtSearchCriterier;
        protected global::System.Web.UI.WebControls.Button btnUseQuery;
    }
}
