namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualDataEntryWithPaging
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_casualentry;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_import;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_allow;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_batch;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_transfer;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.HiddenField hfIsNewAdded;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::CustomDropDown.ePayrollDropDown ddlBatchNo;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.HiddenField txtEmpCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnCaller;
        protected global::System.Web.UI.WebControls.TextBox txtBatchRename;
        protected global::System.Web.UI.WebControls.DropDownList ddlRenamePeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlRenameCycle;
        protected global::System.Web.UI.WebControls.DropDownList ddlCopyNewBatchNo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpNo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpName;
        protected global::System.Web.UI.WebControls.TextBox txtDepartment;
        protected global::System.Web.UI.WebControls.TextBox txtSection;
        protected global::System.Web.UI.WebControls.TextBox txtFromPdate;
        protected global::System.Web.UI.WebControls.TextBox txtToPdate;
        protected global::System.Web.UI.WebControls.TextBox txtSearchVoucher;
        protected global::System.Web.UI.WebControls.HiddenField hdnIsDirty;
        protected global::System.Web.UI.WebControls.TextBox txtAllow1;
        protected global::System.Web.UI.WebControls.TextBox txtAmount1;
        protected global::System.Web.UI.WebControls.TextBox txtAllow2;
        protected global::System.Web.UI.WebControls.TextBox txtAmount2;
        protected global::System.Web.UI.WebControls.TextBox txtAllow3;
        protected global::System.Web.UI.WebControls.TextBox txtAmount3;
        protected global::System.Web.UI.WebControls.TextBox txtAllow4;
        protected global::System.Web.UI.WebControls.TextBox txtAmount4;
        protected global::System.Web.UI.WebControls.TextBox txtAllow5;
        protected global::System.Web.UI.WebControls.TextBox txtAmount5;
    }
}
