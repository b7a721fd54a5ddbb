namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class TransferUserProfile
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.CheckBoxList chkTargetDatabase;

        protected global::System.Web.UI.WebControls.CheckBoxList chkUserName;

        protected global::System.Web.UI.WebControls.CheckBoxList CheckBoxList1;

        protected global::System.Web.UI.WebControls.Button btnTranfer;
    }
}
