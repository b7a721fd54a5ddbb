namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_SalaryAdjustment
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField hfMinDate;
        protected global::System.Web.UI.WebControls.HiddenField hfMaxDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldCareer;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldOccu;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfScheme;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfLastIncrementDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEffectiveDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfOldSalary;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDepTier;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEducation;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCategory;
        protected global::System.Web.UI.WebControls.Button btnLoadByEmployee;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.RadioButtonList rdolistSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeIDSearch;
        protected global::System.Web.UI.WebControls.Button btnEmpPopupSearch;
        protected global::CustomDropDown.ePayrollDropDown ddlEmploymentType;
        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblHireDate;
        protected global::System.Web.UI.WebControls.Label lblOldAppraisalGrade;
        protected global::System.Web.UI.WebControls.Label lblOldProgressionCode;
        protected global::System.Web.UI.WebControls.Label lblOldTier;
        protected global::System.Web.UI.WebControls.Label lblOldProgressionDate;
        protected global::System.Web.UI.WebControls.Label lblOldEducation;
        protected global::System.Web.UI.WebControls.Label lblOldOccuaption;
        protected global::System.Web.UI.WebControls.Label lblOldJobGrade;
        protected global::System.Web.UI.WebControls.Panel pnlTranfer;
        protected global::System.Web.UI.WebControls.Label lblProgressionCode;
        protected global::System.Web.UI.WebControls.TextBox txtWageMinSalary;
        protected global::System.Web.UI.WebControls.TextBox txtWageMaxSalary;
        protected global::System.Web.UI.WebControls.TextBox txtNewProgressionDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText inputNewCostCenter;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenOldCostCenter;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hiddenCostCenter;
        protected global::System.Web.UI.WebControls.TextBox txtNewWage;
        protected global::System.Web.UI.HtmlControls.HtmlInputText inputNewSection;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblHeader;
        protected global::System.Web.UI.WebControls.HiddenField hfDivision;
        protected global::System.Web.UI.WebControls.GridView gvCurrentInfo;
    }
}
