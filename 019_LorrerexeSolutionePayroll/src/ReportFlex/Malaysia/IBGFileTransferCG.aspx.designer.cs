namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class IBGFileTransferCG
    {
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList mtsddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label labErr;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployerBank;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::CustomDropDown.ePayrollDropDown ddlBank;
        protected global::System.Web.UI.WebControls.Label labDate1;
        protected global::System.Web.UI.WebControls.TextBox txtDate1;
        protected global::System.Web.UI.WebControls.Label labDate2;
        protected global::System.Web.UI.WebControls.TextBox txtDate2;
        protected global::System.Web.UI.WebControls.Label labText1;
        protected global::System.Web.UI.WebControls.TextBox txtText1;
        protected global::System.Web.UI.WebControls.Label lblINDICATORCheck;
        protected global::System.Web.UI.WebControls.CheckBox chkINDICATORCheck;
        protected global::System.Web.UI.WebControls.Label labText2;
        protected global::System.Web.UI.WebControls.TextBox txtText2;
        protected global::System.Web.UI.WebControls.Label labText1a;
        protected global::System.Web.UI.WebControls.TextBox txtText1a;
        protected global::System.Web.UI.WebControls.Label labText2a;
        protected global::System.Web.UI.WebControls.TextBox txtText2a;
        protected global::System.Web.UI.WebControls.Label lblCorporateId;
        protected global::System.Web.UI.WebControls.TextBox txtCorporateId;
        protected global::System.Web.UI.WebControls.Label lblCorporateName;
        protected global::System.Web.UI.WebControls.TextBox txtCorporateName;
        protected global::System.Web.UI.WebControls.Label lblClientBatchId;
        protected global::System.Web.UI.WebControls.TextBox txtClientBatchId;
        protected global::System.Web.UI.WebControls.Label labText3;
        protected global::System.Web.UI.WebControls.TextBox txtText3;
        protected global::System.Web.UI.WebControls.Label labText4;
        protected global::System.Web.UI.WebControls.TextBox txtText4;
        protected global::System.Web.UI.WebControls.Label labText5;
        protected global::System.Web.UI.WebControls.TextBox txtText5;
        protected global::System.Web.UI.WebControls.Label labText6;
        protected global::System.Web.UI.WebControls.TextBox txtText6;
        protected global::System.Web.UI.WebControls.Label labDate3;
        protected global::System.Web.UI.WebControls.TextBox txtDate3;
        protected global::System.Web.UI.WebControls.Label lblIDCheck;
        protected global::System.Web.UI.WebControls.CheckBox chkIDCheck;
        protected global::System.Web.UI.WebControls.Label lblIDValid;
        protected global::System.Web.UI.WebControls.CheckBox chkIDValid;
        protected global::System.Web.UI.WebControls.DropDownList ddlPaymentNotification;
        protected global::System.Web.UI.WebControls.DropDownList ddlTestProdIndicator;
        protected global::System.Web.UI.WebControls.CheckBox chkSendForTesting;
        protected global::System.Web.UI.WebControls.Label labSendForTesting;
        protected global::System.Web.UI.WebControls.CheckBox chkConfidentialIndicator;
        protected global::System.Web.UI.WebControls.Label labConfidentialIndicator;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyAccountNumber;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnDay;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdHHMMSS;
        protected global::System.Web.UI.WebControls.Button btnConfirmation;
        protected global::System.Web.UI.WebControls.Button btnAutoPromtYes;
        protected global::System.Web.UI.WebControls.HiddenField hdnDialog;
    }
}
