namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_SunsetPackage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Button btnDeleteRecord;
        protected global::System.Web.UI.WebControls.Button btnLoadData;
        protected global::System.Web.UI.WebControls.HiddenField hfAutoID;
        protected global::System.Web.UI.WebControls.HiddenField hfDeleteID;
        protected global::System.Web.UI.WebControls.HiddenField hfAllowCode;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.GridView gvSetup;
        protected global::CustomDropDown.ePayrollDropDown ddlAllowance;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymentType;
        protected global::System.Web.UI.WebControls.DropDownList ddlScheme;
        protected global::System.Web.UI.WebControls.DropDownList ddlTier;
        protected global::System.Web.UI.WebControls.TextBox txtAmount;
    }
}
