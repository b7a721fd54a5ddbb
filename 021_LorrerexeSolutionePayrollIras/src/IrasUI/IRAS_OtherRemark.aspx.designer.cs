namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_OtherRemark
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

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;

        protected global::System.Web.UI.WebControls.Label lblTotalCount;

        protected global::System.Web.UI.WebControls.Panel pnlMain;

        protected global::System.Web.UI.WebControls.TextBox txtGratuityCompensation;

        protected global::System.Web.UI.WebControls.TextBox txtGainsProfit;

        protected global::System.Web.UI.WebControls.TextBox txtReasonPayment;

        protected global::System.Web.UI.WebControls.TextBox txtBasicOfArriving;

        protected global::System.Web.UI.WebControls.TextBox txtYesandPartial;

        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
