namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GL_EVVIRIO_EntityGrouping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager sm;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_entitygrouping;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_lineitemmapping;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_payitemgrouping;
        protected global::System.Web.UI.WebControls.DropDownList ddlTopCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlTopCategory;
        protected global::System.Web.UI.WebControls.GridView gvEntityGrouping;
        protected global::System.Web.UI.WebControls.HiddenField hdnEditId;
        protected global::System.Web.UI.WebControls.ValidationSummary valSum;
        protected global::System.Web.UI.WebControls.TextBox txtID;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyText;
        protected global::System.Web.UI.WebControls.HiddenField hdnCompanyValue;
        protected global::System.Web.UI.WebControls.TextBox txtCategoryText;
        protected global::System.Web.UI.WebControls.HiddenField hdnCategoryValue;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCenter;
        protected global::System.Web.UI.WebControls.HiddenField hdnSelectedCostCenter;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCost;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeTargetControl;
        protected global::System.Web.UI.WebControls.Button btnOpenModal;
        protected global::System.Web.UI.WebControls.Button btnDelete;
    }
}
