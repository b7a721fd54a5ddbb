namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLCustomMappingSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsGLCUSTOMMAPPING;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl codeSetup;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblErrorMessageCodeSetup;
        protected global::System.Web.UI.WebControls.Label lblMessageCodeSetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;
        protected global::System.Web.UI.WebControls.GridView gvGLCustomMapping;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeGLCustomMapping;
        protected global::System.Web.UI.WebControls.Panel pnlGLCustomMapping;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblAddNewMsg;
        protected global::System.Web.UI.WebControls.Label lblAddNewErrMsg;
        protected global::System.Web.UI.WebControls.DropDownList ddlCode;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMapcode;
        protected global::System.Web.UI.WebControls.Label lblMAPCODE;
        protected global::System.Web.UI.WebControls.TextBox txtMAPCODE;
        protected global::System.Web.UI.WebControls.DropDownList ddlMAPCODE;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trMapcode2;
        protected global::System.Web.UI.WebControls.Label lblMAPCODE2;
        protected global::System.Web.UI.WebControls.TextBox txtMAPCODE2;
        protected global::System.Web.UI.WebControls.DropDownList ddlMAPCODE2;
        protected global::System.Web.UI.WebControls.TextBox txtID;
        protected global::System.Web.UI.WebControls.Button btnAddGLCustomMapping;
        protected global::System.Web.UI.WebControls.Button btnCancelGLCustomMapping;
        protected global::System.Web.UI.WebControls.Button btnFakeAddGLCustomMapping;
        protected global::System.Web.UI.WebControls.Button btnFakeCancelGLCustomMapping;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeTargetControl;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeRowDeleteConfirm;
        protected global::System.Web.UI.WebControls.Panel pnlRowDeletePopup;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Button btnRowDeletePopup;
        protected global::System.Web.UI.WebControls.Button btnRowCancelPopup;
    }
}
