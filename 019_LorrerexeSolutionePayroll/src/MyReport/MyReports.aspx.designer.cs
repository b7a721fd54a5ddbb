namespace Lorrerex.eSolution.ePayroll.MyReport
{
    public partial class MyReports
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm mainForm;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;

        protected global::System.Web.UI.WebControls.Panel PanelMain;

        protected global::System.Web.UI.WebControls.GridView GridSavedReport;

        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderMail;

        protected global::System.Web.UI.WebControls.Button btnHidden;

        protected global::System.Web.UI.WebControls.Panel PanelMail;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.HiddenField HiddenFieldReportID;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.TextBox txtMailTo;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.TextBox txtSubject;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.TextBox txtContent;

        protected global::System.Web.UI.WebControls.Label lblMsg;

        protected global::System.Web.UI.WebControls.Button btnSend;

        protected global::System.Web.UI.WebControls.Button btnRptCancel;
    }
}
