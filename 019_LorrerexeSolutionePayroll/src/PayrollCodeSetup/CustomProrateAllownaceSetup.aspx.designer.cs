namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class CustomProrateAllownaceSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel updatePanel;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCacel;

        protected global::CustomDropDown.ePayrollDropDown ddlAllowCode;

        protected global::System.Web.UI.WebControls.GridView gvDataEntry;
    }
}
