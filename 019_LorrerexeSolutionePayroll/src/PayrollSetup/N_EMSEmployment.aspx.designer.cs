namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class N_EMSEmployment
    {
        protected global::System.Web.UI.WebControls.Button btnReloadPage;
        protected global::System.Web.UI.WebControls.Button hfDOB;
        protected global::System.Web.UI.WebControls.Button btnCalculateProbation;
        protected global::System.Web.UI.WebControls.Button btnCalRetirementDate;
        protected global::System.Web.UI.WebControls.Button btnCalConfirmationDate;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.WebControls.Button btnLoadDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfProbationPeriod;
        protected global::System.Web.UI.WebControls.HiddenField hfIsDirtyCodeSetup;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeAdd;
        protected global::System.Web.UI.WebControls.HiddenField hfNewSelectedValue;
        protected global::System.Web.UI.WebControls.HiddenField hfCodeType;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpName;
        protected global::System.Web.UI.WebControls.HiddenField hfFestivalAdvance;
        protected global::System.Web.UI.WebControls.HiddenField hfPayType;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpID;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label lblHiredDate;
        protected global::System.Web.UI.WebControls.TextBox txtHiredDate;
        protected global::System.Web.UI.WebControls.Label lblProbationPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtProbationPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlProbationBy;
        protected global::System.Web.UI.WebControls.Label lblNoticePeriod;
        protected global::System.Web.UI.WebControls.TextBox txtNoticePeriod;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.DropDownList ddlNoticePeriod;
        protected global::System.Web.UI.WebControls.Label lblConfirmationDue;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmationDue;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revConfirmationDue;
        protected global::System.Web.UI.WebControls.Label lblRetiredAGe;
        protected global::System.Web.UI.WebControls.TextBox txtRetiredAge;
        protected global::System.Web.UI.WebControls.Label lblRetirementDate;
        protected global::System.Web.UI.WebControls.TextBox txtRetirementDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label lblConfirmationOn;
        protected global::System.Web.UI.WebControls.TextBox txtConfirmationOn;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revConfirmationOn;
        protected global::System.Web.UI.WebControls.Label lblEmployemntTitle;
        protected global::System.Web.UI.WebControls.Label lblMessage;
        protected global::System.Web.UI.WebControls.Label lblErrorMsg;
        protected global::System.Web.UI.WebControls.Label lblEmpStatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymentStatus;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpStatus;
        protected global::System.Web.UI.WebControls.Button btnBrowseEmpStatus;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.Label lblEffectiveDate;
        protected global::System.Web.UI.WebControls.TextBox dtpEffectiveDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
        protected global::System.Web.UI.WebControls.HiddenField hfEffectiveDate;
        protected global::System.Web.UI.WebControls.Label lblSubstatntiveDesignation;
        protected global::System.Web.UI.WebControls.DropDownList ddlSubStantiveDesignation;
        protected global::System.Web.UI.WebControls.Label lblDemeritPointIndicator;
        protected global::System.Web.UI.WebControls.DropDownList ddlDemeritPointIndicator;
        protected global::System.Web.UI.WebControls.Label lblDateReappointed;
        protected global::System.Web.UI.WebControls.TextBox dtpDateReappointed;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regValidatorDateReapp;
        protected global::System.Web.UI.WebControls.Label lblServiceGrade;
        protected global::System.Web.UI.WebControls.DropDownList ddlServiceGrade;
        protected global::System.Web.UI.WebControls.Label lblDateReemployed;
        protected global::System.Web.UI.WebControls.TextBox dtpDateReemployed;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regValidatorDateReemp;
        protected global::System.Web.UI.WebControls.Label lblNsServiceSatus;
        protected global::System.Web.UI.WebControls.DropDownList ddlNSServiceStatus;
        protected global::System.Web.UI.WebControls.Label lblRestraintClause;
        protected global::System.Web.UI.WebControls.DropDownList ddlRestraintClause;
        protected global::System.Web.UI.WebControls.Label lblTenureofService;
        protected global::System.Web.UI.WebControls.DropDownList ddlTenureOfService;
        protected global::System.Web.UI.WebControls.Label lblUnit;
        protected global::System.Web.UI.WebControls.DropDownList ddlUnit;
        protected global::System.Web.UI.WebControls.Label lblTenureExpireDate;
        protected global::System.Web.UI.WebControls.TextBox dtpTenureExpiryDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regValidtorTenuExp;
        protected global::System.Web.UI.WebControls.Label lblCurrencyCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCurrency;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton CodeSetupCUR;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlWorkingExperience;
        protected global::System.Web.UI.WebControls.GridView gvEmployment;
        protected global::System.Web.UI.WebControls.HiddenField hfCurrentID;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;

        public new N_EMS Master
        {
            get
            {
                return ((N_EMS)(base.Master));
            }
        }
    }
}
