namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class JobGradeMapping
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymt;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;
    }
}
