namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class ForeignLevyTables
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnSaveAndAddAnother;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnShowAll;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divForeignLevySetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSearch;
        protected global::System.Web.UI.WebControls.GridView gvForeignLevy;
        protected global::System.Web.UI.WebControls.HiddenField hfCode;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.HiddenField hidBtnId;
        protected global::System.Web.UI.WebControls.Label lblErrorMessage;
        protected global::System.Web.UI.WebControls.Label lblFooter;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.Label lblSuccessMessage;
        protected global::System.Web.UI.WebControls.MultiView mvMain;
        protected global::System.Web.UI.WebControls.View vList;
        protected global::System.Web.UI.WebControls.View vEntry;
        protected global::System.Web.UI.WebControls.TextBox txtClass;
        protected global::System.Web.UI.WebControls.TextBox txtDailyRate;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.TextBox txtMaxPerMonth;
        protected global::System.Web.UI.WebControls.TextBox txtPeriodPart;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
    }
}
