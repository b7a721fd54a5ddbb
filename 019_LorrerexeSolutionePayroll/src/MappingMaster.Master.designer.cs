namespace Lorrerex.eSolution.ePayroll {
  public partial class MappingMaster {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    protected global::System.Web.UI.UpdatePanel upMapping;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor EmployeeTypeMapping;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor WorkGroupMapping;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor DepartmentMapping;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor LeaveSchemeMapping;
    protected global::System.Web.UI.HtmlControls.HtmlAnchor PayGroupMapping;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMaster;
    protected global::System.Web.UI.WebControls.Button btnMapping;
    protected global::System.Web.UI.WebControls.Button btnCancel;
    protected global::System.Web.UI.WebControls.Label lblTotalCount;
    protected global::System.Web.UI.WebControls.ContentPlaceHolder cpMapping;
  }
}
