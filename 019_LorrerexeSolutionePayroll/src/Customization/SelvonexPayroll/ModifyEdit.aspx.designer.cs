namespace Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll
{
    public partial class ModifyEdit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptmanager;

        protected global::System.Web.UI.UpdatePanel updateModify;

        protected global::System.Web.UI.WebControls.HiddenField hfEmpNo;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl h1;

        protected global::System.Web.UI.WebControls.TextBox txtId;

        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;

        protected global::System.Web.UI.WebControls.TextBox txtEmpName;

        protected global::System.Web.UI.WebControls.TextBox txtPeriod;

        protected global::CustomDropDown.ePayrollDropDown ddlPayCode;

        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;

        protected global::CustomDropDown.ePayrollDropDown ddlCostCentre;

        protected global::CustomDropDown.ePayrollDropDown ddlCurr;

        protected global::System.Web.UI.WebControls.TextBox txtStartDate;

        protected global::System.Web.UI.WebControls.TextBox txtEndDate;

        protected global::System.Web.UI.WebControls.TextBox txtQty;

        protected global::System.Web.UI.WebControls.TextBox txtRate;

        protected global::System.Web.UI.WebControls.TextBox txtAmt;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
