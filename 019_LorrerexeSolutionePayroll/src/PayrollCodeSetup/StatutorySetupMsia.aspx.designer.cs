namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class StatutorySetupMsia
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl btnControl;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button createHistoryBtn;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlEPFClass;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.DropDownList ddlAge;
        protected global::System.Web.UI.WebControls.TextBox txtAgeFrom;
        protected global::System.Web.UI.WebControls.TextBox txtAgeTo;
        protected global::System.Web.UI.WebControls.TextBox txtEPFWage1;
        protected global::System.Web.UI.WebControls.TextBox txtEPFWage2;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeContri1;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeContri2;
        protected global::System.Web.UI.WebControls.TextBox txtEmployerContri1;
        protected global::System.Web.UI.WebControls.TextBox txtEmployerContri2;
        protected global::System.Web.UI.WebControls.CheckBox chkDeductCode;
        protected global::System.Web.UI.WebControls.CheckBox chkPCBFormula;
        protected global::System.Web.UI.WebControls.TextBox HRDPercent;
        protected global::System.Web.UI.WebControls.TextBox MaxSalary;
        protected global::System.Web.UI.WebControls.TextBox MinContri;
        protected global::System.Web.UI.WebControls.GridView gvSocso;
        protected global::System.Web.UI.WebControls.GridView gvEis;
        protected global::System.Web.UI.WebControls.GridView gvPcb;
        protected global::System.Web.UI.WebControls.HiddenField hidselect;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword inputpassword;
    }
}
