namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EmployeeSearch
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hfIsEnter;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchCriterier;
        protected global::System.Web.UI.WebControls.TextBox txtSearchCriterier;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblEmpHeader;
        protected global::System.Web.UI.WebControls.Label lbl;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Label lblFilterBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilterBy;
        protected global::System.Web.UI.WebControls.Label lblSearchBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategorizedBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmpSearch;
        protected global::System.Web.UI.WebControls.GridView grdSearch;
        protected global::System.Web.UI.WebControls.HiddenField hfValue;
        protected global::System.Web.UI.WebControls.Label lblFooter;
        protected global::System.Web.UI.WebControls.Label lblFoundRecord;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidBtnId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidColumnName;
    }
}
