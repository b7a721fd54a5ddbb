namespace Lorrerex.eSolution.ePayroll.Report
{
    public partial class DataItems
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanySelect;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.WebControls.CheckBox cbxEncryption;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMapping;
        protected global::System.Web.UI.WebControls.DropDownList ddlLorrerexMapping;
        protected global::System.Web.UI.WebControls.Button btnUpdMapCode;
        protected global::System.Web.UI.WebControls.Button btnSaveMapCode;
        protected global::System.Web.UI.WebControls.Button btnCancelMapCode;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trCode;
        protected global::System.Web.UI.WebControls.GridView gvCodeTable;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl trHR;
        protected global::System.Web.UI.WebControls.GridView gvHRTable;
        protected global::System.Web.UI.WebControls.Button Button1;
        protected global::System.Web.UI.WebControls.Button btnFTP;
        protected global::System.Web.UI.WebControls.HiddenField TokenValue;
    }
}
