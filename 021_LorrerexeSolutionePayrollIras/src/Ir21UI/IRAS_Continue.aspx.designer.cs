namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IRAS_Continue
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfID;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblRecordType;
        protected global::System.Web.UI.WebControls.Label lblSelectedCompany;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeFormIras;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeFormIr21;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel pnlMain;
        protected global::System.Web.UI.WebControls.TextBox txtEducationExpenses;
        protected global::System.Web.UI.WebControls.TextBox txtEducationPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtEntranceTransfer;
        protected global::System.Web.UI.WebControls.TextBox txtEntraceTransferPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtGainsFromAssets;
        protected global::System.Web.UI.WebControls.TextBox txtGainsFromAssestPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtFullCostofMotor;
        protected global::System.Web.UI.WebControls.TextBox txtFullCostMotorPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtCarBenefit;
        protected global::System.Web.UI.WebControls.TextBox txtCarBenefitPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtOtherBehefit;
        protected global::System.Web.UI.WebControls.TextBox txtOtherBenefitPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtLifeInsurance;
        protected global::System.Web.UI.WebControls.TextBox txtLifeInsurancePayroll;
        protected global::System.Web.UI.WebControls.TextBox txtNonMoneratryAwds;
        protected global::System.Web.UI.WebControls.TextBox txtNonMonerataryPayroll;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
