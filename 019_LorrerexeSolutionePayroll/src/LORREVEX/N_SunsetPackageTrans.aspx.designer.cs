namespace Lorrerex.eSolution.ePayroll.LORREVEX
{
    public partial class N_SunsetPackageTrans
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl css3menu1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnProcess;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmploymentType;
        protected global::CustomDropDown.ePayrollDropDown ddlDepartment;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tdCheckWdith;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell tdCheckPay;
        protected global::System.Web.UI.WebControls.CheckBox chkPaymentAll;
        protected global::System.Web.UI.WebControls.GridView gvWageSetup;
        protected global::System.Web.UI.WebControls.TextBox txtNationality;
        protected global::System.Web.UI.WebControls.TextBox txtHiredDate;
        protected global::System.Web.UI.WebControls.TextBox txtOccupation;
        protected global::System.Web.UI.WebControls.TextBox txtEducation;
        protected global::System.Web.UI.WebControls.TextBox txtJobGrade;
    }
}
