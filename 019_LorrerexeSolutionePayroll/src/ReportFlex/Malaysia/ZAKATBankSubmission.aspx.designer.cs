namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class ZAKATBankSubmission
    {
        protected global::Lorrerex.eSolution.ePayroll.UserControls.MultiSelectDropDownList mtsddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::CustomDropDown.ePayrollDropDown ddlBank;
        protected global::System.Web.UI.WebControls.Label labDate1;
        protected global::System.Web.UI.WebControls.TextBox txtDate1;
        protected global::System.Web.UI.WebControls.Label lblEmpBank;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployerBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmpBankAcc;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEmpBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfEBankMark;
        protected global::System.Web.UI.WebControls.Label labddl1;
        protected global::System.Web.UI.WebControls.DropDownList ddl1;
        protected global::System.Web.UI.WebControls.Label labText1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText1;
        protected global::System.Web.UI.WebControls.Label labText2;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText2;
        protected global::System.Web.UI.WebControls.Label labText3;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText3;
        protected global::System.Web.UI.WebControls.Label labddl2;
        protected global::System.Web.UI.WebControls.DropDownList ddl2;
        protected global::System.Web.UI.WebControls.Label labText4;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtText4;
        protected global::System.Web.UI.WebControls.Label lblTxtMBB;
        protected global::System.Web.UI.WebControls.Label labPayCycle;
        protected global::System.Web.UI.WebControls.DropDownList ddlZakatCode;
        protected global::System.Web.UI.WebControls.CheckBox chkSendForTesting;
        protected global::System.Web.UI.HtmlControls.HtmlInputText txtCompanyAccountNumber;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
