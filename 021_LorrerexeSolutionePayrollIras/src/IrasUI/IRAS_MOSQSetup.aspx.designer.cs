namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_MOSQSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDeleteRowID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnRowDelete;

        protected global::System.Web.UI.WebControls.Label lblCompanyCode;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;

        protected global::System.Web.UI.WebControls.Button btnGenerate;

        protected global::System.Web.UI.WebControls.GridView gvTDetail;
    }
}
