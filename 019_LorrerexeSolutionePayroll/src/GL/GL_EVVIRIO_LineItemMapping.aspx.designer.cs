namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GL_EVVIRIO_LineItemMapping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager sm;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_entitygrouping;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_lineitemmapping;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_payitemgrouping;
        protected global::System.Web.UI.WebControls.DropDownList ddlLineHeader;
        protected global::System.Web.UI.WebControls.GridView gvLineItemMapping;
        protected global::System.Web.UI.WebControls.HiddenField hdnEditId;
        protected global::System.Web.UI.WebControls.HiddenField hdnLastSortNo;
        protected global::System.Web.UI.WebControls.ValidationSummary valSum;
        protected global::System.Web.UI.WebControls.TextBox txtID;
        protected global::System.Web.UI.WebControls.TextBox txtLineHeaderEntry;
        protected global::System.Web.UI.WebControls.TextBox txtLineItemEntry;
        protected global::System.Web.UI.WebControls.TextBox txtSortNoEntry;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSortNo;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revSortNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlSAPAccount;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvSAP;
        protected global::System.Web.UI.WebControls.DropDownList ddlMCST;
        protected global::System.Web.UI.WebControls.DropDownList ddlMCH;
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
