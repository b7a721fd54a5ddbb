namespace Lorrerex.eSolution.ePayroll.Bank
{
    public partial class OutdskTemplate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.ListBox lbBankList;

        protected global::AjaxControlToolkit.TabContainer tcOutdsk;

        protected global::AjaxControlToolkit.TabPanel tpHeader;

        protected global::System.Web.UI.WebControls.GridView gvOutdskHdr;

        protected global::AjaxControlToolkit.TabPanel tpDetail;

        protected global::System.Web.UI.WebControls.GridView gvOutdskDtl;

        protected global::AjaxControlToolkit.TabPanel tpFormula;

        protected global::System.Web.UI.WebControls.GridView gvOutdskFml;

        protected global::AjaxControlToolkit.TabPanel tpUserInterface;

        protected global::System.Web.UI.WebControls.GridView gvOutdskUI;

        protected global::System.Web.UI.WebControls.Button btnCreateStartRecord;
    }
}
