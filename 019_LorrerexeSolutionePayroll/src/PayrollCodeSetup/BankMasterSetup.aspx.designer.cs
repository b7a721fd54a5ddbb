namespace Lorrerex.eSolution.ePayroll.PayrollCodeSetup
{
    public partial class BankMasterSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager2;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSearch;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtSearchBankMaster;
        protected global::System.Web.UI.WebControls.Button btnShowAll;
        protected global::System.Web.UI.UpdatePanel upBankMaster;
        protected global::System.Web.UI.WebControls.HiddenField hfProgressValue;
        protected global::System.Web.UI.WebControls.MultiView mvMain;
        protected global::System.Web.UI.WebControls.View mvDetails;
        protected global::System.Web.UI.WebControls.Label lblErrorMessageBankMaster;
        protected global::System.Web.UI.WebControls.Label lblMessageBankMaster;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divBankMasterSetup;
        protected global::System.Web.UI.WebControls.GridView gvBankMaster;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Label lblFooter;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnHiddenSearch;
        protected global::System.Web.UI.WebControls.HiddenField hfCode;
        protected global::AjaxControlToolkit.ModalPopupExtender mpePopup;
        protected global::System.Web.UI.WebControls.Panel pnlPopupDelete;
        protected global::System.Web.UI.WebControls.Label lblMsg;
        protected global::System.Web.UI.WebControls.Label lblConfirmMsg;
        protected global::System.Web.UI.WebControls.Button btnPopupOk;
        protected global::System.Web.UI.WebControls.Button btnPopupCancel;
        protected global::System.Web.UI.WebControls.View mvEntry;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.ValidationSummary vsLB;
        protected global::System.Web.UI.WebControls.TextBox txtBankId;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.HiddenField hfBankID;
        protected global::System.Web.UI.WebControls.DropDownList ddlBankCountry;
        protected global::System.Web.UI.WebControls.TextBox txtBankBranch;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.HiddenField hfBankBranch;
        protected global::System.Web.UI.WebControls.TextBox txtBankAddress1;
        protected global::System.Web.UI.WebControls.TextBox txtBankName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.TextBox txtBankAddress2;
        protected global::System.Web.UI.WebControls.TextBox txtBankOfficer;
        protected global::System.Web.UI.WebControls.TextBox txtBankAddress3;
        protected global::System.Web.UI.WebControls.TextBox txtBankTel;
        protected global::System.Web.UI.WebControls.TextBox txtBankAddress4;
        protected global::System.Web.UI.WebControls.TextBox txtBankFax;
        protected global::System.Web.UI.WebControls.TextBox txtBankPostalCode;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnSaveAndAddAnother;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
