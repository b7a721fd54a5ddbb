namespace Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll
{
    public partial class ModifyList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager scriptmanager;

        protected global::System.Web.UI.UpdatePanel updateModify;

        protected global::System.Web.UI.WebControls.HiddenField hfIsHasProcessedData;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfDeletedId;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl h1;

        protected global::CustomDropDown.ePayrollDropDown ddlEmpNo;

        protected global::System.Web.UI.WebControls.Button btnPrevEmp;

        protected global::System.Web.UI.WebControls.Button btnNextEmp;

        protected global::System.Web.UI.WebControls.Button btnAdd;

        protected global::System.Web.UI.WebControls.GridView gvRecords;
    }
}
