namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class TransferEmployeeRecord
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.Button btnRefreshData;
        protected global::System.Web.UI.WebControls.Button btnTransferEmp;
        protected global::System.Web.UI.WebControls.DropDownList ddlTargetDatabase;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.CheckBox chkCareer;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.TextBox dtpEffectiveDate;
        protected global::System.Web.UI.WebControls.CheckBox chkIsPayrollTrax;
        protected global::System.Web.UI.WebControls.CheckBox chkLoan;
        protected global::System.Web.UI.WebControls.CheckBox chkFamilyRecord;
        protected global::System.Web.UI.WebControls.CheckBox chkFixedAllown;
        protected global::System.Web.UI.WebControls.CheckBox chkLeave;
        protected global::System.Web.UI.WebControls.CheckBox chkTpayslip;
        protected global::System.Web.UI.WebControls.CheckBox chkCostCentre;
        protected global::System.Web.UI.WebControls.CheckBox chkClaim;
        protected global::System.Web.UI.WebControls.CheckBox chkTimeSheet;
        protected global::System.Web.UI.WebControls.CheckBox chkEA;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtTargetEmpNo;
        protected global::System.Web.UI.WebControls.CheckBox chkMastTranfer;
        protected global::System.Web.UI.WebControls.FileUpload fuLoadData;
        protected global::System.Web.UI.WebControls.Button btnLoadData;
        protected global::System.Web.UI.WebControls.Label lblColumnA;
        protected global::System.Web.UI.WebControls.Label lblColumB;
        protected global::System.Web.UI.WebControls.GridView gvMassEmpNo;
        protected global::EO.Web.ProgressBar pbProgress;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
