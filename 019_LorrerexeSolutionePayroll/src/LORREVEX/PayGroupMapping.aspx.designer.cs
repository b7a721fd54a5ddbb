namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class PayGroupMapping
    {
        protected global::System.Web.UI.UpdatePanel updateLeave;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymt;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;
    }
}
