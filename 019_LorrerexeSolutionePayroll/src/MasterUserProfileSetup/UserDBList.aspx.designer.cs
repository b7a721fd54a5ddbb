namespace Lorrerex.eSolution.ePayroll.MasterUserProfileSetup
{
    public partial class UserDBList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.TextBox txtUserId;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearch;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnHidSearch;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserDbList;
        protected global::System.Web.UI.WebControls.GridView gvUserDbList;
        protected global::System.Web.UI.WebControls.HiddenField hfValue;
    }
}
