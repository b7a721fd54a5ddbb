namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_HiredDateAdjustment
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnDelete;

        protected global::System.Web.UI.WebControls.Button btnCacel;

        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;

        protected global::System.Web.UI.WebControls.CheckBox chkOriginal;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGrid;

        protected global::System.Web.UI.WebControls.GridView gvHiredDate;
    }
}
