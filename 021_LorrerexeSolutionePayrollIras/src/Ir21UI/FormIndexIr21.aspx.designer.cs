namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class FormIndexIr21
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel updateFormIndex;
        protected global::System.Web.UI.WebControls.Label lblIrasYear;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblAssementYear;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label lblCompReg;
        protected global::System.Web.UI.WebControls.Label lblCompanyRegistration;
        protected global::System.Web.UI.WebControls.Label lableUserID;
        protected global::System.Web.UI.WebControls.Label lblUserID;
        protected global::System.Web.UI.WebControls.Label lblCompany_Select;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label lblQuery_Selection;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl legnedEntry;
        protected global::System.Web.UI.WebControls.Button btnAddNew;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnDownload;
        protected global::System.Web.UI.WebControls.DropDownList ddlControlType;
        protected global::System.Web.UI.WebControls.Label lblCompanyCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;
        protected global::System.Web.UI.WebControls.Button btnFirstNPO;
        protected global::System.Web.UI.WebControls.Button btnPreviousNPO;
        protected global::System.Web.UI.WebControls.DropDownList ddlNextPageNo;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNextNPO;
        protected global::System.Web.UI.WebControls.Button btnLastNPO;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.WebControls.GridView gvMain;
    }
}
