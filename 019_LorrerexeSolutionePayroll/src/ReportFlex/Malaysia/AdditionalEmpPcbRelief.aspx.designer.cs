namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class AdditionalEmpPcbRelief
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblTotalRecordCount;
        protected global::CustomDropDown.ePayrollDropDown ddlEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtDocDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revDocDate;
        protected global::System.Web.UI.HtmlControls.HtmlTable tdInformation;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell lblForeignerTax;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkForeignerTax;
        protected global::System.Web.UI.WebControls.TextBox txtHiredDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdResignationDate;
        protected global::System.Web.UI.WebControls.TextBox txtResignationDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdLastPaymentDate;
        protected global::System.Web.UI.WebControls.TextBox txtLastPaymentDate;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtAmount;
        protected global::System.Web.UI.WebControls.DropDownList ddlApproval;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.TextBox txtRemarks;
        protected global::System.Web.UI.WebControls.TextBox txtReference;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnAccessRight;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnMaritalStatus;
        protected global::System.Web.UI.WebControls.TextBox hdnloginPeriod;
    }
}
