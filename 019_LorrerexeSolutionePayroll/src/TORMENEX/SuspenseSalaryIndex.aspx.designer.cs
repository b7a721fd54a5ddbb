namespace Lorrerex.eSolution.ePayroll.TORMENEX
{
    public partial class SuspenseSalaryIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Label lalEmpNoFrom;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNoFrom;
        protected global::System.Web.UI.WebControls.Button btnEmpNoFrom;
        protected global::System.Web.UI.WebControls.Label lalEmpNoTo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNoTo;
        protected global::System.Web.UI.WebControls.Button btnEmpNoTo;
        protected global::System.Web.UI.WebControls.Label lblNewPage;
        protected global::System.Web.UI.WebControls.CheckBox chbPage;
        protected global::System.Web.UI.WebControls.Button btnPreview;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtenderEmployee;
        protected global::System.Web.UI.WebControls.Panel PanelEmployee;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.GridView GridEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployee;
        protected global::System.Web.UI.WebControls.Button btnEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnEmpCancel;
    }
}
