namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LeaveCodeAndLeaveTypeMapping
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ReportParam;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor LeaveMapping;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.UpdatePanel upLeaveMapping;

        protected global::System.Web.UI.HtmlControls.HtmlTable tbltitle;

        protected global::System.Web.UI.WebControls.GridView gvLeaveMappingSetup;
    }
}
