namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_eDocumentMassUpload
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hfFileSize;
        protected global::System.Web.UI.WebControls.HiddenField hfDocType;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.Button btnRefreshData;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkEDocument;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkTimesDocument;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor linkEDocumentMassUpload;
        protected global::System.Web.UI.WebControls.FileUpload fuLoadData;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.DropDownList ddlDocTypeSave;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton deletebutton;
        protected global::System.Web.UI.WebControls.Label lblCode1;
        protected global::System.Web.UI.WebControls.CheckBox chkUploadAzure;
        protected global::System.Web.UI.WebControls.CheckBox chkHead;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.DataList dlMassUpload;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
