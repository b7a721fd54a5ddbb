namespace Lorrerex.eSolution.ePayroll.EDocument
{
    public partial class eDocument
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager scriptManager;
        protected global::System.Web.UI.WebControls.HiddenField hfIsShowDropdown;
        protected global::System.Web.UI.WebControls.HiddenField hfGetEmpNo;
        protected global::System.Web.UI.WebControls.HiddenField hfXQUERY;
        protected global::System.Web.UI.WebControls.HiddenField hfUQuery;
        protected global::System.Web.UI.WebControls.HiddenField hfStartDate;
        protected global::System.Web.UI.WebControls.HiddenField hfEndDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidDob;
        protected global::System.Web.UI.WebControls.HiddenField hfLoginYear;
        protected global::System.Web.UI.WebControls.Button btnEmploeeLoadData;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.WebControls.Label lblHeaderEmpId;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployeeID;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeIDSearch;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnEmployeeSearch;
        protected global::System.Web.UI.WebControls.Label lblHeaderName;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmployeeName;
        protected global::System.Web.UI.WebControls.TextBox txtEmployeeSearchName;
        protected global::System.Web.UI.WebControls.Label lbHeaderPayGroup;
        protected global::System.Web.UI.WebControls.Label lblEmpPayGroup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl uploadFrame;
        protected global::System.Web.UI.WebControls.HiddenField hdRefereshGrid;
        protected global::System.Web.UI.WebControls.GridView gvNewFiles;
        protected global::System.Web.UI.WebControls.Label lblTotalSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label Label11;
        protected global::System.Web.UI.WebControls.Button Button2;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.HiddenField hfEmpName;
    }
}
