namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class CodeMapping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeMapping;

        protected global::System.Web.UI.WebControls.GridView gvCodeMapping;

        protected global::System.Web.UI.WebControls.HiddenField hfValue;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
