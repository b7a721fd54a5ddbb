namespace Lorrerex.eSolution.ePayroll.Customization.SolraLor
{
    public partial class OTSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_otsetup;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_dataentry;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_process;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor menu_report;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT1;
        protected global::System.Web.UI.WebControls.TextBox txtRate1;
        protected global::System.Web.UI.WebControls.Label lblDesc1;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT2;
        protected global::System.Web.UI.WebControls.TextBox txtRate2;
        protected global::System.Web.UI.WebControls.Label lblDesc2;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT3;
        protected global::System.Web.UI.WebControls.TextBox txtRate3;
        protected global::System.Web.UI.WebControls.Label lblDesc3;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT4;
        protected global::System.Web.UI.WebControls.TextBox txtRate4;
        protected global::System.Web.UI.WebControls.Label lblDesc4;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT5;
        protected global::System.Web.UI.WebControls.TextBox txtRate5;
        protected global::System.Web.UI.WebControls.Label lblDesc5;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT6;
        protected global::System.Web.UI.WebControls.TextBox txtRate6;
        protected global::System.Web.UI.WebControls.Label lblDesc6;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT7;
        protected global::System.Web.UI.WebControls.TextBox txtRate7;
        protected global::System.Web.UI.WebControls.Label lblDesc7;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT8;
        protected global::System.Web.UI.WebControls.TextBox txtRate8;
        protected global::System.Web.UI.WebControls.Label lblDesc8;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT9;
        protected global::System.Web.UI.WebControls.TextBox txtRate9;
        protected global::System.Web.UI.WebControls.Label lblDesc9;
        protected global::System.Web.UI.WebControls.TextBox txtFixOT10;
        protected global::System.Web.UI.WebControls.TextBox txtRate10;
        protected global::System.Web.UI.WebControls.Label lblDesc10;
    }
}
