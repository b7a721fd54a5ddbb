namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLIndex_Cheer
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.WebControls.ValidationSummary vsCaree;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lblPosting;
        protected global::System.Web.UI.WebControls.TextBox txtPostingDate;
        protected global::System.Web.UI.WebControls.TextBox txtCurrentDate;
        protected global::System.Web.UI.WebControls.Button btnPassExpDate;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::AjaxControlToolkit.CalendarExtender CEPassportExpDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.WebControls.CompareValidator CompareValidator1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblQuerySelect;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblCompanySelect;
        protected global::System.Web.UI.WebControls.Button btnStart;
        protected global::System.Web.UI.WebControls.Button btnStartPreview;
        protected global::System.Web.UI.WebControls.Button btnSAP;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
    }
}
