namespace Lorrerex.eSolution.ePayroll.IconMenu
{
    public partial class TimesSolutionIconMenuLORREVEX
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm formElem;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Button btnChangeOk;
        protected global::System.Web.UI.WebControls.Button btnChangeCancel;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.WebControls.HiddenField hfAutoPrompt;
        protected global::System.Web.UI.WebControls.HiddenField hfIsRunScript;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_detail;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_detail;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_career;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_career;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_bank;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_bank;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_employment;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_employment;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_address;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_address;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_leavebenefit;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_leavebenefit;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_calendar;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_calendar;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_misc;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_misc;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_freefield;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_freefeild;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_exitrecord;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_exitrecords;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_epayroll;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_epayroll;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_statutory;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_statutory;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_allowance;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_allowance;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl liThriftAndLoan;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_thrift;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_thriftloan;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_stoppayment;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_stoppayment;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_changepassword;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_changepassword;
        protected global::System.Web.UI.HtmlControls.HtmlAnchor href_edocument;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span_edocument;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl span1;
        protected global::System.Web.UI.WebControls.GridView gvVersion;
        protected global::System.Web.UI.WebControls.Label lblSupportEmail;
        protected global::System.Web.UI.WebControls.Label lblSupportPhone;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblProgressBar;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
        protected global::System.Web.UI.WebControls.CheckBox chkAPromtShow;
    }
}
