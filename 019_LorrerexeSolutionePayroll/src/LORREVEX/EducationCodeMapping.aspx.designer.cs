namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class Education_CodeMapping
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.HiddenField hfIsDirtyCodeTable;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;

        protected global::System.Web.UI.WebControls.Button btnMapping;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.DropDownList ddlOccupation;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidBtnId;
    }
}
