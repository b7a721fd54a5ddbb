namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21EmploymentRec2014
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel updatepanel;

        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;

        protected global::System.Web.UI.WebControls.Button btnHidden;

        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;

        protected global::System.Web.UI.WebControls.Button btnFirst;

        protected global::System.Web.UI.WebControls.Button btnPrevious;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.Button btnLast;

        protected global::System.Web.UI.WebControls.Button btnNew;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Panel Panel3;

        protected global::System.Web.UI.WebControls.TextBox txtDateArrivalInSg;

        protected global::System.Web.UI.WebControls.TextBox txtDateOfDepature;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoFullyBorn;

        protected global::System.Web.UI.WebControls.TextBox txtPartialReason;

        protected global::System.Web.UI.WebControls.TextBox txtReasonCessDep;

        protected global::System.Web.UI.WebControls.DropDownList ddlReasonOfNotice;

        protected global::System.Web.UI.WebControls.TextBox txtReasonLess1month;

        protected global::System.Web.UI.WebControls.TextBox txtAmtLastSalaryPaid;

        protected global::System.Web.UI.WebControls.TextBox txtPeriodApplicable;

        protected global::System.Web.UI.WebControls.TextBox txtDateofPayment;

        protected global::System.Web.UI.WebControls.TextBox txtAmtWithheldPendingClearance;

        protected global::System.Web.UI.WebControls.TextBox txtNewEmpName;

        protected global::System.Web.UI.WebControls.TextBox txtNewEmpTelNo;

        protected global::System.Web.UI.WebControls.TextBox txtBasisofArrAmtWithHeld;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoMoneyWithheld;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoSpouseIncome;

        protected global::System.Web.UI.WebControls.DropDownList ddlReasonMoneyNoWithheld;

        protected global::System.Web.UI.WebControls.TextBox txtReasonIfNoMoneyWithHeld;

        protected global::System.Web.UI.WebControls.RadioButtonList rdoReasonForPayment;

        protected global::System.Web.UI.WebControls.TextBox txtReasonForPayment;

        protected global::System.Web.UI.WebControls.DropDownList ddlBasicOfArrvingAtPayment;

        protected global::System.Web.UI.WebControls.TextBox txtBasicOfArrvingAtPayment;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEmpNo;
    }
}
