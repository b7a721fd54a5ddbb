namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class LeaveTakenReportTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.GridView gvReportTemplate;
        protected global::System.Web.UI.WebControls.Button btnAdd;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeItemTemplate;
        protected global::System.Web.UI.WebControls.Panel pnlFilter;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.GridView gvItemTemplate;
        protected global::System.Web.UI.WebControls.Button btnItemAdd;
        protected global::System.Web.UI.WebControls.Button btnItemSave;
        protected global::System.Web.UI.WebControls.Button btnItemCancel;
        protected global::System.Web.UI.WebControls.Button fakeOk;
        protected global::System.Web.UI.WebControls.Label lblItemMessage;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hidTemplateID;
    }
}
