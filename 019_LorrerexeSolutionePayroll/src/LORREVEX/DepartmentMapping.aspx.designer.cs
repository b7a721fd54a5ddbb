namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class DepartmentMapping
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rdoSearchBy;

        protected global::System.Web.UI.WebControls.TextBox txtSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnShowAll;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.GridView gvCodeTable;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfCode;

        public new MappingMaster Master
        {
            get
            {
                return ((MappingMaster)(base.Master));
            }
        }
    }
}
