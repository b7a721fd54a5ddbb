namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class ApiPayHistory
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.UpdatePanel pnlUpdate;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnCallApi;
        protected global::System.Web.UI.WebControls.GridView gvApiData;
        protected global::System.Web.UI.WebControls.GridView gvApiLog;
        protected global::System.Web.UI.WebControls.GridView gvDetails;
        protected global::System.Web.UI.WebControls.Label lblMessageError;
        protected global::System.Web.UI.WebControls.Label lblSuccessMessage;
        protected global::System.Web.UI.WebControls.Button btnHiddenLoadReport;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblProgressBar;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
