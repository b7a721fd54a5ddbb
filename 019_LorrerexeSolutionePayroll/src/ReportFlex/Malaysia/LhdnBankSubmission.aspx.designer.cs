namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class LhdnBankSubmission
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::CustomDropDown.ePayrollDropDown ddlBank;
        protected global::System.Web.UI.WebControls.TextBox txtPaymentDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Label lblEmpBank;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployerBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmpBankAcc;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEmpBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEBankMark;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfAccCount;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtTape;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtBranch;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddlBankProduct;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCID;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtClientCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtReferenceNo;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCustomerProduct;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtFileRc;
        protected global::System.Web.UI.WebControls.DropDownList ddlErBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtOCBCDebit;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEmpBank2;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEBankMark2;
        protected global::System.Web.UI.WebControls.TextBox txtUploadDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkSendForTesting;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkConfidentialIndicator;
        protected global::System.Web.UI.WebControls.TextBox txtCompanyAccountNumber;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnDateNow;
    }
}
