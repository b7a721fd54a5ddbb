namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{

    public partial class RemoveEIRAS
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.CheckBoxList chkIras;

        protected global::System.Web.UI.WebControls.Button btnOk;
    }
}
