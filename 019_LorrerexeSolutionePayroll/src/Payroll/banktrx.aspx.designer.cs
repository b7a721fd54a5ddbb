namespace Lorrerex.eSolution.ePayroll.Payroll
{

    public partial class banktrx
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager smBankTRX;
        protected global::System.Web.UI.UpdatePanel upHeaderMain;
        protected global::System.Web.UI.WebControls.Label lblBnkTransact;
        protected global::System.Web.UI.WebControls.Label lblStatus;
        protected global::System.Web.UI.WebControls.TextBox txtMultiIndicator;
        protected global::System.Web.UI.WebControls.Label lblMultiIndicator;
        protected global::System.Web.UI.WebControls.Label lblSourceCode;
        protected global::System.Web.UI.WebControls.TextBox txtSourceCode;
        protected global::System.Web.UI.WebControls.Label lblNettWages;
        protected global::System.Web.UI.WebControls.TextBox txtNettWages;
        protected global::System.Web.UI.WebControls.Panel pnlHeaderMulti;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_AdjInd;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_BankID;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_Number;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_Fixed;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_Curr;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_Amount;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_Exchange;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_BankAmt;
        protected global::System.Web.UI.WebControls.Label lblBankTrx_Bank;
        protected global::System.Web.UI.WebControls.Panel pnlHeaderSingle;
        protected global::System.Web.UI.WebControls.Label lblBankIDSingleAdjInd;
        protected global::System.Web.UI.WebControls.Label lblBankIDSingle;
        protected global::System.Web.UI.WebControls.Label lblBankAccSingle;
        protected global::System.Web.UI.WebControls.Label lblBankFixedAmtSingle;
        protected global::System.Web.UI.WebControls.Label lblAmountSingle;
        protected global::System.Web.UI.WebControls.Label lblBankNameSingle;
        protected global::System.Web.UI.UpdatePanel uplBankTRX;
        protected global::System.Web.UI.WebControls.Panel pnlBankTRX;
        protected global::System.Web.UI.WebControls.GridView gvBankTRX;
        protected global::System.Web.UI.WebControls.GridView gvBankTRXSingle;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnBack;
        protected global::System.Web.UI.WebControls.Label lblTotalLocalNett;
        protected global::System.Web.UI.WebControls.TextBox txtTotalLocalNett;
    }
}
