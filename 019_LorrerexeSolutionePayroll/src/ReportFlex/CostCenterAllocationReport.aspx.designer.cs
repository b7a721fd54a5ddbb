namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class CostCenterAllocationReport
    {
        protected global::FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnShowDialog;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartmentFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartmentTo;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentreFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentreTo;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby1;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupby2;
        protected global::System.Web.UI.WebControls.DropDownList ddlOrderBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportType;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportFormat;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeZero;
        protected global::System.Web.UI.WebControls.CheckBox chkExcludeAD;
        protected global::System.Web.UI.WebControls.CheckBox chkCalculatedGrossWage;
        protected global::System.Web.UI.WebControls.CheckBox chkCompanyNewPage;
        protected global::System.Web.UI.WebControls.CheckBox chkboxGroup;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludeNonPayroll;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
    }
}
