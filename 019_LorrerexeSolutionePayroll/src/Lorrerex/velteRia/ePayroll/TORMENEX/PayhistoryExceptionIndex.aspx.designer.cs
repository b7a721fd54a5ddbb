namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class PayhistoryExceptionIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
    }
}
