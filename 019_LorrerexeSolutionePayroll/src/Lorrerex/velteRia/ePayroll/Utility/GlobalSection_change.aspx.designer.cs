namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class GlobalSectionCodeChange
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsAlloDeduc;
        protected global::System.Web.UI.WebControls.DropDownList ddlProfileCode;
        protected global::System.Web.UI.WebControls.TextBox txtProfileName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Label lblSuccessMsg;
        protected global::System.Web.UI.WebControls.Label lblErrMsg;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label Label17;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected global::System.Web.UI.WebControls.Button btnPopupCategoryGroup;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox dtpEffectiveDate;
        protected global::System.Web.UI.WebControls.ImageButton imgEffectiveDate;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::AjaxControlToolkit.CalendarExtender ceEffectiveDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvEffectiveDate;
        protected global::System.Web.UI.WebControls.Label lblGlobalGroup;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoGlobalGroupBy;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkHDelete;
        protected global::System.Web.UI.WebControls.GridView gvDepartmentGroup;
        protected global::System.Web.UI.WebControls.HiddenField hfSectionCode;
        protected global::System.Web.UI.WebControls.HiddenField hfAreaCode;
        protected global::System.Web.UI.WebControls.Panel pnlCategoryGrouping;
        protected global::System.Web.UI.WebControls.Label Label12;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGlobalSectionCode;
        protected global::System.Web.UI.WebControls.GridView gvCategoryGroup;
        protected global::System.Web.UI.WebControls.Button btnSaveCategoryGroup;
        protected global::System.Web.UI.WebControls.Button btnCancelCategoryGroup;
        protected global::System.Web.UI.WebControls.Button btnPopupClose;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeCategoryGroup;
        protected global::System.Web.UI.WebControls.Button fakeCatGp;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
