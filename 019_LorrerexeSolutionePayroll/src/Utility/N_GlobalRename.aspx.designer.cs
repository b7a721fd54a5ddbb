namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_GlobalRename
    {
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.Button btnRefreshData;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenCodeType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenValue;
        protected global::System.Web.UI.WebControls.HiddenField hfTableName;
        protected global::System.Web.UI.WebControls.HiddenField hfColumn;
        protected global::System.Web.UI.WebControls.FileUpload fuLoadData;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.RadioButtonList rbHDR;
        protected global::System.Web.UI.WebControls.DropDownList ddlOperation;
        protected global::System.Web.UI.WebControls.Label lblCode1;
        protected global::System.Web.UI.WebControls.Label lblCodeDesc;
        protected global::System.Web.UI.WebControls.Label lblCPF;
        protected global::System.Web.UI.WebControls.Label lblTAX;
        protected global::System.Web.UI.WebControls.Label lblGLDI;
        protected global::System.Web.UI.WebControls.Label lblPGD;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.GridView gvGlobalTable;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
