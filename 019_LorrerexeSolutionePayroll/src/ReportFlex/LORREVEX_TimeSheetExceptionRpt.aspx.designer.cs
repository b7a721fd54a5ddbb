namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class LORREVEX_TimeSheetExceptionRpt
    {
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlDepartment;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCostCentre;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlDivision;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlSection;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCategory;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlOccupation;
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCompany;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblRptType;
        protected global::System.Web.UI.WebControls.DropDownList ddlRptType;
        protected global::System.Web.UI.WebControls.Label lblFromDate;
        protected global::System.Web.UI.WebControls.TextBox txtFromDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromDate;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtToDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlToDate;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.Label Label10;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label3;
    }
}
