namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class IBGRouting_Setup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Label lblEmployerBank;

        protected global::CustomDropDown.ePayrollDropDown ddlBank;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;

        protected global::System.Web.UI.HtmlControls.HtmlTable divGridHeader;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGridView;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
    }
}
