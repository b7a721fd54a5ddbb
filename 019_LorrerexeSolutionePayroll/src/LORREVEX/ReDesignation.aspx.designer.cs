namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class ReDesignation
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfPage;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldCareer;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldOccu;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldEmpt;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldScheme;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfScheme;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfLastIncrementDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEffectiveDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldSalary;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDepTier;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEducation;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfBonusDue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfLastBonusDue;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::CustomDropDown.ePayrollDropDown ddlEmploymentType;
        protected global::System.Web.UI.WebControls.Label lblHireDate;
        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;
        protected global::System.Web.UI.WebControls.Label lblOldTier;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblWorkGroup;
        protected global::System.Web.UI.WebControls.Label lblOccuaption;
        protected global::System.Web.UI.WebControls.Label lblJobGrade;
        protected global::System.Web.UI.WebControls.Label lblOldAppraisalGrade;
        protected global::System.Web.UI.WebControls.Panel pnlTranfer;
        protected global::CustomDropDown.ePayrollDropDown ddlProgressionCode;
        protected global::System.Web.UI.WebControls.TextBox txtWageMinSalary;
        protected global::System.Web.UI.WebControls.TextBox txtWageMaxSalary;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPromotion;
        protected global::System.Web.UI.WebControls.Label lblPromotion;
        protected global::System.Web.UI.WebControls.DropDownList ddlPromotionType;
        protected global::System.Web.UI.WebControls.Label lblNewEmployementType;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewEmploymentType;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPromotion2;
        protected global::CustomDropDown.ePayrollDropDown ddlNewOccupation;
        protected global::System.Web.UI.WebControls.DropDownList ddlNewJobGrade;
        protected global::System.Web.UI.WebControls.TextBox txtNewWage;
        protected global::System.Web.UI.WebControls.TextBox txtComputedWage;
        protected global::CustomDropDown.ePayrollDropDown ddlNewCostCenter;
        protected global::System.Web.UI.WebControls.TextBox txtNewProgressionDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl spanPbBonus;
        protected global::System.Web.UI.WebControls.TextBox txtPbBonus;
        protected global::CustomDropDown.ePayrollDropDown ddlNewDivision;
        protected global::CustomDropDown.ePayrollDropDown ddlNewSection;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblHeader;
        protected global::System.Web.UI.WebControls.GridView gvCurrentInfo;
    }
}
