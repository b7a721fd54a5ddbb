namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class PayrollSummaryReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Panel pnlForm;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidselect;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor f;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor u;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor ub;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCompany;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlDepartment;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlEmployee;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.Label lblGroupBy1;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby1;
        protected global::System.Web.UI.WebControls.CheckBox chkGB1PageBrake;
        protected global::System.Web.UI.WebControls.CheckBox chkGB1SubTotal;
        protected global::System.Web.UI.WebControls.Label lblGroupBy2;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby2;
        protected global::System.Web.UI.WebControls.CheckBox chkGB2PageBrake;
        protected global::System.Web.UI.WebControls.CheckBox chkGB2SubTotal;
        protected global::System.Web.UI.WebControls.Label lblGroupBy3;
        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeZero;
        protected global::System.Web.UI.WebControls.Label lblReportType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnGenerateCode;
        protected global::System.Web.UI.WebControls.Button btnSaveGeneral;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.TextBox txtQuery;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.DropDownList ddlTitle2;
        protected global::System.Web.UI.WebControls.GridView GVDetails;
        protected global::System.Web.UI.WebControls.Button btnNewQuery;
        protected global::System.Web.UI.WebControls.Button btnSaveQuery;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvTitle;
        protected global::System.Web.UI.WebControls.GridView GVTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputText hidIsClientChanged;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfAddNew;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.HiddenField hdnField1;
    }
}
