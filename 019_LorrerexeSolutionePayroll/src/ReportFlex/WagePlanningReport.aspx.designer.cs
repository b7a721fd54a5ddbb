namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    public partial class WagePlanningReport
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblDepartment;

        protected global::System.Web.UI.WebControls.DropDownList ddlDepartment;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Label lblFilterDepartment;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromDept;

        protected global::System.Web.UI.WebControls.DropDownList ddltoDept;

        protected global::System.Web.UI.WebControls.Label lblFilterOccupation;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromOcu;

        protected global::System.Web.UI.WebControls.DropDownList ddlToOcu;

        protected global::System.Web.UI.WebControls.Label lblFilterPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlFromPeriod;

        protected global::System.Web.UI.WebControls.DropDownList ddlToPeriod;

        protected global::System.Web.UI.WebControls.Button btnPreview;

        protected global::System.Web.UI.WebControls.GridView gvInfo;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;

        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;

        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;

        protected global::System.Web.UI.WebControls.Label Label1;
    }
}
