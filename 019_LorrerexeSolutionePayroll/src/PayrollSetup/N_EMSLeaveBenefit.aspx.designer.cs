namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class N_EMSLeaveBenefit
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlActionCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlBenefitScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlHoliday;
        protected global::System.Web.UI.WebControls.DropDownList ddlLeaveScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlPRGen;
        protected global::System.Web.UI.WebControls.DropDownList ddlPreBenefitScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlPreLeaveScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlShitWorker;
        protected global::System.Web.UI.WebControls.TextBox dtpAnnualLeaveEffective;
        protected global::System.Web.UI.WebControls.TextBox dtpBenefitSchecmeEffective;
        protected global::System.Web.UI.WebControls.GridView gvBenefit;
        protected global::System.Web.UI.WebControls.GridView gvLeave;
        protected global::System.Web.UI.WebControls.HiddenField hfAddNew;
        protected global::System.Web.UI.WebControls.HiddenField hfBenefit;
        protected global::System.Web.UI.WebControls.HiddenField hfBenefitScheme;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeAdd;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeType;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpID;
        protected global::System.Web.UI.WebControls.HiddenField hfLeave;
        protected global::System.Web.UI.WebControls.HiddenField hfLeaveScheme;
        protected global::System.Web.UI.WebControls.HiddenField hfNewSelectedValue;
        protected global::System.Web.UI.WebControls.HiddenField hfgvLeaveRowCount;
        protected global::System.Web.UI.WebControls.Label lblPRGen;
        protected global::System.Web.UI.WebControls.Panel pnlBenefitScheme;
        protected global::System.Web.UI.WebControls.Panel pnlLeaveScheme;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoListLeaveBenefit;
    }
}
