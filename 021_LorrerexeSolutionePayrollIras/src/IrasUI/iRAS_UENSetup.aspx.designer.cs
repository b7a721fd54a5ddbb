namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class IRAS_UENSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList ddlYear;

        protected global::System.Web.UI.WebControls.DropDownList ddlUENNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;

        protected global::System.Web.UI.WebControls.Button btnOK;

        protected global::System.Web.UI.WebControls.GridView gvMain;
    }
}
