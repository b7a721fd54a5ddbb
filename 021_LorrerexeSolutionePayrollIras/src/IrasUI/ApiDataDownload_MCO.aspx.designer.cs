namespace Lorrerex.eSolution.ePayroll.Iras.IrasUI
{
    public partial class ApiDataDownload_MCO
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager scriptmanger1;
        protected global::System.Web.UI.UpdatePanel updatepanel1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::System.Web.UI.WebControls.Label lblHeader;
        protected global::System.Web.UI.WebControls.Label lblApiUrl;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyCodeByRcbNo;
        protected global::System.Web.UI.WebControls.DropDownList ddlUserID;
        protected global::System.Web.UI.WebControls.DropDownList ddlValidateSubmitted;
        protected global::System.Web.UI.WebControls.TextBox txtIR8A;
        protected global::System.Web.UI.WebControls.Label lblTotalIR8A;
        protected global::System.Web.UI.WebControls.Label lbl1;
        protected global::System.Web.UI.WebControls.Button btntxtIR8ADownload;
        protected global::System.Web.UI.WebControls.HiddenField hfIR8ARecordID;
        protected global::System.Web.UI.WebControls.TextBox txtIR8S;
        protected global::System.Web.UI.WebControls.Label lblTotalIR8S;
        protected global::System.Web.UI.WebControls.Label lbl2;
        protected global::System.Web.UI.WebControls.Button btntxtIR8SDownload;
        protected global::System.Web.UI.WebControls.HiddenField hfIR8SRecordID;
        protected global::System.Web.UI.WebControls.TextBox txtAppendix8A;
        protected global::System.Web.UI.WebControls.Label lblTotalA8A;
        protected global::System.Web.UI.WebControls.Label lbl3;
        protected global::System.Web.UI.WebControls.Button btntxtA8ADownload;
        protected global::System.Web.UI.WebControls.HiddenField hfA8ARecordID;
        protected global::System.Web.UI.WebControls.TextBox txtAppendix8B;
        protected global::System.Web.UI.WebControls.Label lblTotalA8B;
        protected global::System.Web.UI.WebControls.Label lbl4;
        protected global::System.Web.UI.WebControls.Button btntxtA8BDownload;
        protected global::System.Web.UI.WebControls.HiddenField hfA8BRecordID;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchIndi;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
    }
}
