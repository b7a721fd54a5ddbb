namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_ValueOfHotelAccomodation
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeName;
        protected global::System.Web.UI.WebControls.Panel pnl1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;
        protected global::System.Web.UI.WebControls.TextBox txtPERSONSELF;
        protected global::System.Web.UI.WebControls.Label lblRatePerPerson;
        protected global::System.Web.UI.WebControls.TextBox txtratesetfl;
        protected global::System.Web.UI.WebControls.TextBox txtDAYSELF;
        protected global::System.Web.UI.WebControls.Label dYearPerDay;
        protected global::System.Web.UI.WebControls.TextBox txtVALUESELF;
        protected global::System.Web.UI.WebControls.TextBox txtPERSON8TO20YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtRate8to20yearsold;
        protected global::System.Web.UI.WebControls.TextBox txtDAY8TO20YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtVALUE8TO20YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtPERSON3TO7YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtPerosn3to7yearold;
        protected global::System.Web.UI.WebControls.TextBox txtDAY3TO7YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtVALUE3TO7YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtPERSONL3YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtRate3yearsold;
        protected global::System.Web.UI.WebControls.TextBox txtDAYL3YEAROLD;
        protected global::System.Web.UI.WebControls.TextBox txtVALUEL3YEAROLD;
        protected global::System.Web.UI.WebControls.Label cdaysperyear;
        protected global::System.Web.UI.WebControls.TextBox txt2PercentBaseSalary;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div2;
        protected global::System.Web.UI.WebControls.TextBox txtCOST_OF_HOME;
        protected global::System.Web.UI.WebControls.TextBox txtHOME_PASSAGE_SELF;
        protected global::System.Web.UI.WebControls.TextBox txtHOME_PASSAGE_WIFE;
        protected global::System.Web.UI.WebControls.TextBox txtHOME_PASSAGE_CHILD;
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
