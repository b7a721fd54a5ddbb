namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_IRASAdditionalRec
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.HiddenField IsPressF10;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfID;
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
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel pnlMain;
        protected global::System.Web.UI.WebControls.TextBox txtDIRECTOR_FEE;
        protected global::System.Web.UI.WebControls.TextBox txtBonusDeclaredDate;
        protected global::System.Web.UI.WebControls.TextBox txtRetirement;
        protected global::System.Web.UI.WebControls.TextBox txtAmountAccuredFrom;
        protected global::System.Web.UI.WebControls.TextBox txtContribution;
        protected global::System.Web.UI.WebControls.TextBox txtPension;
        protected global::System.Web.UI.WebControls.DropDownList ddlIsMandatory;
        protected global::System.Web.UI.WebControls.DropDownList ddlIsCharged;
        protected global::System.Web.UI.WebControls.CheckBox chkAppicable;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.DropDownList ddlApproval;
        protected global::System.Web.UI.WebControls.TextBox txtSPR;
        protected global::System.Web.UI.WebControls.CheckBox chkVoluntaryContribution;
        protected global::System.Web.UI.WebControls.Label lblAdjEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtIRASAdjEmpContri;
        protected global::System.Web.UI.WebControls.CheckBox chkEmployerVariance;
        protected global::System.Web.UI.WebControls.Label lblVarianeAmt;
        protected global::System.Web.UI.WebControls.TextBox txtIRASAdjEmperContri;
        protected global::System.Web.UI.WebControls.DropDownList ddlVoluntaryCPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlApprovalObtainedFromIRAS;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployeeIncomeTaxBorne;
        protected global::System.Web.UI.WebControls.Label lblTaxPartially;
        protected global::System.Web.UI.WebControls.TextBox txtAmtBorne;
        protected global::System.Web.UI.WebControls.DropDownList ddlGainsFromExercise;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
