namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class EMS_ApprovalSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel updatePanel;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMaster;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlApprovalGroup;

        protected global::System.Web.UI.WebControls.CheckBox cbSelectAll;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
    }
}
