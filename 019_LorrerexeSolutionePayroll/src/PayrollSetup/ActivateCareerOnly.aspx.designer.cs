namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    // The page's controls, as its code uses them (its markup did not come with it).
    public partial class ActivateCareerOnly
    {
        protected global::System.Web.UI.WebControls.HiddenField IsEnableControlAutoCreate;
        protected global::System.Web.UI.WebControls.DropDownList ddlAppraisalGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlClassification;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlCostCentre;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.DropDownList ddlDivision;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymentType;
        protected global::System.Web.UI.WebControls.DropDownList ddlJobGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlOccupation;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayGroupDropdown;
        protected global::System.Web.UI.WebControls.DropDownList ddlSRIR21Indicator;
        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlSection;
        protected global::System.Web.UI.WebControls.DropDownList ddlWorkGroup;
        protected global::System.Web.UI.WebControls.HiddenField hfBonusFactor;
        protected global::System.Web.UI.WebControls.HiddenField hfCPrdDate;
        protected global::System.Web.UI.WebControls.HiddenField hfComputedSalary;
        protected global::System.Web.UI.WebControls.HiddenField hfCostCenter;
        protected global::System.Web.UI.WebControls.HiddenField hfEducation;
        protected global::System.Web.UI.WebControls.HiddenField hfEmployerCpfRef;
        protected global::System.Web.UI.WebControls.HiddenField hfHiredAge;
        protected global::System.Web.UI.WebControls.HiddenField hfLeaveScheme;
        protected global::System.Web.UI.WebControls.HiddenField hfMaxDate;
        protected global::System.Web.UI.WebControls.HiddenField hfMinDate;
        protected global::System.Web.UI.WebControls.HiddenField hfNextAwsDate;
        protected global::System.Web.UI.WebControls.HiddenField hfOccupation;
        protected global::System.Web.UI.WebControls.HiddenField hfProbationPeriod;
        protected global::System.Web.UI.WebControls.HiddenField hfRetiredAge;
        protected global::System.Web.UI.WebControls.HiddenField hfSalarType;
        protected global::System.Web.UI.WebControls.HiddenField hfSalaryRange;
        protected global::System.Web.UI.WebControls.HiddenField hfScheme;
        protected global::System.Web.UI.WebControls.HiddenField hfTerDate;
        protected global::System.Web.UI.WebControls.HiddenField hfWorkGroup;
        protected global::System.Web.UI.WebControls.HiddenField inputIr21Indi;
        protected global::System.Web.UI.WebControls.Label lblMaxSalary;
        protected global::System.Web.UI.WebControls.Label lblMinSalary;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblSalaryRangeMessage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanExclude;
        protected global::System.Web.UI.WebControls.TextBox txtCode;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmationDue;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmationOn;
        protected global::System.Web.UI.WebControls.TextBox txtEffectiveDate;
        protected global::System.Web.UI.WebControls.TextBox txtEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
        protected global::System.Web.UI.WebControls.TextBox txtEmploymentEffectiveDate;
        protected global::System.Web.UI.WebControls.TextBox txtEmploymentReason;
        protected global::System.Web.UI.WebControls.TextBox txtLeaveSCheme;
        protected global::System.Web.UI.WebControls.TextBox txtOldHiredDate;
        protected global::System.Web.UI.WebControls.TextBox txtProbationPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtReason;
        protected global::System.Web.UI.WebControls.TextBox txtRemark;
        protected global::System.Web.UI.WebControls.TextBox txtResignationReason;
        protected global::System.Web.UI.WebControls.TextBox txtSalary;
        protected global::System.Web.UI.WebControls.TextBox txtTerminationDate;
        protected global::System.Web.UI.WebControls.Button btnFinish;
        protected global::System.Web.UI.WebControls.Button btnReloadPage;
    }
}
