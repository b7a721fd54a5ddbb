namespace Lorrerex.eSolution.ePayroll.ePayrollTest
{
    public partial class kaerglinterface
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMain;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.DropDownList ddlFromEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtFromEmployee;
        protected global::System.Web.UI.WebControls.Button imgFromEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlToEmployee;
        protected global::System.Web.UI.WebControls.TextBox txtToEmployee;
        protected global::System.Web.UI.WebControls.Button imgToEmployee;
        protected global::System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected global::System.Web.UI.WebControls.Panel pancelCycle;
        protected global::System.Web.UI.WebControls.CheckBox ckbFullMonth;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle1;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbCycle2;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnExportToExcel2;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel1;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected global::System.Web.UI.WebControls.Panel pnlEmpSearch;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Button btnFakeEmpSearch;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeEmployee;
        protected global::System.Web.UI.WebControls.Panel pnlPopup;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div2;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchBy;
        protected global::System.Web.UI.WebControls.TextBox txtSearch;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCostCenterSetup;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.Label lblFoundRecord;
        protected global::System.Web.UI.WebControls.Label lblPageSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.DropDownList ddlPages;
        protected global::System.Web.UI.WebControls.Label lblPageCount;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeCancel;
        protected global::System.Web.UI.WebControls.Button btnFakeTarget;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl iFrameGenerateExport;
        protected global::System.Web.UI.WebControls.Button btnLoadData;
    }
}
