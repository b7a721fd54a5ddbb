namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class CountryCodeSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel pnlUpdate;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.GridView gvCountryCode;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeItemTemplate;

        protected global::System.Web.UI.WebControls.Panel pnlPopup;

        protected global::System.Web.UI.WebControls.Label Label16;

        protected global::System.Web.UI.HtmlControls.HtmlInputText id_search;

        protected global::System.Web.UI.WebControls.GridView gvIRasCountryCode;

        protected global::System.Web.UI.HtmlControls.HtmlInputText hidTemplateID;

        protected global::System.Web.UI.WebControls.Button fakeOk;
    }
}
