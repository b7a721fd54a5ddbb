namespace Lorrerex.eSolution.ePayroll.UserProfileSetup
{
    public partial class N_MenuSetup
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCacel;
        protected global::System.Web.UI.WebControls.Button btnCopy;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroup;
        protected global::System.Web.UI.WebControls.CheckBox chkAdd;
        protected global::System.Web.UI.WebControls.CheckBox chkEdit;
        protected global::System.Web.UI.WebControls.CheckBox chkView;
        protected global::System.Web.UI.WebControls.CheckBox chkDelete;
        protected global::System.Web.UI.WebControls.Label lblApproval;
        protected global::System.Web.UI.WebControls.GridView gvMenu;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.DropDownList ddlCopy;
        protected global::System.Web.UI.WebControls.Button btnCopyData;
    }
}
