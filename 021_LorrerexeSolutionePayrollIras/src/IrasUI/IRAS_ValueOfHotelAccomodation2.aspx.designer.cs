namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_ValueOfHotelAccomodation2
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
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
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeFormIras;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton closeFormIr21;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel pnlMain;
        protected global::System.Web.UI.WebControls.TextBox txtHotelAccommodation;
        protected global::System.Web.UI.WebControls.TextBox txtHotelAmount;
        protected global::System.Web.UI.WebControls.TextBox txtCOST_OF_HOME;
        protected global::System.Web.UI.WebControls.TextBox txtCostOfHomePayroll;
        protected global::System.Web.UI.WebControls.TextBox txtInterestPayment;
        protected global::System.Web.UI.WebControls.TextBox txtInterestPaymentPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtFreeorSubsidised;
        protected global::System.Web.UI.WebControls.TextBox txtFreeSubsidisedPayroll;
        protected global::System.Web.UI.WebControls.TextBox txtHOME_PASSAGE_SELF;
        protected global::System.Web.UI.WebControls.TextBox txtHOME_PASSAGE_WIFE;
        protected global::System.Web.UI.WebControls.TextBox txtHOME_PASSAGE_CHILD;
        protected global::System.Web.UI.WebControls.DropDownList ddlQHQStatus;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCalendarDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIRASType;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
