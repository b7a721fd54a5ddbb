namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR21_IconMenu {

        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel pnlUpdate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidIsValid;
        protected global::System.Web.UI.WebControls.Label lblIrasYear;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblAssementYear;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblCompanyName;
        protected global::System.Web.UI.WebControls.Label lableUserID;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label lblEmpCount;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl IRFormSetup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl IRFormSetupNew;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeReportFilterPopup;
        protected global::System.Web.UI.WebControls.Panel pnlReportFilter;
        protected global::System.Web.UI.WebControls.Button Button6;
        protected global::System.Web.UI.WebControls.Button fakeID;
    }
}
