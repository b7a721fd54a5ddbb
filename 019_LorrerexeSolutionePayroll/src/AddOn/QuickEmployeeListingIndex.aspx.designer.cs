namespace Lorrerex.eSolution.ePayroll.AddOn
{
    public partial class QuickEmployeeListingIndex
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Panel Panel3;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;

        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.Label lblMethod;

        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;

        protected global::System.Web.UI.WebControls.Button btnExportPDF;

        protected global::System.Web.UI.WebControls.Button btnExportExcel;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
