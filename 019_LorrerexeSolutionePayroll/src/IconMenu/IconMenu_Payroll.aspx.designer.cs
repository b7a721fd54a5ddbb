namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class IconMenu_Payroll
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm formElem;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuAll;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuProcess;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuRecord;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liProcess;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liBonusProcess;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liSpecailProcess;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liFestivalAdvance;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liPayRecord;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liBonusRecord;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liSpecailRecord;

        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;

        protected global::System.Web.UI.WebControls.Panel pnlPopup;

        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
