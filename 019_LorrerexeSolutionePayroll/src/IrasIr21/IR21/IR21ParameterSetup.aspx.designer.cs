namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21ParameterSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;

        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;

        protected global::System.Web.UI.WebControls.Label lblErrMsg;

        protected global::System.Web.UI.WebControls.TextBox txtFullName;

        protected global::System.Web.UI.WebControls.TextBox txtContactPerson;

        protected global::System.Web.UI.WebControls.TextBox txtDesignation;

        protected global::System.Web.UI.WebControls.TextBox txtTelePhone;

        protected global::System.Web.UI.WebControls.TextBox txtMobliePhone;

        protected global::System.Web.UI.WebControls.TextBox txtFax;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;

        protected global::System.Web.UI.WebControls.TextBox txtERISStartUpDate;

        protected global::System.Web.UI.WebControls.CheckBox chkConvertFromPaySw;

        protected global::System.Web.UI.WebControls.DropDownList ddlConvertuptoPeriod;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLoginUserID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLoginYear;
    }
}
