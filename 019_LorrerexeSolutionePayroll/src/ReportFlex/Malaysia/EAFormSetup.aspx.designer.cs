namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public partial class EAFormSetup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label labCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlCompanyAndEPF;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvCompanyAndEPF;
        protected global::System.Web.UI.WebControls.DropDownList ddlVersion;
        protected global::System.Web.UI.WebControls.TextBox txt1;
        protected global::System.Web.UI.WebControls.Label lbl2;
        protected global::System.Web.UI.WebControls.TextBox txt2;
        protected global::System.Web.UI.WebControls.Label lbl3;
        protected global::System.Web.UI.WebControls.TextBox txt3;
        protected global::System.Web.UI.WebControls.TextBox txtBonusPeriodFrom;
        protected global::System.Web.UI.WebControls.TextBox txtBonusPeriodTo;
        protected global::System.Web.UI.WebControls.TextBox txtSectionFPeriodFrom;
        protected global::System.Web.UI.WebControls.TextBox txtSectionFPeriodTo;
        protected global::System.Web.UI.WebControls.TextBox txtSectionFDescEA22;
        protected global::System.Web.UI.WebControls.TextBox txtSectionFDescEA23;
        protected global::System.Web.UI.WebControls.TextBox txtPrintingDate;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator4;
        protected global::System.Web.UI.WebControls.CheckBox chkPrintSerial;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrintSerialGroup;
        protected global::System.Web.UI.WebControls.TextBox txtPrintSerial;
        protected global::System.Web.UI.WebControls.CheckBox chkPreprint;
        protected global::System.Web.UI.WebControls.CheckBox chkSectionFEA22;
        protected global::System.Web.UI.WebControls.CheckBox chkSectionFEA23;
        protected global::System.Web.UI.WebControls.CheckBox chkCP39Line22;
        protected global::System.Web.UI.WebControls.DropDownList ddlCP39Line22;
        protected global::System.Web.UI.WebControls.CheckBox chkCP39Line23;
        protected global::System.Web.UI.WebControls.DropDownList ddlCP39Line23;
        protected global::System.Web.UI.WebControls.CheckBox chkIncludeVoluntary;
        protected global::System.Web.UI.WebControls.CheckBox chkEnglishVersion;
        protected global::System.Web.UI.WebControls.Button btnPDF;
        protected global::System.Web.UI.WebControls.Button btnExcel;
        protected global::System.Web.UI.WebControls.Button btnGenerateEA;
        protected global::System.Web.UI.WebControls.Button btnClearEA;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
