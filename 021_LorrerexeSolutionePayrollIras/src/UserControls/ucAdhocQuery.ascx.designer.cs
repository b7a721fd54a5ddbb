namespace Lorrerex.eSolution.ePayroll.Iras.UserControls
{
    public partial class ucAdhocQuery
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchCriterier;
        protected global::System.Web.UI.WebControls.Label lblQuery;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl col3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl col1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl col2;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.WebControls.Label lblCol1;
        protected global::System.Web.UI.WebControls.Label lblCol2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAdhocQuery;
        protected global::System.Web.UI.WebControls.GridView gvMain;
        protected global::System.Web.UI.WebControls.Button btnUseQuery;
        protected global::System.Web.UI.WebControls.CheckBox chkApplyExclusive;
        protected global::System.Web.UI.WebControls.Label lblCompanySelected;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
