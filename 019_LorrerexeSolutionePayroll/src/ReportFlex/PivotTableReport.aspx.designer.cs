namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PivotTableReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.UpdatePanel Pivote;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Panel multi;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrency;
        protected global::System.Web.UI.WebControls.Panel Panel2;
        protected global::System.Web.UI.WebControls.Label lblPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lblPeriodTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriodTo;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Standard_UI;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.Panel Panel3;
        protected global::System.Web.UI.WebControls.Label lblType;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.Label lblFormat;
        protected global::System.Web.UI.WebControls.DropDownList ddlFormat;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trCurrencyType;
        protected global::System.Web.UI.WebControls.Label lblCurrency;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrencyType;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divsplit;
        protected global::System.Web.UI.WebControls.CheckBox chkSplitCC;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divNRIC;
        protected global::System.Web.UI.WebControls.CheckBox chkNRIC;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TORMENEX_UI;
        protected global::System.Web.UI.WebControls.Panel Panel4;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth_Copy;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1_Copy;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2_Copy;
        protected global::System.Web.UI.WebControls.Button btnExportToPDF;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel_New;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel_NewAsync;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel2;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::EO.Web.ProgressBar ProgressBar1;
        protected global::System.Web.UI.WebControls.Button btnHiddenLoadReport;
        protected global::System.Web.UI.WebControls.TextBox textEOTaskType;
    }
}
