namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class DepartmentSummary
    {
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Button btnExportPDF;
        protected global::System.Web.UI.WebControls.Button btnExportExcel;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlToDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrintMonth;
        protected global::System.Web.UI.WebControls.CheckBox isSumCpfeeAndCpfer;
        protected global::System.Web.UI.WebControls.DropDownList ddlSelectType;
        protected global::System.Web.UI.WebControls.CheckBox chkIsCPFWorkerOnly;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
    }
}
