namespace Lorrerex.eSolution.ePayroll.ExportImport
{
    public partial class All_Run
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField divHeighEmployee;
        protected global::System.Web.UI.WebControls.HiddenField divHeighPayroll;
        protected global::System.Web.UI.WebControls.HiddenField hfUploadFileName;
        protected global::System.Web.UI.WebControls.HiddenField hfFileSize;
        protected global::System.Web.UI.WebControls.HiddenField hfFileName;
        protected global::System.Web.UI.WebControls.HiddenField hfOriginalFileName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.WebControls.DropDownList ddlRunType;
        protected global::System.Web.UI.WebControls.Panel pnlPayrollImport;
        protected global::System.Web.UI.WebControls.GridView gvPayroll;
        protected global::System.Web.UI.WebControls.Button btnPayrollStart;
        protected global::System.Web.UI.WebControls.Button btnRedirect;
        protected global::System.Web.UI.WebControls.Button btnPayrollClear;
        protected global::System.Web.UI.WebControls.TextBox txtLogPayroll;
        protected global::System.Web.UI.WebControls.GridView gvDocumentName;
        protected global::System.Web.UI.WebControls.Panel pnlEmployeeImport;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.Button bntUpload;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnStart;
        protected global::System.Web.UI.WebControls.Label lblFileUploadName;
        protected global::System.Web.UI.WebControls.HiddenField hfPHID;
        protected global::System.Web.UI.WebControls.Label lblIras;
        protected global::System.Web.UI.WebControls.Label lblExchangeRate;
        protected global::System.Web.UI.WebControls.Label lblPayHistory;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtLogEmployee;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
    }
}
