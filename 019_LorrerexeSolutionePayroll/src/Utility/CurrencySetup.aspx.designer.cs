namespace Lorrerex.eSolution.ePayroll.Utility
{
    public partial class CurrencySetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel updatepanel;

        protected global::System.Web.UI.WebControls.Panel pnlForm;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.DropDownList ddlSourceCurrency;

        protected global::System.Web.UI.WebControls.DropDownList ddlTargetCurrency;

        protected global::System.Web.UI.WebControls.Button btnLoadData;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCurrency;

        protected global::System.Web.UI.WebControls.GridView gvExRate;

        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;

        protected global::System.Web.UI.WebControls.Panel pnlPopup;

        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
