namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class NSPSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.WebControls.Panel Panel3;

        protected global::System.Web.UI.WebControls.CheckBox chkOvertime;

        protected global::System.Web.UI.WebControls.CheckBox chkShift;

        protected global::System.Web.UI.WebControls.CheckBox chkRestDay;

        protected global::System.Web.UI.WebControls.Label lblFormula;

        protected global::System.Web.UI.WebControls.DropDownList ddlFormula;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCodeSetupDetail;

        protected global::System.Web.UI.WebControls.GridView gvNsp;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Button btnClose;
    }
}
