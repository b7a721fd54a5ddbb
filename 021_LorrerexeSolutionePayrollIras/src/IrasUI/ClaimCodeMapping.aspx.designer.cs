namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ClaimCodeMapping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGrid;

        protected global::System.Web.UI.WebControls.GridView gvClaimCodeMapping;
    }
}
