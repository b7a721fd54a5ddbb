namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class IconMenu_Setup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm formElem;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuAll;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuCompanySetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuPayrollSetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuStatutorySetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl menuUtilitySetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl libatchgroup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl licompaniessetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liglobalsetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuserprofilesetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liallowdeduc;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl libankmaster;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl licodesetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl licostcentre;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liformulasetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lipaygroupsetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liworkcodesetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl licommunityfund;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl licpfsetup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liforeignlevy;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuglobalchange;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuininewyear;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liufilebackup;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liufilerestore;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuterinactivestaff;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuchangesectioncode;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuimportmodule;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liuleavetakenrpt;

        protected global::AjaxControlToolkit.ModalPopupExtender mdlPopup;

        protected global::System.Web.UI.WebControls.Panel pnlPopup;

        protected global::System.Web.UI.WebControls.Label lblPleaseWait;
    }
}
