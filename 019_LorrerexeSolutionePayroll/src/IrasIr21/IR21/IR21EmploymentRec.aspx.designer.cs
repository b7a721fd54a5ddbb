namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21EmploymentRec
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
        protected global::System.Web.UI.WebControls.TextBox txtDateArrivalInSg;
        protected global::System.Web.UI.WebControls.Button btnDateArrivalInSing;
        protected global::AjaxControlToolkit.CalendarExtender ceStartDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtDateOfDepature;
        protected global::System.Web.UI.WebControls.Button btnDateofDepa;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtDateOfResignationTendered;
        protected global::System.Web.UI.WebControls.Button btnDateofResignTender;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoFullyBorn;
        protected global::System.Web.UI.WebControls.TextBox txtReasonCessDep;
        protected global::System.Web.UI.WebControls.TextBox txtReasonLess1month;
        protected global::System.Web.UI.WebControls.TextBox txtAmtLastSalaryPaid;
        protected global::System.Web.UI.WebControls.TextBox txtPeriodApplicable;
        protected global::System.Web.UI.WebControls.TextBox txtDateofPayment;
        protected global::System.Web.UI.WebControls.Button btnDateofPayment;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender3;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
        protected global::System.Web.UI.WebControls.TextBox txtAmtWithheldPendingClearance;
        protected global::System.Web.UI.WebControls.TextBox txtNewEmpName;
        protected global::System.Web.UI.WebControls.TextBox txtNewEmpTelNo;
        protected global::System.Web.UI.WebControls.TextBox txtBasisofArrAmtWithHeld;
        protected global::System.Web.UI.WebControls.TextBox txtReasonIfNoMoneyWithHeld;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidUserID;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidEmpNo;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
