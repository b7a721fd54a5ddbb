namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLDepActCodeMapping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCompany;
        protected global::System.Web.UI.WebControls.Label lblDesc;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div3;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblErrorMessageCodeSetup;
        protected global::System.Web.UI.WebControls.Label lblMessageCodeSetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDepActCodeMapping;
        protected global::System.Web.UI.WebControls.GridView gvDepActCodeMapping;
        protected global::System.Web.UI.WebControls.HiddenField hfValue;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeTargetControl;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeActCode;
        protected global::System.Web.UI.WebControls.Panel pnlActCodePopup;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortyBy_actcode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div2;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy_actcode;
        protected global::System.Web.UI.WebControls.TextBox txtSearch_actcode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCostCenterSetup;
        protected global::System.Web.UI.WebControls.GridView gvActCode;
        protected global::System.Web.UI.WebControls.Label lblFoundRecord_actcode;
        protected global::System.Web.UI.WebControls.Label lblPageSize_actcode;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize_actcode;
        protected global::System.Web.UI.WebControls.Button btnFirst_actcode;
        protected global::System.Web.UI.WebControls.Button btnPrevious_actcode;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages_actcode;
        protected global::System.Web.UI.WebControls.Label lblPageCount_actcode;
        protected global::System.Web.UI.WebControls.Button btnNext_actcode;
        protected global::System.Web.UI.WebControls.Button btnLast_actcode;
        protected global::System.Web.UI.WebControls.Button btnCancelActCode;
        protected global::System.Web.UI.WebControls.Button btnFakeCancelActCode;
        protected global::System.Web.UI.WebControls.Button btnFakeTargetActCode;
    }
}
