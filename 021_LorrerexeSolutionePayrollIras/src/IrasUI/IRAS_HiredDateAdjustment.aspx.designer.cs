namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_HiredDateAdjustment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCacel;
        protected global::System.Web.UI.WebControls.TextBox txt_new_empno;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.WebControls.CheckBox chkOriginal;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGrid;
        protected global::System.Web.UI.WebControls.GridView gvHiredDate;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl IFrameEmpSearch; // the frame: Mono has no HtmlIframe
        protected global::System.Web.UI.WebControls.Button Button5;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
    }
}
