namespace Lorrerex.eSolution.ePayroll.Reports
{
    public partial class rptPayslip_Cheers
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::CustomDropDown.ePayrollDropDown ddlFromEmployee;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::CustomDropDown.ePayrollDropDown ddlToEmployee;
        protected global::System.Web.UI.WebControls.Label lblPayDate;
        protected global::System.Web.UI.WebControls.TextBox txtPayDate;
        protected global::System.Web.UI.WebControls.Button btnPayDate;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trPayViewDate;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.TextBox txtPayViewDate;
        protected global::System.Web.UI.WebControls.Button btnPayViewDate;
        protected global::System.Web.UI.WebControls.RadioButtonList rdoCycle;
        protected global::System.Web.UI.WebControls.CheckBoxList chkBonusSpecial;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td1;
        protected global::System.Web.UI.WebControls.CheckBox chkHideOT;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td2;
        protected global::System.Web.UI.WebControls.CheckBox chkRate;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td7;
        protected global::System.Web.UI.WebControls.CheckBox chkSumAllow;
        protected global::System.Web.UI.WebControls.CheckBox chkYTD;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td8;
        protected global::System.Web.UI.WebControls.CheckBox chkBenefit;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td9;
        protected global::System.Web.UI.WebControls.CheckBox chkZeroPay;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td12;
        protected global::System.Web.UI.WebControls.CheckBox chkItemLine;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell td13;
        protected global::System.Web.UI.WebControls.Label Label9;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy1;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortBy2;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblCompany;
        protected global::System.Web.UI.WebControls.Label Label6;
        protected global::System.Web.UI.WebControls.Label lblempCount;
        protected global::System.Web.UI.WebControls.Label Label12;
        protected global::System.Web.UI.WebControls.Label lblXQuery;
        protected global::System.Web.UI.WebControls.Button btnExportToPDF;
        protected global::System.Web.UI.WebControls.Button btnPrintPayslip;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Epayslip;
        protected global::System.Web.UI.WebControls.Button btnPayslipPass;
        protected global::System.Web.UI.WebControls.Button btnGeneratePayslip;
        protected global::System.Web.UI.WebControls.Button btnEmpPopup;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden TokenValue;
    }
}
