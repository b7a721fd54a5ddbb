namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR8A_ValueOfHotelAccomodation2014
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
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
        protected global::System.Web.UI.WebControls.Panel pnl1;
        protected global::System.Web.UI.WebControls.TextBox txtHotelAccommodation;
        protected global::System.Web.UI.WebControls.TextBox txtHotelAmount;
        protected global::System.Web.UI.WebControls.TextBox txtCOST_OF_HOME;
        protected global::System.Web.UI.WebControls.DropDownList ddlQHQStatus;
        protected global::System.Web.UI.WebControls.TextBox txtInterestPayment;
        protected global::System.Web.UI.WebControls.TextBox txtLifeInsurance;
        protected global::System.Web.UI.WebControls.TextBox txtFreeorSubsidised;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCalendarDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIRASType;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
