namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class LhdnCP22
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnPDF;
        protected global::System.Web.UI.WebControls.Button btnExcel;
        protected global::System.Web.UI.WebControls.Button btnTextFile;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompany;
        protected global::System.Web.UI.WebControls.Label labelPrintingDate;
        protected global::System.Web.UI.WebControls.TextBox txtPrintDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator6;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.Panel pnlDetail;
        protected global::System.Web.UI.WebControls.TextBox txtPassportNo;
        protected global::System.Web.UI.WebControls.TextBox txtRegPassportNo;
        protected global::System.Web.UI.WebControls.CheckBox chkIscorresAddrs;
        protected global::System.Web.UI.WebControls.TextBox txtExpectedDuration;
        protected global::System.Web.UI.WebControls.TextBox txtCorrAddress1;
        protected global::System.Web.UI.WebControls.TextBox txtCorrAddress2;
        protected global::System.Web.UI.WebControls.TextBox txtCorrAddress3;
        protected global::System.Web.UI.WebControls.TextBox txtCorrAddPostCode;
        protected global::System.Web.UI.WebControls.TextBox txtSalary;
        protected global::System.Web.UI.WebControls.TextBox txtLeavePay;
        protected global::System.Web.UI.WebControls.TextBox txtCommission;
        protected global::System.Web.UI.WebControls.TextBox txtCashAllow;
        protected global::System.Web.UI.WebControls.DropDownList ddlOtherAllowType;
        protected global::System.Web.UI.WebControls.TextBox txtOtherAllow;
        protected global::System.Web.UI.WebControls.TextBox txtBIK;
        protected global::System.Web.UI.WebControls.TextBox txtLivingAccom;
        protected global::System.Web.UI.WebControls.TextBox txtAllowIK;
        protected global::System.Web.UI.WebControls.TextBox txtOtherPayments;
        protected global::System.Web.UI.WebControls.TextBox txtOtherPaymentsDesc;
        protected global::System.Web.UI.WebControls.TextBox txtName1;
        protected global::System.Web.UI.WebControls.TextBox txtAddr1;
        protected global::System.Web.UI.WebControls.TextBox txtName2;
        protected global::System.Web.UI.WebControls.TextBox txtAddr2;
        protected global::System.Web.UI.WebControls.TextBox txtName3;
        protected global::System.Web.UI.WebControls.TextBox txtAddr3;
        protected global::System.Web.UI.WebControls.Label lblCCity;
        protected global::System.Web.UI.WebControls.TextBox txtCCity;
        protected global::System.Web.UI.WebControls.Label lblCPostcode;
        protected global::System.Web.UI.WebControls.TextBox txtCPostcode;
        protected global::System.Web.UI.WebControls.Label lblCState;
        protected global::System.Web.UI.WebControls.DropDownList ddlCState;
        protected global::System.Web.UI.WebControls.Label lblCCountry;
        protected global::System.Web.UI.WebControls.DropDownList ddlCCountry;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
