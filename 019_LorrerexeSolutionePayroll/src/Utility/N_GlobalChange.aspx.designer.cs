namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class N_GlobalChange
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCallerID;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenCodeType;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenValue;
        protected global::System.Web.UI.WebControls.HiddenField hfTableName;
        protected global::System.Web.UI.WebControls.HiddenField hfColumn;
        protected global::System.Web.UI.WebControls.Button btnLoadDropDownByClient;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlTableName;
        protected global::System.Web.UI.WebControls.DropDownList ddlOperation;
        protected global::System.Web.UI.WebControls.TextBox txtValueCalender;
        protected global::System.Web.UI.WebControls.TextBox txtValue;
        protected global::CustomDropDown.ePayrollDropDown ddlValue;
        protected global::CustomDropDown.ePayrollDropDown ddlQuerySelection;
        protected global::System.Web.UI.WebControls.TextBox txtField;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.Label lblCode1;
        protected global::System.Web.UI.WebControls.Label lblCodeDesc;
        protected global::System.Web.UI.WebControls.Label lblCPF;
        protected global::System.Web.UI.WebControls.Label lblTAX;
        protected global::System.Web.UI.WebControls.Label lblGLDI;
        protected global::System.Web.UI.WebControls.Label lblPGD;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.GridView gvGlobalTable;
        protected global::System.Web.UI.WebControls.Panel pnlAllowance;
        protected global::System.Web.UI.WebControls.TextBox txtOldAllowed;
        protected global::System.Web.UI.WebControls.TextBox txtOldDesc;
        protected global::System.Web.UI.WebControls.TextBox txtNewAllowed;
        protected global::System.Web.UI.WebControls.TextBox txtNewDesc;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlToPeriod;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
