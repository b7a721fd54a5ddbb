namespace Lorrerex.eSolution.ePayroll.Iras
{
    public partial class IrasMenu
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnCloseSelection;
        protected global::System.Web.UI.UpdatePanel pnlUpdate;
        protected global::System.Web.UI.WebControls.HiddenField hfIsMcoAll;
        protected global::System.Web.UI.WebControls.TextBox txtProxyisUse;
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
        protected global::System.Web.UI.WebControls.Label lblRcb;
        protected global::System.Web.UI.WebControls.Label lblRcbNo;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.WebControls.Button btnShowEmpCount;
        protected global::System.Web.UI.WebControls.Literal litSetting;
        protected global::System.Web.UI.WebControls.Literal litProcess;
        protected global::System.Web.UI.WebControls.Literal litMenu;
        protected global::System.Web.UI.WebControls.Literal litMenuReport;
    }
}
