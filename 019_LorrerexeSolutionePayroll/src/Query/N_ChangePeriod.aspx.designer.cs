namespace Lorrerex.eSolution.ePayroll.Query
{
    public partial class N_ChangePeriod
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lblChangePeriodHeader;
        protected global::System.Web.UI.WebControls.DropDownList ddlYear;
        protected global::System.Web.UI.WebControls.DropDownList ddlMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlChangeCycle;
        protected global::System.Web.UI.WebControls.Button btn;
    }
}
