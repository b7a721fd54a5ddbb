namespace Lorrerex.eSolution.ePayroll.Payroll
{


    public partial class auditreport_up
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager scm1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Label lblTlePersonalDetail;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblContent;
        protected global::System.Web.UI.WebControls.Label lblFromUserID;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromUserID;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeView;
        protected global::System.Web.UI.WebControls.Label lblToUserID;
        protected global::System.Web.UI.WebControls.DropDownList ddlToUserID;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revStartDate1;
        protected global::System.Web.UI.WebControls.Label lblEndDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revEndDate1;
        protected global::System.Web.UI.WebControls.Label lblFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployees;
        protected global::System.Web.UI.WebControls.Label lblToEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExcelExport;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.HiddenField hfBox;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;
        protected global::System.Web.UI.WebControls.HiddenField hfCycle;
        protected global::System.Web.UI.WebControls.HiddenField hfTrial;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
    }
}
