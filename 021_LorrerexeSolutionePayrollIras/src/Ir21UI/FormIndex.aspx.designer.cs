namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class FormIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblIrasYear;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblAssementYear;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblCompanyName;
        protected global::System.Web.UI.WebControls.Label lableUserID;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl legnedEntry;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoControlType;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.WebControls.GridView gvMain;
    }
}
