namespace Lorrerex.eSolution.ePayroll.Customization.EllevexInternal
{
    public partial class OverTimeDataEntry
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_batch;
        protected global::System.Web.UI.WebControls.Button btnExportToExcel;
        protected global::System.Web.UI.WebControls.HiddenField hfIsNewAdded;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::CustomDropDown.ePayrollDropDown ddlBatchNo;
        protected global::System.Web.UI.WebControls.Button btnHidden;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.HiddenField txtEmpCode;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnCaller;
        protected global::System.Web.UI.WebControls.TextBox txtBatchRename;
        protected global::System.Web.UI.WebControls.DropDownList ddlRenamePeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlRenameCycle;
        protected global::System.Web.UI.WebControls.DropDownList ddlCopyNewBatchNo;
        protected global::System.Web.UI.WebControls.HiddenField hdnIsDirty;
        protected global::System.Web.UI.WebControls.Label lblHourMonthly;
        protected global::System.Web.UI.WebControls.Label lblOTRate1;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq1;
        protected global::System.Web.UI.WebControls.Label lblOTAmount1;
        protected global::System.Web.UI.WebControls.Label lblOTRate2;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq2;
        protected global::System.Web.UI.WebControls.Label lblOTAmount2;
        protected global::System.Web.UI.WebControls.Label lblOTRate3;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq3;
        protected global::System.Web.UI.WebControls.Label lblOTAmount3;
        protected global::System.Web.UI.WebControls.Label lblOTRate4;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq4;
        protected global::System.Web.UI.WebControls.Label lblOTAmount4;
        protected global::System.Web.UI.WebControls.Label lblOTRate5;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq5;
        protected global::System.Web.UI.WebControls.Label lblOTAmount5;
        protected global::System.Web.UI.WebControls.Label lblOTRate6;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq6;
        protected global::System.Web.UI.WebControls.Label lblOTAmount6;
        protected global::System.Web.UI.WebControls.Label lblOTRate7;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden lblOTRate8;
        protected global::System.Web.UI.WebControls.TextBox txtOTFreq7;
        protected global::System.Web.UI.WebControls.Label lblOTAmount7;
    }
}
