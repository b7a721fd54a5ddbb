namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class N_EmailPayslip
    {
        protected global::Lorrerex.eSolution.ePayroll.MultiSelectDropDownList MultipleSelection1;
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
        protected global::EO.Web.ProgressBar ProgressBar1;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfMessageLog;
        protected global::System.Web.UI.UpdatePanel updatepanel;
        protected global::System.Web.UI.WebControls.Button btnGetSetCookies;
        protected global::System.Web.UI.WebControls.Button btnSubmit;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblEmailps;
        protected global::System.Web.UI.WebControls.Label lblEmailPayslip;
        protected global::System.Web.UI.WebControls.Label lblPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlCycle;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblIras;
        protected global::System.Web.UI.WebControls.Label lblEmailIras;
        protected global::System.Web.UI.WebControls.Label lblYear;
        protected global::System.Web.UI.WebControls.CheckBoxList chkIrasItems;
        protected global::System.Web.UI.WebControls.CheckBoxList chkEAItem;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::System.Web.UI.WebControls.Label lblProcessStatus;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trFrom;
        protected global::System.Web.UI.WebControls.TextBox txtFromEmail;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRenForm;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.CustomValidator cvEmail;
        protected global::System.Web.UI.WebControls.Label lblSubject;
        protected global::System.Web.UI.WebControls.TextBox txtSubject;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Button btnSubjectBody;
        protected global::System.Web.UI.WebControls.Button btnInfo;
        protected global::System.Web.UI.WebControls.Label lblBody;
        protected global::System.Web.UI.WebControls.TextBox txtBody;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.HtmlControls.HtmlTable tblFilter;
        protected global::System.Web.UI.WebControls.Label lbl;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompany;
        protected global::System.Web.UI.WebControls.Label lblGroupBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlGroupBy;
        protected global::System.Web.UI.WebControls.Label lblSearch;
        protected global::System.Web.UI.WebControls.Label lblFilterBy;
        protected global::System.Web.UI.WebControls.DropDownList ddlFilterBy;
        protected global::System.Web.UI.WebControls.Panel pnlEmailPayslip;
        protected global::System.Web.UI.WebControls.CheckBox chkCheckAll;
        protected global::System.Web.UI.WebControls.Label lblCol1;
        protected global::System.Web.UI.WebControls.Label lblCol2;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.GridView gvMain;
        protected global::System.Web.UI.WebControls.Panel pnlEIras;
        protected global::System.Web.UI.WebControls.CheckBox chkAllIras;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label Label7;
        protected global::System.Web.UI.WebControls.Label Label8;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl div1;
        protected global::System.Web.UI.WebControls.GridView gvIRAS;
        protected global::System.Web.UI.WebControls.TextBox txtLogMessageBox;
        protected global::System.Web.UI.WebControls.HiddenField hfEmailType;
        protected global::System.Web.UI.WebControls.HiddenField hfCountry;
    }
}
