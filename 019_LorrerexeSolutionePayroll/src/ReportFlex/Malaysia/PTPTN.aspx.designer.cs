namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class PTPTN
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblErrUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label lblMsgUserProfileSetup;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompany;
        protected global::System.Web.UI.WebControls.Label labPTPTNCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlPTPTNCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvPTPTN;
        protected global::System.Web.UI.WebControls.Label labFileSelection;
        protected global::System.Web.UI.WebControls.RadioButton rdoBtn2;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblContent;
        protected global::System.Web.UI.WebControls.TextBox txtTransferDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.TextBox txtReferenceNo;
        protected global::System.Web.UI.WebControls.TextBox txtBankBranch;
        protected global::System.Web.UI.WebControls.TextBox txtCheqNo;
        protected global::System.Web.UI.WebControls.TextBox txtChequeDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.TextBox txtChequeSentDate;
        protected global::System.Web.UI.WebControls.CheckBox chkSentToBankIslam;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footerButton1;
        protected global::System.Web.UI.WebControls.Button btnPDF;
        protected global::System.Web.UI.WebControls.Button btnExcel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl footerButton2;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
