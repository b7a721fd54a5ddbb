namespace Lorrerex.eSolution.ePayroll.Customization.SolraLor
{
    public partial class OTProcess
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.UpdatePanel up;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_report;
        protected global::System.Web.UI.WebControls.HiddenField hfSelectQuery;
        protected global::System.Web.UI.WebControls.Button btnProcess;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.Label lblCycle;
        protected global::System.Web.UI.WebControls.Label lblCompanySelect;
        protected global::System.Web.UI.WebControls.Label lblQuerySelect;
        protected global::System.Web.UI.WebControls.RadioButton rdoProcess;
        protected global::System.Web.UI.WebControls.DropDownList ddlAddOnOT;
        protected global::System.Web.UI.WebControls.TextBox txtAddOnOT;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.GridView gvProcessList;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.HtmlControls.HtmlTable password_table_body;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow row_password;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword inputpassword;
        protected global::System.Web.UI.WebControls.CheckBox chkTransferCPFMax;
        protected global::System.Web.UI.WebControls.HiddenField hfPeriod;
        protected global::System.Web.UI.WebControls.HiddenField hfCycle;
        protected global::System.Web.UI.WebControls.Button fakeID;
        protected global::AjaxControlToolkit.ModalPopupExtender mpeBlockUI;
        protected global::System.Web.UI.WebControls.Panel pnlBlockUI;
        protected global::System.Web.UI.WebControls.Label Label2;
    }
}
