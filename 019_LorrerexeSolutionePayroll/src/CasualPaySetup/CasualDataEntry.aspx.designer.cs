namespace Lorrerex.eSolution.ePayroll.CasualPaySetup
{
    public partial class CasualDataEntry
    {
        protected System.Web.UI.WebControls.HiddenField hfGridView1SV;
        protected System.Web.UI.WebControls.HiddenField hfGridView1SH;
        protected System.Web.UI.HtmlControls.HtmlTable tblNew;
        protected System.Web.UI.WebControls.Button btnNew;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnDelete;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnShowTotalAmount;
        protected System.Web.UI.WebControls.Label lblPageSize;
        protected System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected System.Web.UI.WebControls.Button btnFirst;
        protected System.Web.UI.WebControls.Button btnPrevious;
        protected System.Web.UI.WebControls.DropDownList ddlPages;
        protected System.Web.UI.WebControls.Label lblPageCount;
        protected System.Web.UI.WebControls.Button btnNext;
        protected System.Web.UI.WebControls.Button btnLast;
        protected System.Web.UI.WebControls.DropDownList ddlBatchNo;
        protected System.Web.UI.WebControls.DropDownList ddlOtherOption;
        protected System.Web.UI.WebControls.HiddenField hfOtherOption;
        protected System.Web.UI.WebControls.DropDownList ddlFixedColumn;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlCycle;
        protected System.Web.UI.WebControls.GridView gvDataEntry;
        protected System.Web.UI.WebControls.TextBox txtCopyOldBatchNo;
        protected System.Web.UI.WebControls.TextBox txtCopyOldBatchDesc;
        protected System.Web.UI.WebControls.DropDownList ddlCopyPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlCopyCycle;
        protected System.Web.UI.WebControls.DropDownList ddlCopyNewBatchNo;
        protected System.Web.UI.WebControls.Button btnCopyBatchNo;
        protected System.Web.UI.WebControls.TextBox txtRenameBatchNo;
        protected System.Web.UI.WebControls.TextBox txtRenameBatchDesc;
        protected System.Web.UI.WebControls.DropDownList ddlRenamePeriod;
        protected System.Web.UI.WebControls.DropDownList ddlRenameCycle;
        protected System.Web.UI.WebControls.DropDownList ddlRenameNewBatchNo;
        protected System.Web.UI.WebControls.Button btnRenameBatch;
        protected System.Web.UI.WebControls.Button btnExportToExcel;
        protected System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected System.Web.UI.WebControls.DropDownList ddlSection;
    }
}
