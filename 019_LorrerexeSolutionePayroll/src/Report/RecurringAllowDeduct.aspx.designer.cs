namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class RecurringAllowDeduct
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.Label lblPaycodeFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPaycodeFrom;
        protected global::System.Web.UI.WebControls.Label lblPayCodeTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPaycodeTo;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lblGroupby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby1;
        protected global::System.Web.UI.WebControls.CheckBox chkexcludeRecord;
        protected global::System.Web.UI.WebControls.Label lblOrderby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected global::System.Web.UI.WebControls.CheckBox chkAll;
        protected global::System.Web.UI.WebControls.Label lblReportFormat;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportFormat;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblEmpSearch;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
