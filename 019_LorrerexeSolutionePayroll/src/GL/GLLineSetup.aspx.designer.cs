namespace Lorrerex.eSolution.ePayroll.GL
{
    public partial class GLLineSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden chkcountry;
        protected global::System.Web.UI.UpdatePanel upEmsDetails;
        protected global::System.Web.UI.WebControls.Button imgEdit;
        protected global::System.Web.UI.WebControls.Button imgDelete;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblModify;
        protected global::System.Web.UI.WebControls.Button btnSaveAndViewList;
        protected global::System.Web.UI.WebControls.Button btnSaveAndAddAnother;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.MultiView mvMain;
        protected global::System.Web.UI.WebControls.View mvDetails;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGLLineSetup;
        protected global::System.Web.UI.WebControls.GridView gvGLLine;
        protected global::System.Web.UI.WebControls.Button btnHiddenSearch;
        protected global::System.Web.UI.WebControls.HiddenField hfCode;
        protected global::System.Web.UI.WebControls.HiddenField hfID;
        protected global::System.Web.UI.WebControls.View mvEntry;
        protected global::System.Web.UI.WebControls.TextBox txtDescription;
        protected global::System.Web.UI.WebControls.TextBox txtOldDescription;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Label lblReportSorting;
        protected global::System.Web.UI.WebControls.TextBox txtSoring;
        protected global::System.Web.UI.WebControls.Label lblReportGroupBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportGroup;
        protected global::System.Web.UI.WebControls.Label lblReportGroupSorting;
        protected global::System.Web.UI.WebControls.TextBox txtGroupSorting;
    }
}
