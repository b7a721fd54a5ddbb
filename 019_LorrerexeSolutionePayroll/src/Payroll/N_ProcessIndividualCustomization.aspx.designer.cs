namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class N_ProcessIndividualCustomization
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel upBonusIndividual;
        protected global::System.Web.UI.WebControls.Button btnLoadAfterProcessed;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidCallerID;
        protected global::System.Web.UI.WebControls.Button btnGenerate;
        protected global::System.Web.UI.WebControls.Button btnClear;
        protected global::System.Web.UI.WebControls.Button btnProcessBonus;
        protected global::System.Web.UI.WebControls.Button btnBonusClear;
        protected global::System.Web.UI.WebControls.DropDownList ddlBonusMethod;
        protected global::System.Web.UI.WebControls.Label lblTargetBonus;
        protected global::System.Web.UI.WebControls.TextBox txtTargetBonusCode;
        protected global::System.Web.UI.WebControls.Label lblRecordCount;
        protected global::System.Web.UI.WebControls.DropDownList ddlByPayPeriod;
        protected global::System.Web.UI.WebControls.TextBox txtStartMonth;
        protected global::System.Web.UI.WebControls.TextBox txtStartYear;
        protected global::System.Web.UI.WebControls.Label lblTo;
        protected global::System.Web.UI.WebControls.TextBox txtEndMonth;
        protected global::System.Web.UI.WebControls.TextBox txtEndYear;
        protected global::System.Web.UI.WebControls.Label lblExtraBonusCode;
        protected global::System.Web.UI.WebControls.TextBox txtExtraBonusCode;
        protected global::System.Web.UI.WebControls.Label lblQuerySelection;
        protected global::System.Web.UI.WebControls.DropDownList ddlPayCycle;
        protected global::System.Web.UI.WebControls.GridView gvEmployee;
        protected global::System.Web.UI.WebControls.HiddenField hfPopup;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel pnlProgress;
        protected global::System.Web.UI.WebControls.Label lblProgressBar;
        protected global::EO.Web.ProgressBar pbProcessStatus;
        protected global::EO.Web.ProgressBar pbProcessClear;
        protected global::System.Web.UI.WebControls.TextBox txtStatus;
    }
}
