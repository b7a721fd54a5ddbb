namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ParameterSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl codeSetup;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField IsPressF10;
        protected global::System.Web.UI.WebControls.HiddenField IsLinkedEmpNo;
        protected global::System.Web.UI.WebControls.HiddenField hfYear;
        protected global::System.Web.UI.WebControls.HiddenField hf9998;
        protected global::System.Web.UI.WebControls.ValidationSummary vsCaree;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblMessageCodeSetup;
        protected global::System.Web.UI.WebControls.DropDownList ddlTypeOfOrganisation;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayerIDType;
        protected global::System.Web.UI.WebControls.DropDownList ddlGrossCommissionPaymentBy;
        protected global::System.Web.UI.WebControls.TextBox txtBonusDeclarationDate;
        protected global::System.Web.UI.WebControls.TextBox txtDirectorApprovalDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlDirectoryAppPeriod;
        protected global::System.Web.UI.WebControls.Label lblBonusForPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusForPeriodFrom;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusForPeriodTo;
        protected global::System.Web.UI.WebControls.Label lbl3OldYear;
        protected global::System.Web.UI.WebControls.Label lbl3CurrentYear;
        protected global::System.Web.UI.WebControls.CheckBox chkBonusYN;
        protected global::System.Web.UI.WebControls.Label lbl3ContOldYear;
        protected global::System.Web.UI.WebControls.Label lbl3ContCurrentYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusUpTo;
        protected global::System.Web.UI.WebControls.Label lblBonusCpfContribute;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludeBonusCPFContribute;
        protected global::System.Web.UI.WebControls.Label lbl4CurrentYear;
        protected global::System.Web.UI.WebControls.Label lbl4NextYear;
        protected global::System.Web.UI.WebControls.CheckBox chkBonusIn2010;
        protected global::System.Web.UI.WebControls.Label lblIncludeCpfNextYear;
        protected global::System.Web.UI.WebControls.CheckBox chkInlucdeCPFNextYear;
        protected global::System.Web.UI.WebControls.Label lblIncludeCpfCurrentYear;
        protected global::System.Web.UI.WebControls.CheckBox chkInlucdeCPFCurrentYear;
        protected global::System.Web.UI.WebControls.Label lblIsDataBaseCurrentYear;
        protected global::System.Web.UI.WebControls.CheckBox chkConvertedIn2010;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlNSPCode1;
        protected global::System.Web.UI.WebControls.DropDownList ddlNSPCode2;
        protected global::System.Web.UI.WebControls.TextBox txtERISDate;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.CheckBox chkAutoComputeRv;
        protected global::System.Web.UI.WebControls.CheckBox chkOverwriteHomeLeavePassage;
        protected global::System.Web.UI.WebControls.CheckBox chkCopyAddress;
        protected global::System.Web.UI.WebControls.CheckBox chkLengthOfService;
        protected global::System.Web.UI.WebControls.CheckBox chkIncomeTaxBorneByEmployer;
        protected global::System.Web.UI.WebControls.TextBox txtAutorisedPerson;
        protected global::System.Web.UI.WebControls.TextBox txtDesignation;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator regexEmailValid;
        protected global::System.Web.UI.WebControls.TextBox txtTelephoneNumber;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
