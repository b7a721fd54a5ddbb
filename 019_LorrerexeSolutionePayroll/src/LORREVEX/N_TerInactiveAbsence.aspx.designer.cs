namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_TerInactiveAbsence
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager2;
        protected global::System.Web.UI.UpdatePanel upBankMaster;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divTerAbsence;
        protected global::System.Web.UI.WebControls.GridView gvTerAbsence;
    }
}
