namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class QuerySelection
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidObjId;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.UpdatePanel upReportSelection;
        protected global::System.Web.UI.WebControls.GridView gvQueryCodes;
        protected global::System.Web.UI.WebControls.Label lblSummaryCodeText;
        protected global::System.Web.UI.WebControls.TextBox txtSummary;
    }
}
