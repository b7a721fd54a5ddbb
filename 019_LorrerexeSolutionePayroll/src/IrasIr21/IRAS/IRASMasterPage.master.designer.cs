namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRASMasterPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor tab1;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor tab2;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor tab3;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor tab4;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor tab5;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor tab6;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
