namespace Lorrerex.eSolution.ePayroll.IrasIr21.IRAS
{
    public partial class IRAS_Misc
    {
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.ValidationSummary vsDetail;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hfID;
        protected global::System.Web.UI.HtmlControls.HtmlTable Table1;
        protected global::System.Web.UI.WebControls.Button btnFirst;
        protected global::System.Web.UI.WebControls.Button btnPrevious;
        protected global::System.Web.UI.WebControls.Button btnNext;
        protected global::System.Web.UI.WebControls.Button btnLast;
        protected global::System.Web.UI.WebControls.Button btnNew;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnDelete;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Label lblRecordType;
        protected global::System.Web.UI.WebControls.Label lblSelectedCompany;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlEmployee;
        protected global::System.Web.UI.WebControls.Label lblTotalCount;
        protected global::System.Web.UI.WebControls.Panel pnlMain;
        protected global::System.Web.UI.WebControls.TextBox txtSupEmpCPF;
        protected global::System.Web.UI.WebControls.TextBox txtAdjEmpCPF;
        protected global::System.Web.UI.WebControls.TextBox txtSupVoEECPF;
        protected global::System.Web.UI.WebControls.TextBox txtSupVolERCPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlExemptRemissionIndicator;
        protected global::System.Web.UI.WebControls.DropDownList ddlOverseaPosting;
        protected global::System.Web.UI.WebControls.TextBox txtExemptInfom;
        protected global::System.Web.UI.WebControls.DropDownList ddlCessationProvision;
        protected global::System.Web.UI.WebControls.Button btnHidden;
    }
}
