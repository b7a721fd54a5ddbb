namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class OffShoreBankSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.HiddenField hfDuplicateAccOk;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lblBankId;
        protected global::System.Web.UI.WebControls.TextBox txtBank;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnBankMasterBrowse;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator revBankID;
        protected global::System.Web.UI.WebControls.Label lblBankBranch;
        protected global::System.Web.UI.WebControls.TextBox txtBranch;
        protected global::System.Web.UI.WebControls.Label lblBankAccountNo;
        protected global::System.Web.UI.WebControls.TextBox txtAccount;
        protected global::System.Web.UI.WebControls.Label lblBankName;
        protected global::System.Web.UI.WebControls.TextBox txtBankName;
        protected global::System.Web.UI.WebControls.Label lblReference;
        protected global::System.Web.UI.WebControls.TextBox txtReference;
        protected global::System.Web.UI.WebControls.Label lblParticular;
        protected global::System.Web.UI.WebControls.TextBox txtParticular;
        protected global::System.Web.UI.WebControls.CheckBox chkIsDefalt;
        protected global::System.Web.UI.WebControls.CheckBox chkMultipleCur;
        protected global::System.Web.UI.WebControls.Panel pnlBeneficiary;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankAccName;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankSWIFTCode;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankName;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankAdd1;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankAdd2;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankAdd3;
        protected global::System.Web.UI.WebControls.DropDownList ddlOffShoreOtherBankCountryCode;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankCountry;
        protected global::System.Web.UI.WebControls.DropDownList ddlOffShoreOtherBankCurreny;
        protected global::System.Web.UI.WebControls.CheckBox chkOffShoreBankCurrency;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreOtherBankPartyIden;
        protected global::System.Web.UI.WebControls.DropDownList ddlOffshoreOtherInfoBeneRout;
        protected global::System.Web.UI.WebControls.Panel pnlIntermediate;
        protected global::System.Web.UI.WebControls.TextBox txtOffShoreInterBankSWIFT;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreInterBankName;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreInterBankAdd1;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreInterBankAdd2;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreInterBankAdd3;
        protected global::System.Web.UI.WebControls.DropDownList txtOffshoreInterBankCurrency;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreInterBankIdentifier;
        protected global::System.Web.UI.WebControls.DropDownList ddlOffshoreOtherInfoInterRoutMeth;
        protected global::System.Web.UI.WebControls.Panel pnlOther;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreOtherInfoRegInfo;
        protected global::System.Web.UI.WebControls.TextBox txtOffshoreOtherInfoIBANIndi;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnMainCancel;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBankMaster;
        protected global::System.Web.UI.WebControls.Panel pnlBankMaster;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.Button Button4;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
